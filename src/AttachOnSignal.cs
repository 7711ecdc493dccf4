/*
 * On the first collision reported by m_signalEmitter, turns this kinematic piece into a free
 * physics body hinged to m_connectedRigidbody, locks the claw at a set rotation, fires the
 * optional particles and animator triggers, and hands off to the retractable arm. OnDestroy also
 * disconnects, which covers the case where no collision ever came.
 */
using UnityEngine;
using com.bravavel.util;

[RequireComponent (typeof (Joint2D))]
[RequireComponent (typeof (Rigidbody2D))]
public class AttachOnSignal : MonoBehaviour {

	public OnCollisionEnterEmitSignal2D m_signalEmitter;
	public ParticleSystem m_particleSystem;
	public Rigidbody2D m_connectedRigidbody;
	public MonoBehaviour m_armControllerScript;

	public Animator m_animator;

	public RetractableArm m_retractableArm;
	public Rigidbody2D m_claw;
	public Vector3 m_clawAttachRotation;

	public Animator m_pupAnimator;
	public string m_pupTrigger = "happy";

	private SignalConnection _onCollisionSignalConnection;


	void Awake() {
		_onCollisionSignalConnection = m_signalEmitter.OnCollisionSignal.connect( CollisionHandler );
	}

	void OnDestroy() {
		m_signalEmitter.OnCollisionSignal.disconnect( _onCollisionSignalConnection );
	}

	private void CollisionHandler(Collision2D collision) {
		// Disconnecting first makes the attach a one-time event, so any later collision is
		// ignored.
		m_signalEmitter.OnCollisionSignal.disconnect( _onCollisionSignalConnection );

		m_armControllerScript.enabled = false;
		
		if ( m_particleSystem != null ) {
			m_particleSystem.Play();
		}
		
		// The required Joint2D must be a HingeJoint2D here. Dropping its limits lets the attached
		// piece swing freely around the connected body.
		HingeJoint2D hingeJoint = GetComponent<HingeJoint2D>();
		hingeJoint.connectedBody = m_connectedRigidbody;
		hingeJoint.useLimits = false;
		
		GetComponent<Rigidbody2D>().isKinematic = false;
		
		if ( m_animator != null ) {
			m_animator.SetTrigger( "Close" );
		}

		// fixedAngle stops physics from rotating the claw, so the rotation set on the next line
		// stays in place.
		m_claw.fixedAngle = true;
		m_claw.transform.rotation = Quaternion.Euler( m_clawAttachRotation );

		if ( m_pupAnimator != null ) {
			m_pupAnimator.SetTrigger( m_pupTrigger );
		}

		if ( m_retractableArm != null ) {
			m_retractableArm.ClawAttached();
		}

	}
}
