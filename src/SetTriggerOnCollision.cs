/*
 * Sets m_trigger on m_animator each time this object's physics collider starts touching anything.
 */
using UnityEngine;

public class SetTriggerOnCollision : MonoBehaviour
{
	public Animator m_animator;
	
	public string m_trigger = "hitObstacle";
	
	private void OnCollisionEnter(Collision collision)
	{
		m_animator.SetTrigger(m_trigger);
	}
}
