/*
 * Runs a three-step click minigame. Play connects the inactivity signal and Marshall's click
 * signal. Each accepted click runs that step's voice over, animations and deploy sound through the
 * ActionChain, then PrepareForNextClick advances _numClicks. That counter indexes CLICK_REACTION,
 * ANIMATIONS and m_deploySounds, so it stays in 0..2 while a step runs. _bAcceptingClick rejects
 * clicks from acceptance until the step's sequence finishes. Between steps and on inactivity, the
 * tutorial hand taps ten times before inactivity detection resumes. After the third step, the purr
 * and end voice overs play and Complete is called.
 */
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;

/// <summary>
/// Play the little bag, questionnaire, x-ray game 
/// </summary>
public class WaterKittyGame2 : PlayAndComplete
{
    /// <summary>All the voice overs for the clicks</summary>
    private static string[] CLICK_REACTION = new[] { "Marshall/marshall_49_3", "Marshall/marshall_49_4", "Marshall/marshall_49_5" };

    /// <summary>All animations for the caliAnimator</summary>
    private static string[] ANIMATIONS = new[] { "Exam_CaliTemp", "Exam_CaliXray", "Exam_CaliBlanket" };

    /// <summary>Purr voice over</summary>
    private const string PURR = "Marshall/marshall_49_6";

    /// <summary>End voice over</summary>
    private const string END = "Marshall/marshall_49_9";

    /// <summary>Inactivity voice over</summary>
    private const string INACTIVITY = "Ryder/ryder_49_7";

    #region Public Properties and SerializeFields.

	/// <summary>
	/// The only input that advances the game; its ClickedSignal is connected in Play.
	/// </summary>
	public OnMouseDownSignal m_marshallClicked;

    /// <summary>Cali Animator for input reaction</summary>
	public Animator m_caliAnimator;

    /// <summary>Marshall Animator for input reaction</summary>
	public Animator m_marshallAnimator;

    /// <summary>Backpack Animator location in scene</summary>
	public Animator m_backpackAnimator;

    /// <summary>Blanket Animator location in scene</summary>
	public Animator m_blanketAnimator;

    /// <summary>SFX player to play the voice overs</summary>
	public SoundFXPlayer m_soundFx;

    /// <summary>Hand Tutorial prefab</summary>
	public TutorialHand m_tutorialHand;

    /// <summary>X-ray material</summary>
    public Material m_xRayMat;

    /// <summary>X-ray screen material</summary>
    public Material m_xRayScreenMat;

    /// <summary>Backpack</summary>
	public GameObject m_backpack;

    /// <summary>sfx each item deploys with</summary>
    public AudioClip[] m_deploySounds;

    /// <summary>Particles played on each accepted click</summary>
    public ParticleSystem m_successParticles;
    
    /// <summary>Caracal's purr audio source</summary>
    public AudioSource m_caliPurrSource;

    /// <summary>Backpack sfx audio source</summary>
    public AudioSource m_backpackSource;
    #endregion Public Properties and SerializeFields.

    #region Protected Properties and SerializeFields.

    /// <summary>Disposer to kill off listeners</summary>
    protected Disposer _disposer;
 
    /// <summary>Action chain component for method scheduling</summary>
    protected ActionChain _chain;
 
    /// <summary>Track if has performed all three clicks</summary>
    protected int _numClicks;

    /// <summary>Inactive detector</summary>
    protected InactiveSignaler _inactiveSignaler;

    /// <summary>Inactive signal</summary>
    protected SignalConnection _inactivitySignal;

    /// <summary>Is the inactivity routing currently running</summary>
    protected bool _inactivityRunning;

    /// <summary>Accept touches</summary>
    protected bool _active;

    /// <summary>Prevent the player from hitting too quickly</summary>
    protected bool _bAcceptingClick = true;

    /// <summary>Dispatched when to prompt the tutorial hand to disappear</summary>
    protected Signal _endTutorialSignal = new Signal();

    #endregion Protected Properties and SerializeFields.

