/*
 * Pushes its Rigidbody along m_direction each physics step while its speed is below
 * m_maximumVelocity; at or above that speed it can reset the speed to m_clampVelocity.
 */
using UnityEngine;
using com.bravavel;

[RequireComponent(typeof(Rigidbody))]
public class ForceMove : MonoBehaviour
{
	public float m_force = 2.5f;
	public float m_maximumVelocity = 5.0f;

	public Vector3 m_direction;

	public float m_clampVelocity;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}
	
	private void FixedUpdate()
	{
		if(_rigidbody.velocity.magnitude < m_maximumVelocity)
		{
			// VelocityChange ignores mass, and scaling by fixedDeltaTime makes m_force the speed
			// gained per second, e.g. 2.5 units/s each second.
			_rigidbody.AddForce(m_direction.normalized * m_force * Time.fixedDeltaTime, ForceMode.VelocityChange);
		}
		else if(m_clampVelocity > 0)
		{
			// Runs only when m_clampVelocity is above zero; zero or less leaves the speed alone.
			_rigidbody.velocity = _rigidbody.velocity.normalized * m_clampVelocity; 
		}
	}

	public void StopBody()
	{
		_rigidbody.velocity = Vector3.zero;
	}
}
