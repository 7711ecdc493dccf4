/*
 * Moves this object by the same world-space step its target moved since the previous frame, only
 * along the enabled axes.
 */
using UnityEngine;

public class SimpleFollower : MonoBehaviour
{
	public Transform m_objectToFollow;
	public bool m_followX = true;
	public bool m_followY = true;
	public bool m_followZ = true;

	private Vector3 _priorPosition = Vector3.zero;
	private int _bufferProtection = 0;

	private void Update() {
		if(m_objectToFollow == null) { return; }

		// A zero prior position counts as unset. The first two frames that have a prior position
		// only count up, and movement is copied from the third on.
		if(_priorPosition != Vector3.zero) {
			if(_bufferProtection >= 2) {
				Vector3 moveVec = m_objectToFollow.position - _priorPosition;
				if(!m_followX) { moveVec.x = 0; }
				if(!m_followY) { moveVec.y = 0; }
				if(!m_followZ) { moveVec.z = 0; }
				gameObject.transform.Translate(moveVec, Space.World);
			} else { _bufferProtection++; }
		}
		_priorPosition = m_objectToFollow.position;
	}
}