    #region Properties

    /// <summary>
    /// Emitted on every Marshall click, whether the click is accepted or not.
    /// </summary>
    public Signal EndTutorialSignal
    {
        get { return _endTutorialSignal; }
    }

    #endregion Properties

    #region Instantiation and Lifecycle

    /// <summary> Load sound and get components </summary>
    void Awake()
    {
        for (var i = 0; i < CLICK_REACTION.Length; i++)
        {
            // The same path is passed for both arguments, and GetClip is later called with these
            // same constants.
            m_soundFx.LoadAudioClipLocalizable(CLICK_REACTION[i], CLICK_REACTION[i], 1);
        }
        m_soundFx.LoadAudioClipLocalizable(PURR, PURR, 1);
        m_soundFx.LoadAudioClipLocalizable(END, END, 1);
        m_soundFx.LoadAudioClipLocalizable(INACTIVITY, INACTIVITY, 1);
        // internal
        _disposer = gameObject.GetComponent<Disposer>();
        // Reuses a Disposer or ActionChain already on the object instead of adding a second one.
        if (!_disposer)
        {
            _disposer = gameObject.AddComponent<Disposer>();
        }

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
        {
            _chain = gameObject.AddComponent<ActionChain>();
        }

        // There is no fallback here, and Play and the click handlers use _inactiveSignaler
        // directly, so this component must already be on the object.
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
        // Both x-ray materials start fully transparent; the second click makes them visible.
        setXRayEnabled(false);
    }

    #endregion Instantiation and Lifecycle

    #region Player Input

    /// <summary> Detect player click </summary>
    public override void Play()
    {
        // Kept in its own field rather than handed to the disposer, so PrepareForNextClick can
        // disconnect it after the third step.
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity, false);

