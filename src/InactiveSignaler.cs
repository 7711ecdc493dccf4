using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Counts time with no input, then emits InactiveSignal once after m_firstInactiveTime and again
/// after each m_secondInactiveTime.
/// </summary>
public class InactiveSignaler : MonoBehaviour
{
	public float m_firstInactiveTime = 10;
	public float m_secondInactiveTime = 20;
	
	protected bool _bFirstTime = true;
	
	protected Signal<bool> _inactiveSignal = new Signal<bool>();

	public Signal<bool> InactiveSignal
	{
		get
		{
			return _inactiveSignal;
		}
	}

	public bool m_listenForTouch;
	public bool m_listenForAccelerometer;

	protected float _nTime;

	// A tilt smaller than this (in g) since the last counted movement is sensor noise, not input.
	protected const float ACCELERATION_DEAD_ZONE = 0.05f;
	protected Vector3 _lastAcceleration;

	protected bool _running;

	public bool Running
	{
		get
		{
			return _running;
		}
		set
		{
			// Stopping also clears the elapsed time. Starting keeps it.
			if(!value)
			{
				_nTime = 0.0f;
			}
			_running = value;
		}
	}

	private void Awake()
	{
		if(!m_listenForTouch &&
		   !m_listenForAccelerometer)
		{
			// With no input source chosen there is nothing to reset the timer, so the component
			// removes itself.
			Destroy(this);
		}
	}

	private void Update()
	{
		if(!_running)
		{
			return;
		}

		if(m_listenForTouch)
		{
			if(Input.GetButtonDown("Fire1"))
			{
				ResetTimer();
			}
		}

		if(m_listenForAccelerometer)
		{
			// A device at rest still reads gravity, so only a change of the reading counts as input.
			if((Input.acceleration - _lastAcceleration).magnitude > ACCELERATION_DEAD_ZONE)
			{
				_lastAcceleration = Input.acceleration;
				ResetTimer();
			}
		}

		_nTime += Time.deltaTime;
		// The flag is cleared only after emitting, so listeners receive true for the first prompt.
		if(_bFirstTime && _nTime > m_firstInactiveTime)
		{
			EmitSignal ();
			_bFirstTime = false;
		}
		else if(_nTime > m_secondInactiveTime)
		{
			EmitSignal ();
		}
	}

	public void ResetTimer()
	{
		_nTime = 0.0f;
	}
	
	protected void EmitSignal()
	{
		// Emitting pauses the timer; a listener has to set Running back to true.
		_running = false;
		_nTime = 0.0f;
		_inactiveSignal.emit(_bFirstTime);
	}

	public void Pause()
	{
		_running = false;
	}

	public void Resume()
	{
		_running = true;
		ResetTimer();
	}
}
