/*
 * Shows the target only while this body's speed is above the threshold. Checks run every physics
 * step, and SetActive is called only when the state flips.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SetGameObjectActiveWhileOverVelocity : MonoBehaviour
{
	private Rigidbody _rigidbody;
	public GameObject m_target;
	private bool _currentValue;
	public float m_velocity = 0.5f;
	
	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
		// The cached flag starts from the target's real state, so the first FixedUpdate only calls
		// SetActive if the state needs to change.
		_currentValue = m_target.activeSelf;
	}

	private void FixedUpdate()
	{
		// The comparison is strict, so a speed exactly equal to m_velocity hides the target.
		if (_rigidbody.velocity.magnitude > m_velocity)
		{
			if (!_currentValue)
			{
				_currentValue = true;
				m_target.SetActive(true);
			}
		}
		else
		{
			if (_currentValue)
			{
				_currentValue = false;
				m_target.SetActive(false);
			}
		}
	}
}
