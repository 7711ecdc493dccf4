/*
 * Plays an AudioSource while the first touch keeps moving. It stops the sound once the reported
 * position has stayed the same for m_delay seconds.
 */
using UnityEngine;

public class PlayAudioSourceWhileInput : MonoBehaviour 
{
	public AudioSource m_target;
	
	/// <summary>
	/// Stands for no touch and is compared like any position, so a touch starting or ending counts
	/// as movement.
	/// </summary>
	private Vector2 _noInputVector = new Vector2(float.MinValue, float.MinValue);
	public float m_delay = 1.0f;
	
	Vector2 _lastPosition;
	float _stopTime;
	bool _stopped = true;
	bool _stopping = false;
	
	// Use this for initialization
	void Start ()
	{
		_lastPosition = GetInputPosition();	
	}
	
	/// <summary>
	/// Marks the sound stopped so the first movement after re-enabling starts it again.
	/// </summary>
	private void OnDisable()
	{
		m_target.Stop();
		_stopped = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector2 pos = GetInputPosition();
		// Any change starts the sound if it was stopped and cancels a pending stop.
		if(pos != _lastPosition)
		{
			if(_stopped)
			{
				_stopped = false;
				m_target.Play();
			}
			
			_stopping = false;
			_lastPosition = pos;
		}
		else
		{
			// The deadline is set on the first still frame only; later still frames do not push it
			// back. With m_delay 1 and stillness from t = 4, the sound stops at t = 5.
			if(!_stopping)
			{
				_stopping = true;
				_stopTime = Time.time + m_delay;
			}
		}
		
		if(_stopping && _stopTime <= Time.time)
		{
			m_target.Stop();
			_stopped = true;
			_stopping = false;
		}
	}
	
	private Vector2 GetInputPosition()
	{
		Vector2 pos;
		
		if(Input.touchCount > 0)
		{
			pos = Input.GetTouch(0).position;
		}
		else
		{
			pos = _noInputVector;
		}
		
		return pos;
	}
}
