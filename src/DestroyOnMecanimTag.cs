/*
 * Destroys m_objectToDestroy, or this whole GameObject when none is set, once the child Animator's
 * current state on the layer has the tag.
 */
using UnityEngine;

public class DestroyOnMecanimTag : MonoBehaviour
{
	public string m_tagName = "Destroy";
	public int m_layerIndex;
	public GameObject m_objectToDestroy;

	private Animator animator;
	
	void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	void Update() {
		if(animator.GetCurrentAnimatorStateInfo(m_layerIndex).IsTag(m_tagName)) {
			if(m_objectToDestroy != null) {
				Destroy(m_objectToDestroy);
			} else {
				Destroy(gameObject);
			}
		}
	}
}
