/*
 * Fires the named Animator trigger each time something enters this trigger.
 */
using UnityEngine;

public class SetTriggerOnTrigger : MonoBehaviour {
	public Animator m_animator;
	public string m_triggerName;

	private void OnTriggerEnter(Collider collider) {
		m_animator.SetTrigger(m_triggerName);
	}
}
