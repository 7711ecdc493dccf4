/*
 * Sets the named Animator bool to m_boolValue on trigger entry or collision. It can also disable
 * this object's collider, so later contacts are ignored.
 */
using UnityEngine;

public class SetBoolOnTrigger : MonoBehaviour
{
	public Animator m_animator;
	public string m_boolName;
	public bool m_boolValue;
	public bool m_disableCollider;

	private void OnTriggerEnter(Collider collider) {
		m_animator.SetBool(m_boolName, m_boolValue);
		if(m_disableCollider) { DisableCollider(); }
	}

	private void OnCollisionEnter(Collision collision) {
		m_animator.SetBool(m_boolName, m_boolValue);
		if(m_disableCollider) { DisableCollider(); }
	}

	private void DisableCollider() {
		Collider c = gameObject.GetComponent<Collider>();
		if(c != null) { c.enabled = false; }
	}
}
