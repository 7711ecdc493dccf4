using UnityEngine;

/// <summary>
/// Drag mechanic: the player drags vertically to raise the ladder joint until it reaches the goal
/// depth, then Rocky's jump, climb and nest patch play out as a chain of animation-tag signals.
/// </summary>
public class BabyBirdGame1 : PlayAndComplete {
	private string[] _endGameVO = new string[]{"Marshall/marshall_72_1", "Marshall/marshall_72_5"};
	private string _inactiveVO = "Marshall/marshall_72_4";
	private string _patchNestVO = "Rocky/rocky_74_2";

    public Animator m_marshallAnimator;
    public Animator m_rockyAnimator;
    public Animator m_rockyClawAnimator;
    public GameObject m_rockyBlobShadow;
	public AudioClip m_awardChimeSFX;
	public AudioClip m_ladderSFX;
	public AudioClip m_newspaperSFX;
	public GameObject m_ladderView; // the whole ladder
	public GameObject m_ladderViewLowerHalf; // the lower half of the ladder
	public GameObject m_ladderJoint; // the joint in the ladder pieces that will be moved to have the top half of the ladder follow the lower half
	public GameObject m_ladderHolder; // The screen devision attached to the ladder that controls the perspective
	public MouseMoveDistanceTracker _mouseMoveDistanceTracker; // colider that track the dragging gesture
	/// <summary>
	/// Negative, so an upward drag (positive dy) moves the joint toward negative local z; for
	/// example dy 10 gives a step of -0.1.
	/// </summary>
	public float m_ladderMoveSpeed = -0.01f;
	/// <summary>
	/// Reached when local z drops to this value or below; from 1.5 after ShowLadder this is 2.55
	/// units of travel, about 255 units of dy at the default speed.
	/// </summary>
	public float m_ladderRaisedGoalDistance = -1.05f;
	public CameraPathAnimator m_introCameraAnimator;
	public CameraPathAnimator m_transitionCameraAnimator;
	public GameObject m_nestPatchClawArm; // Claw arm that shows the nest patch
	public GameObject m_nestPatch;
	public SoundFXPlayer m_soundFx;
	public ParticleSystem m_goalParticles;

	protected bool _mechanicUnderstood; // updates to true when the drag gesture is detected that indicates the user understands how to play this mechanic.
	protected float _originalLadderPosition; // the ladder's position before being dragged.  The value is captured when the mechanic is enabled.
    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	protected com.bravavel.util.SignalConnection _inactivitySignal;
    protected com.bravavel.util.Signal _endTutorialSignal = new com.bravavel.util.Signal();
	protected bool _active;


    public com.bravavel.util.Signal EndTutorialSignal {
        get {return _endTutorialSignal;}
        }

    private void Awake() {
        // preload all the sfx
        for (int i = 0; i < _endGameVO.Length; i++)
            m_soundFx.LoadAudioClipLocalizable(_endGameVO[i], _endGameVO[i], 1.0f);
        m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(_patchNestVO, _patchNestVO, 1.0f);


        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
        if ( ! _disposer)
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

		_chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
		if ( ! _chain)
			_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();

		m_ladderView.SetActive(false);
		m_ladderViewLowerHalf.SetActive(false);
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
    }

	/// <summary>
	/// The inactivity timer is connected but left off until the ladder is in place; EnableUserInput
	/// turns it on, and HandleInactivity's own chain turns it back on after each hint.
	/// </summary>
	public override void Play() {
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_inactiveSignaler.Running = false;
        // Tilts the ladder holder first; the ladder appears only once the tilt ends, and input is
        // enabled only after the drop finishes.
        LeanTween.rotateX(m_ladderHolder, 70.0f, 1.0f).setEase(LeanTweenType.easeOutQuad).setOnComplete(ShowLadder);
    }

