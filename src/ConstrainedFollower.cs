/*
 * Moves this object each frame by the world-space distance its followed Transform moved since the
 * last frame, adding it to this object's local position on the enabled axes only. It then clamps
 * each enabled axis between m_minimums and m_maximums. _priorPosition holds the followed position
 * from the previous Update, and no movement is applied while it is zero or while _bufferProtection
 * is still counting up to two.
 */
using UnityEngine;

public class ConstrainedFollower : MonoBehaviour 
{
	public bool m_followX = true;
	public bool m_followY = true;
	public bool m_followZ = true;
	
	public Vector3 m_minimums = Vector3.zero;
	public Vector3 m_maximums = Vector3.one;
	
	public Transform m_objectToFollow;
	
	Vector3 _priorPosition = Vector3.zero;
	int _bufferProtection = 0;
	
	void Update()
	{
		if (m_objectToFollow == null) return;
		
		if (_priorPosition != Vector3.zero)
		{
			// The first move comes on the fourth Update. The first Update only records a position,
			// and the next two raise the counter from 0 to 2.
			if (_bufferProtection >= 2)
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

						Vector3 desiredPos = this.transform.localPosition + movement;

						// Axes that are not followed are not clamped. For example, with x limits
						// of 0 and 1, a local x of 0.8 and a move of 0.5 give 1.3, which is
						// clamped to 1.
						if (m_followX)
						{
							desiredPos = new Vector3(Mathf.Clamp(desiredPos.x, this.m_minimums.x, m_maximums.x),
									desiredPos.y, desiredPos.z);
						}

						if (m_followY)
						{
							desiredPos = new Vector3(desiredPos.x, Mathf.Clamp(desiredPos.y, this.m_minimums.y, m_maximums.y),
							                              desiredPos.z);
						}

						if (m_followZ)
						{
							desiredPos = new Vector3(desiredPos.x, desiredPos.y,
							                              Mathf.Clamp(desiredPos.z, this.m_minimums.z, m_maximums.z));
						}

						transform.localPosition = desiredPos;
			}
			else
			{
				_bufferProtection++;
			}
		}
		
		// The position is recorded on buffering frames too, so each delta covers exactly one
		// frame.
		_priorPosition = m_objectToFollow.position;
	}
}
