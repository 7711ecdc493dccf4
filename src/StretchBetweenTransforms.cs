/*
 * Each frame places m_target at the midpoint between m_start and m_end, points it at m_end and
 * sets its z scale to twice their distance.
 */
using UnityEngine;

public class StretchBetweenTransforms : MonoBehaviour
{
	public Transform m_target;
	public Transform m_start;
	public Transform m_end;
	
	// Use this for initialization
	void Start ()
	{
		m_target.position = new Vector3(m_start.position.x, m_start.position.y, m_start.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// For example, with the ends 3 units apart the target sits 1.5 units from m_start and its
		// z scale becomes 6.
		float dist = Vector3.Distance(m_start.position, m_end.position);
		m_target.position = Vector3.MoveTowards(m_start.position, m_end.position, dist * 0.5f);
		m_target.localScale = new Vector3(m_target.localScale.x, m_target.localScale.y, dist * 2.0f);
		m_target.LookAt(m_end);
	}
}
