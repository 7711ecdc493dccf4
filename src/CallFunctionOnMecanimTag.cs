/*
 * Invokes m_targetFunctions once each time the child Animator's current state on the layer gains
 * the tag.
 */
using UnityEngine;
using UnityEngine.Events;

public class CallFunctionOnMecanimTag : MonoBehaviour {
	public string m_tagName = "ExecuteFunction";
	public int m_layerIndex;
	public UnityEvent m_targetFunctions;

	private Animator _animator;
	private bool _readyToTrigger;

	void Start() {
		_animator = GetComponentInChildren<Animator>();
		_readyToTrigger = true;
	}

	void Update() {
		if(_readyToTrigger) {
			if(_animator.GetCurrentAnimatorStateInfo(m_layerIndex).IsTag(m_tagName)) {
				m_targetFunctions.Invoke();
				_readyToTrigger = false;
			}
		} else if(!_animator.GetCurrentAnimatorStateInfo(m_layerIndex).IsTag(m_tagName)) {
			_readyToTrigger = true;
		}
	}
}
