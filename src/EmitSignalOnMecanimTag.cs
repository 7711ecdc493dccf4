/*
 * Emits MecanimSignal the first time the child Animator's current state on the layer has the tag.
 * It then disables itself, so it stays silent until re-enabled.
 */
using UnityEngine;
using com.bravavel.util;

public class EmitSignalOnMecanimTag : MonoBehaviour
{
	public string m_tagName = "EmitSignal";
	public int m_layerIndex;
	public Signal MecanimSignal = new Signal();

	private Animator _animator;

	void Start() {
		_animator = GetComponentInChildren<Animator>();
	}

	void Update() {
		if(_animator.GetCurrentAnimatorStateInfo(m_layerIndex).IsTag(m_tagName)) {
			MecanimSignal.emit();
			enabled = false;
		}
	}
}
