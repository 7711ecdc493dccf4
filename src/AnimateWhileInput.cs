/*
 * Pulses an Animator bool on for one frame whenever the first touch's position differs from the
 * last recorded one, then clears it on the next frame. With no touch the position reads as a
 * (float.MinValue, float.MinValue) sentinel, so lifting a finger also counts as a change.
 */
using UnityEngine;

public class AnimateWhileInput : MonoBehaviour {

	public Animator m_animator;
	public string m_parameter = "Digging";

	private bool _currentValue;
	private Vector2 _noInputVector = new Vector2(float.MinValue, float.MinValue);
	private Vector2 _lastPosition;

	void Start()
	{
		_currentValue = m_animator.GetBool(m_parameter);
		_lastPosition = GetInputPosition();
	}

	void Update()
	{
		Vector2 position = GetInputPosition();

		// _lastPosition is updated only when the flag turns on, so a touch that moves every frame
		// gives true and false on alternating frames.
		if(position != _lastPosition && !_currentValue)
		{
			_lastPosition = position;
			_currentValue = true;
			m_animator.SetBool(m_parameter, true);
		}
		else if(_currentValue)
		{
			_currentValue = false;
			m_animator.SetBool(m_parameter, false);
		}
	}

	private Vector2 GetInputPosition()
	{
		Vector2 position;

		if(Input.touchCount > 0)
		{
			position = Input.GetTouch(0).position;
		}
		else
		{
			position = _noInputVector;
		}
		
		return position;
	}

}
