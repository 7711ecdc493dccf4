using UnityEngine;

/// <summary>
/// Sets m_collider's enabled flag to m_value and completes at once.
/// </summary>
public class SetColliderEnabledOnPlay : PlayAndComplete
{

	public Collider m_collider;
	public bool m_value = true;

	public override void Play()
	{
		m_collider.enabled = m_value;
		Complete();
	}

}
