/*
 * Sets m_gameObject's world rotation from m_value read as Euler angles in degrees, then completes
 * at once.
 */
using UnityEngine;

public class SetRotationOnPlay : PlayAndComplete
{
	public Vector3 m_value;
	public GameObject m_gameObject;
	
	public override void Play()
	{
		this.m_gameObject.transform.rotation = Quaternion.Euler(this.m_value);
		this.Complete();
	}
}
