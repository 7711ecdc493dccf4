/*
 * Each LateUpdate sets the mouth's local Euler rotation from m_minimum toward m_maximum by
 * intensity times m_motionScale; intensity 0.05 at scale 10 lands halfway.
 */
using UnityEngine;

public class NewSimpleSyncRotation : MonoBehaviour
{
	public NewSimpleSyncVolume m_volume;
	public Transform m_mouth;
	public Vector3 m_minimum;
	public Vector3 m_maximum;
	public float m_motionScale = 10;
	
	void Start()
	{
		if (m_mouth == null || m_volume == null)
		{
			enabled = false;
		}
	}
	
	void LateUpdate()
	{
		m_mouth.localRotation = Quaternion.Euler((m_maximum-m_minimum)*m_volume.intensity*m_motionScale+m_minimum);
	}
}
