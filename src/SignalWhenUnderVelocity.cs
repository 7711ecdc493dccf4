/*
 * Watches the Rigidbody's speed. Rising above m_velocityThreshold arms it, and a later drop below
 * m_underVelocity emits UnderVelocitySignal once and disables the component. A body that never
 * gets fast enough never signals.
 */
using UnityEngine;
using com.bravavel.util;

[RequireComponent(typeof(Rigidbody))]
public class SignalWhenUnderVelocity : MonoBehaviour 
{
	private Rigidbody _rigidbody;

	private bool _passedThreshold;

	public float m_velocityThreshold = 0.1f;
	public float m_underVelocity = 0.01f;

	public Signal	UnderVelocitySignal = new Signal();

	private void Awake () 
	{
		_rigidbody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	private void Update () {
		if(_passedThreshold)
		{
			if(_rigidbody.velocity.magnitude < m_underVelocity)
			{
				UnderVelocitySignal.emit();

				_passedThreshold = false;
				enabled = false;
			}
		}
		else if(_rigidbody.velocity.magnitude > m_velocityThreshold)
		{
			_passedThreshold = true;
		}
	}
}