        _disposer.connect(m_marshallClicked.ClickedSignal, HandleMarshallClick);
        _active = true;
    }

    /// <summary> Animate very basic input </summary>
    protected void HandleMarshallClick()
    {
        // Sent before the guard below, so even a rejected click dismisses the tutorial.
        _endTutorialSignal.emit();

        if (!_bAcceptingClick || !_active)
        {
            return;
        }

        _bAcceptingClick = false;
        // Stopping the chain cancels any running hint sequence, whether between steps or from
        // inactivity, before this step starts.
        _chain.stopAll();

        _inactiveSignaler.Running = false;
        m_tutorialHand.CancelTween();
        m_tutorialHand.GetComponent<CanvasGroup>().alpha = 0;

        m_successParticles.Play();
        // For example, the first click has _numClicks 0, so it uses "Exam_CaliTemp", the first
        // click reaction and m_deploySounds[0]; m_deploySounds therefore needs at least three
        // entries.
        var animation = ANIMATIONS[_numClicks];
        if (_numClicks == 0)
        {
            m_backpackSource.Play();            
        }
        else if (_numClicks == 1)
        {
            setXRayEnabled(true);
            m_backpackSource.Play();
        }
        else if (_numClicks == 2)
        {
            // On the third click the x-ray hides 1.3 seconds later while the blanket animation
            // plays.
            LeanTween.delayedCall(1.3f, () => { setXRayEnabled(false); });
            m_blanketAnimator.gameObject.SetActive(true);
            m_blanketAnimator.CrossFade("Exam_CaliBlanket", 0.1f);
        }
        // The Sequence waits for every member of the Parallel group before calling
        // PrepareForNextClick. PlayDeploySound therefore reads _numClicks before it is
        // incremented.
        _disposer.add(_chain.run(new Sequence(
            new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(CLICK_REACTION[_numClicks])),
                new PlayAnimation(m_caliAnimator, animation),
                new PlayAnimation(m_marshallAnimator, animation),
                new PlayAnimation(m_backpackAnimator, animation),
                new CallFunction(PlayDeploySound)
                ),
            new CallFunction(PrepareForNextClick)
            )));

        // stopAll above cut off HandleInactivity's closing callback, which would have turned the
        // signaler back on and cleared this flag, so both are done here instead.
        if (_inactivityRunning)
        {
            _inactiveSignaler.Running = true;
            _inactivityRunning = false;
        }
        
    }

    /// <summary> Play next voice over </summary>
    protected void PrepareForNextClick()
    {
        _chain.stopAll();
        // The counter only advances once a step's sequence has finished, so after the third step
        // it reaches 3.
        _numClicks ++;
        if (_numClicks > 2)
        {
            m_caliPurrSource.Play();
            _inactiveSignaler.Running = false;
            // Disconnects inactivity for good, so no hint starts over the ending.
            _inactivitySignal.dispose();

            _chain.stopAll();
            m_backpack.SetActive(false);
            m_marshallAnimator.CrossFade("Exam_HappyReact", 0.1f);
            // Waits 2 seconds, plays the purr and end voice overs one after the other, waits 2
            // more seconds, then calls Complete.
            _disposer.add(_chain.run(new Sequence(
                new Delay(2),
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(PURR)),
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END)),
                new Delay(2),
                new CallFunction(Complete)
                )));
        }
        else
        {
            // Between steps: a purr one-shot, a 2-second pause, then the hint voice plays while
            // the hand fades in, taps ten times and fades out. Inactivity detection is switched
            // back on only at the end.
            _disposer.add(_chain.run(new Sequence(
                new CallFunction(() =>
            {
                m_soundFx.PlaySoundFXOneShot(m_caliPurrSource.clip, 0.6f);

            }),
                new Delay(2),
                new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVITY)),              
                new Sequence(
                    new CallFunction(() =>
                    {
                        m_tutorialHand.Show(false);
                    }),
                    new Delay(m_tutorialHand.fadeDuration),
                    new Repeat(
                        new Sequence(
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration)
                            ),
                        10),
                    new CallFunction(m_tutorialHand.Hide),
                    new Delay(m_tutorialHand.fadeDuration),
                    new CallFunction(() =>
                    {
                        _inactiveSignaler.Running = true;
                    })
                    )
                )
                )));
            // Clicks are accepted again as soon as the hint is scheduled, so a click during the
            // hint cancels it through stopAll in HandleMarshallClick.
            _bAcceptingClick = true;
        }
    }

    /// <summary> Customize your inactivity action. </summary>
    /// <param name="firstTime">True if this is the first time that the object has been inactive.</param>
    protected void HandleInactivity(bool firstTime)
    {
        // Tells HandleMarshallClick to restore the signaler's Running state if a click cuts this
        // sequence short.
        _inactivityRunning = true;
        _disposer.add(_chain.run(new Sequence(
                new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVITY)),               
                new Sequence(
                    new CallFunction(() =>
                    {
                        m_tutorialHand.Show(false);
                    }),
                    new Delay(m_tutorialHand.fadeDuration),
                    new Repeat(
                        new Sequence(
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration)
                            ),
                        10),
                    new CallFunction(m_tutorialHand.Hide),
                    new Delay(m_tutorialHand.fadeDuration)
                    )
                ),
                new CallFunction(() =>
                {
                    _inactiveSignaler.Running = true;
                    _inactivityRunning = false;
                })
                )));
    }

    #endregion Player Input
    
    #region Private Methods

    protected void setXRayEnabled(bool visible)
    {
        // Only alpha is changed and the RGB values are kept; the screen material goes to 0.4
        // rather than fully opaque.
        var color = m_xRayMat.color;
        color.a = visible ? 1f : 0f;
        m_xRayMat.color = color;
        color = m_xRayScreenMat.color;
        color.a = visible ? 0.4f : 0f;
        m_xRayScreenMat.color = color;
    }

    protected void PlayDeploySound()
    {
        // Uses the index from before the increment, so the second click plays m_deploySounds[1].
        m_soundFx.PlaySoundFXOneShot(m_deploySounds[_numClicks], 1f);
    }

    #endregion Private Methods
}