	/*
	 * Animate the ladder dropping into place after the tap that perform the mechanic detection.
	 */
	private void ShowLadder() {
		m_ladderView.SetActive(true);
		m_ladderViewLowerHalf.SetActive(true);
		m_soundFx.PlaySoundFXOneShot(m_ladderSFX, 1.0f);
		LeanTween.moveLocalZ(m_ladderJoint, 1.5f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(EnableUserInput);
	}

	/*
	 * Enable the mouse move distance tracker.
	 */
	private void EnableUserInput() {
		// Captured once the drop tween has ended so it holds the settled position and not a
		// mid-tween value.
		_originalLadderPosition = m_ladderJoint.transform.localPosition.z;
		_active = true;
		_inactiveSignaler.Running = true;
		_mouseMoveDistanceTracker.gameObject.SetActive(true);
	}

	/*
	 * Monitors mouse move activity to translate the player's vertical mouse movement to raising a bird's egg on a ladder platform.
	 */
	private void Update() {
		if ( ! _active) return;


		if ( ! _mouseMoveDistanceTracker.running) return;

		// Any vertical movement at all, even one frame, counts as understanding and stops the
		// tutorial.
		if (!_mechanicUnderstood) {
			if( _mouseMoveDistanceTracker.dxdyUpdate.y != 0 )
				MechanicUnderstood();
		}
		m_ladderJoint.transform.Translate(0,0, _mouseMoveDistanceTracker.dxdyUpdate.y * m_ladderMoveSpeed);
		// The joint is snapped to the exact goal in PlayOutro, since a single frame's step can
		// overshoot it.
		if( m_ladderJoint.transform.localPosition.z <= m_ladderRaisedGoalDistance ) {
			PlayOutro();
		}
	}

	private void MechanicUnderstood() {
		_mechanicUnderstood = true;
		GetComponent<BabyBirdTutorial1>().Stop(false);
		m_soundFx.PlaySoundFX(_endGameVO[0], false, 1f, true);
		m_soundFx.PlaySoundFXOneShot(m_ladderSFX, 1.0f);
	}
	/*
	 * Animation sequence to start (set Marshall to a Happy state) when the mechanic has been completed.
	 */
	public void PlayOutro() {
		// The tracker is destroyed before _active is cleared, so Update returns early from the
		// next frame and PlayOutro cannot run twice.
		Destroy(_mouseMoveDistanceTracker.gameObject);
		m_ladderJoint.transform.localPosition = new Vector3(0,0,m_ladderRaisedGoalDistance);
		_active = false;
		_inactiveSignaler.Running = false;
		m_goalParticles.Play();
		m_soundFx.PlaySoundFXOneShot(m_awardChimeSFX, 1.0f);
		m_soundFx.PlaySoundFXOneShot(m_ladderSFX, 1.0f);
		m_soundFx.PlaySoundFX(_endGameVO[1], true, 1f, false);
		m_marshallAnimator.SetTrigger("Happy");
		m_rockyAnimator.SetTrigger("Happy");
		m_rockyClawAnimator.SetTrigger("Happy");

		// Each stage hooks the next animation tag with once(), so Jump leads to Climb, then
		// ClimbComplete, then PatchNestComplete, each firing a single time.
		EmitSignalOnMecanimTag[] mecanimSignals = m_rockyAnimator.gameObject.GetComponentsInChildren<EmitSignalOnMecanimTag>();
		for (int i = 0; i < mecanimSignals.Length; i++) {
			if (mecanimSignals[i].m_tagName == "Jump") {
				_disposer.add(mecanimSignals[i].MecanimSignal.connect(PlayRockyJumpSequence).once());
            }
		}
	}

	protected void PlayRockyJumpSequence() {
		m_rockyBlobShadow.SetActive(false);
		EmitSignalOnMecanimTag[] mecanimSignals = m_rockyAnimator.gameObject.GetComponentsInChildren<EmitSignalOnMecanimTag>();
		for (int i = 0; i < mecanimSignals.Length; i++) {
			if (mecanimSignals[i].m_tagName == "Climb") {
				_disposer.add(mecanimSignals[i].MecanimSignal.connect(PlayRockyClimbSequence).once());
			}
		}
	}

	protected void PlayRockyClimbSequence() {
		m_transitionCameraAnimator.Play();
		EmitSignalOnMecanimTag[] mecanimSignals = m_rockyAnimator.gameObject.GetComponentsInChildren<EmitSignalOnMecanimTag>();
		for (int i = 0; i < mecanimSignals.Length; i++) {
			if (mecanimSignals[i].m_tagName == "ClimbComplete") {
				_disposer.add(mecanimSignals[i].MecanimSignal.connect(PlayRockyPatchNestSequence).once());
			}
		}
	}

	public void PlayRockyPatchNestSequence() {
		EmitSignalOnMecanimTag[] mecanimSignals = m_rockyAnimator.gameObject.GetComponentsInChildren<EmitSignalOnMecanimTag>();
		for (int i = 0; i < mecanimSignals.Length; i++) {
			if (mecanimSignals[i].m_tagName == "PatchNestComplete") {
				_disposer.add(mecanimSignals[i].MecanimSignal.connect(PatchNestComplete).once());
			}
		}

		// EndGame waits for the whole Parallel, meaning the voice-over and the 1.05 s patch
		// release both have to finish.
		_disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
			new com.bravavel.ActionChain.Parallel(
				new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_patchNestVO), 1.0f, false),
				new com.bravavel.ActionChain.CallFunction(()=> {
					m_rockyAnimator.SetTrigger("PatchNest");
					m_rockyClawAnimator.SetTrigger("PatchNest");
				}),
				new com.bravavel.ActionChain.Sequence(
					new com.bravavel.ActionChain.Delay(1.05f),
					new com.bravavel.ActionChain.CallFunction(ReleaseNestPatch)
			)),

			new com.bravavel.ActionChain.CallFunction(EndGame)))
		);
	}

	protected void ReleaseNestPatch() {
		m_soundFx.PlaySoundFXOneShot(m_newspaperSFX, 0.5f);
		m_nestPatch.SetActive(true);
		m_nestPatchClawArm.SetActive(false);
	}
	/*
	 * Called after Rocky has finished patch the nest and started climbing down
	 */
	private void PatchNestComplete() {
		m_transitionCameraAnimator.pathSpeed = 0.25f;
	}

	/// <summary>
	/// _inactivitySignal is null only if Play never ran, so the guard lets EndGame run without it.
	/// </summary>
	protected void EndGame() {
		m_transitionCameraAnimator.Play();
		_active = false;
		if (_inactivitySignal != null) {
			_inactiveSignaler.Running = false;
			_inactivitySignal.dispose();
		}
		_chain.stopAll();
		Destroy(m_goalParticles);
		Complete();
	}

	/// <summary>
	/// The timer stays off while the hint plays and is turned back on only after the voice-over
	/// ends, so hints never overlap.
	/// </summary>
	protected void HandleInactivity(bool firstTime) {
		_inactiveSignaler.Running = false;
		_disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
			new com.bravavel.ActionChain.Parallel(
					new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_inactiveVO), 1.0f, false),
					new com.bravavel.ActionChain.CallFunction(()=>{GetComponent<BabyBirdTutorial1>().ShowHandGraphicSequence();})
			),
			new com.bravavel.ActionChain.CallFunction(()=>{_inactiveSignaler.Running = true;})))
		);
	}

}
