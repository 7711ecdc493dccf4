using UnityEngine;

public class SetPositionOnPlay : PlayAndComplete
{
	public Vector3 m_value;
	public GameObject m_gameObject;
	
	public override void Play()
	{
		// Sets the world-space position, then completes.
		this.m_gameObject.transform.position = m_value;
		this.Complete();
	}
}
