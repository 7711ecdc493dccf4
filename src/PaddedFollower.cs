/*
 * Copies the followed Transform's per-frame world movement onto this object on the enabled axes.
 * It does this only while the separation is larger than m_padding on every enabled axis. If the
 * target is within the padding on any followed axis, nothing moves that frame.
 */
using UnityEngine;

public class PaddedFollower : MonoBehaviour 
{

	public bool m_followX = true;
	public bool m_followY = true;
	public bool m_followZ = true;

	public Vector3 m_padding;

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
				Vector3 separation = gameObject.transform.position - m_objectToFollow.position;

				// The nested checks require every enabled axis to be past its padding. For
				// example, with m_followZ off, x and y padding of 1 and a separation of (2, 0.5,
				// 0), y is inside its padding, so no movement is applied.
				if (!m_followX || m_padding.x < Mathf.Abs(separation.x))
				{
					if (!m_followY || m_padding.y < Mathf.Abs(separation.y))
					{
						if (!m_followZ || m_padding.z < Mathf.Abs(separation.z))
						{
							Vector3 movement = m_objectToFollow.position - _priorPosition;

							if (!m_followX)
							{
								movement.x = 0f;
							}
							if (!m_followY)
							{
								movement.y = 0f;
							}
							if (!m_followZ)
							{
								movement.z = 0f;
							}
							
							// The movement is a world-space delta, so it is applied in world space
							// whatever the follower's rotation.
							gameObject.transform.Translate(movement, Space.World);
						}
					}
				}
			}
			else
			{
				_bufferProtection++;
			}
		}

		// The position is updated on frames that did not move too, so movement made inside the
		// padding is never applied later.
		_priorPosition = m_objectToFollow.position;
	}
}
