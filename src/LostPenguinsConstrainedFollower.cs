/*
 * Turns the followed Transform's per-frame world x movement into an opposite local z movement of
 * this object, clamped between m_minZ and m_maxZ. The target's y and z movement is ignored. The
 * zero prior position and the two-frame counter delay the first move.
 */
using UnityEngine;

public class LostPenguinsConstrainedFollower : MonoBehaviour 
{
	public float m_minZ = 0;
	public float m_maxZ = 1f;
	
	public Transform m_objectToFollow;
	
	Vector3 _priorPosition = Vector3.zero;
	int _bufferProtection = 0;
	
	void Update()
	{
		if (m_objectToFollow == null) return;
		
		if (_priorPosition != Vector3.zero)
		{
			if (_bufferProtection >= 2)
			{
				Vector3 movement = m_objectToFollow.position - _priorPosition;
				// For example, if the target moves +0.2 in x, this object's local z drops by 0.2
				// before clamping.
				movement.z = -movement.x;
				movement.x = 0;
				movement.y = 0;
				
				Vector3 desiredPos = this.transform.localPosition + movement;
				desiredPos = new Vector3(desiredPos.x, desiredPos.y,
				                         Mathf.Clamp(desiredPos.z, this.m_minZ, m_maxZ));
				
				transform.localPosition = desiredPos;
			}
			else
			{
				_bufferProtection++;
			}
		}
		
		_priorPosition = m_objectToFollow.position;
	}
}
