using UnityEngine;

using com.bravavel.util;
using com.bravavel.ActionChain;

public class RetractableArm : MonoBehaviour {
	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_clawAttachedSFX;
	public AudioClip m_clawRetractionSFX;

	public Signal clawAttachedSignal = new Signal();
	public Signal retractedSignal = new Signal();

	public float m_animationTime = 2;

	public GameObject[] m_physicsArmContainer;
	public GameObject m_retractableArmContainer;

	public GameObject[] m_physicsJoints;
	public GameObject[] m_retractableJoints;

	public GameObject m_physicsClaw;
	public GameObject m_retractableClaw;

	public GameObject m_clawAttachPosition;

	public GameObject m_divingBell;

	public GameObject m_retractAniStopPoints;

	public Rigidbody2D m_claw;

	public GameObject[] m_gameObjectsToHideAfterComplete;

	private Disposer _disposer;
	private ActionChain _chain;

	void Start() {
		_disposer = this.gameObject.AddComponent<Disposer>();
		// These are added in Start, so ClawAttached must not arrive before Start has run.
		_chain = this.gameObject.AddComponent<ActionChain>();

		m_retractableArmContainer.SetActive( false );
	}

	public void ClawAttached() {
		m_soundFXPlayer.PlaySoundFXOneShot( m_clawAttachedSFX );
		// Listeners hear about the attach before any swapping begins.
		clawAttachedSignal.emit();

		Retract();
	}

	private void Retract() {
		SwapOutPhysicsArm();
		SetupDivingBell();

		m_soundFXPlayer.PlaySoundFXOneShot( m_clawRetractionSFX );
		// Stage one closes the claw, waits 0.1 s, moves the claw onto joint 2 over 0.5 s, then
		// calls stage two after 0.08 s. The target positions are read when the sequence is built,
		// after the swap has placed the joints.
		_disposer.add(_chain.run(
			new Sequence (
				new CallFunction ( () => { m_retractableClaw.GetComponentInChildren<Animator>().SetTrigger("Close"); }),
				new Delay(0.1f),
				new PlayLTween( LeanTween.move( m_retractableClaw, m_retractableJoints[2].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) ),
				new Delay(0.08f),
				new CallFunction( RetractPart2 )
			)
		));
	}

	private void RetractPart2() {
		m_soundFXPlayer.PlaySoundFXOneShot( m_clawRetractionSFX );
		// Stage two pulls joint 2 and the claw onto joint 1 together, then calls stage three after
		// 0.08 s.
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlayLTween( LeanTween.move( m_retractableJoints[2], m_retractableJoints[1].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) ),
					new PlayLTween( LeanTween.move( m_retractableClaw, m_retractableJoints[1].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) )
				),
				new Delay(0.08f),
				new CallFunction( RetractPart3 )
			)
		));
	}

	private void RetractPart3() {
		m_soundFXPlayer.PlaySoundFXOneShot( m_clawRetractionSFX );
		// The tweens run in parallel, and RetractComplete fires 0.1 s after the last has finished.
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlayLTween( LeanTween.move( m_retractableJoints[1], m_retractableJoints[0].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) ),
					new PlayLTween( LeanTween.move( m_retractableJoints[2], m_retractableJoints[0].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) ),
					new PlayLTween( LeanTween.move( m_retractableClaw, m_retractableJoints[0].transform.position, 0.5f ).setEase( LeanTweenType.easeInOutExpo ) )
				),
				new Delay(0.1f),
				new CallFunction( RetractComplete )
			)
		));

	}

	private void SwapOutPhysicsArm() {
		// The loop runs over m_physicsJoints, so m_retractableJoints needs at least as many
		// entries; the stages use indices 0 to 2.
		for(int i = 0; i < m_physicsJoints.Length; i++) {
			m_retractableJoints[i].transform.position = m_physicsJoints[i].transform.position;
		}

		// Joint 0 becomes a child of the first physics joint and follows that transform from here
		// on.
		m_retractableJoints[0].transform.parent = m_physicsJoints[0].transform;

		m_retractableClaw.transform.position = m_clawAttachPosition.transform.position;

		foreach(GameObject o in m_physicsArmContainer) {
			o.SetActive( false );
		}
		
		m_retractableArmContainer.SetActive( true );
	}

	private void SetupDivingBell() {
		// destroy physics components
		Destroy( m_divingBell.GetComponent<AttachOnSignal>() );
		Destroy( m_divingBell.GetComponent<HingeJoint2D>() );
		Destroy( m_divingBell.GetComponent<Collider2D>() );
		Destroy( m_divingBell.GetComponent<Rigidbody2D>() );
		m_divingBell.transform.parent = m_retractableClaw.transform;
	}

	private void RetractComplete() {
		// The listed objects are hidden before the signal, so listeners see the final state.
		foreach(GameObject o in m_gameObjectsToHideAfterComplete) {
			o.SetActive( false );
		}

		retractedSignal.emit();
	}
}
