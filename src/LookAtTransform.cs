/*
 * Turns this object to face a target each frame, in Update or LateUpdate, adds an Euler offset and
 * can ease toward the aim with Slerp; the component disables itself while no target is set.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LookAtTransform : MonoBehaviour {
	[FormerlySerializedAs("m_target")]
	[SerializeField]
	private Transform _target;
	
	public Transform Target {
		get {
			return _target;
		}
		
		set {
			if (value != _target) {
				_target = value;
				// A new target enables the component only when it is non-null, and smoothing
				// restarts from the current rotation.
				enabled = (_target != null);
				_lastRotation = transform.rotation;
			}
		}
	}
	
	public Vector3 m_offset;
	
	public bool m_smooth;
	
	public bool m_lateUpdate = true;
	
	public float m_speed = 2;
	
	Quaternion _lastRotation;
	
	// Initialization
	void Start () {
		_lastRotation = transform.rotation;
		
		if (_target != null) {
			LookAtTarget();
		} else {
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_lateUpdate) {
			LookAtTarget();
		}
	}
	
	// LateUpdate is called once per frame after all Update functions are called
	void LateUpdate () {
		if (m_lateUpdate) {
			LookAtTarget();
		}
	}
	
	void LookAtTarget () {
		if (_target != null) {
			var targetRotation = Quaternion.LookRotation(_target.position - transform.position);
			Vector3 eulerRotation = targetRotation.eulerAngles + m_offset;
			targetRotation = Quaternion.Euler(eulerRotation);
			if (!m_smooth) {
				transform.rotation = targetRotation;
			} else {
				// The Slerp factor is m_speed*deltaTime: with speed 2 at 60 fps each frame covers
				// about 3% of the remaining angle.
				transform.rotation = Quaternion.Slerp(_lastRotation, targetRotation, m_speed*Time.deltaTime);
			}
			
			_lastRotation = transform.rotation;
		}
	}
}
