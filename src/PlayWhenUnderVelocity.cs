/*
 * Plays a step once the rigidbody has first moved faster than m_velocityThreshold and later slowed
 * below m_underVelocity, then disables itself, as with a thrown object that comes to rest.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayWhenUnderVelocity : MonoBehaviour 
{
	public PlayAndComplete m_play;
	public float m_velocityThreshold = 0.1f;
	public float m_underVelocity = 0.01f;

	Rigidbody _rigidbody;
	bool _passedThreshold;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	void Update () 
	{
		if(_passedThreshold)
		{
			if(_rigidbody.velocity.magnitude < m_underVelocity)
			{
				m_play.Play();
				_passedThreshold = false;
				enabled = false;
			}
		}
		else
		{
			if(_rigidbody.velocity.magnitude > m_velocityThreshold)
			{
				_passedThreshold = true;
			}
		}
	}
}
