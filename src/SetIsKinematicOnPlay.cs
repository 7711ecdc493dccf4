using UnityEngine;

/// <summary>
/// Sets the body's kinematic flag and, when m_zeroVelocity is set, clears its velocity, then
/// completes at once.
/// </summary>
public class SetIsKinematicOnPlay : PlayAndComplete {

	public Rigidbody m_rigidbody;
	public bool m_value = true;
	public bool m_zeroVelocity = true;

	public override void Play()
	{
		m_rigidbody.isKinematic = m_value;

		if(m_zeroVelocity)
		{
			m_rigidbody.velocity = Vector3.zero;
		}

		Complete();
	}

}
