/*
 * First-time version of the smoke-guiding hint. It keeps inactivity prompts off while it runs,
 * places the hand on the smoke, fades it in, pulses the outline and drags through three targets
 * while a voice clip plays. It then releases, fades out, turns the prompts back on and calls
 * Complete. A trigger on any bee collider while _playing is true ends the hint early, restoring
 * the prompts, stopping the chain and hiding the hand.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SleepyBeesGameTutorial1 : PlayAndComplete
{
    private const string TAP_DRAG = "Ryder/ryder_22_2";

    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public OnTriggerEnterEmitSignal[] m_beeColliders;
    public GameObject m_smoke;
    public ImagePulse m_outline;
    public GameObject m_firstTutorialTarget;
    public GameObject m_secondTutorialTarget;
    public GameObject m_thirdTutorialTarget;
    public InactiveSignaler m_inactivitySignaler;

    protected Disposer _disposer;
    protected ActionChain _chain;

    /// <summary>
    /// True only between Play and either ending, which keeps bee triggers outside the hint from
    /// calling Complete or switching inactivity prompts back on.
    /// </summary>
    private bool _playing;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1f);

        foreach (OnTriggerEnterEmitSignal beeCollider in m_beeColliders)
        {
            _disposer.connect<Collider>(beeCollider.OnTriggerSignal, CompleteEarly);
        }
    }

    public override void Play ()
    {
        // Switched off before the chain starts so that an inactivity hint cannot overlap this one.
        m_inactivitySignaler.Running = false;
        _playing = true;

        SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_smoke);
        Vector2 firstLocation = SpaceTransform.WorldToViewportCoord(m_firstTutorialTarget);
        Vector2 secondLocation = SpaceTransform.WorldToViewportCoord(m_secondTutorialTarget);
        // Example: with fadeDuration 0.5 and clickDuration 0.25, the hand runs 0.5 + 0.25 + 3 ×
        // 1.25 + 0.25 + 0.5 = 5.25 s before the flag clears and Complete runs.
        Vector2 thirdLocation = SpaceTransform.WorldToViewportCoord(m_thirdTutorialTarget);

        _disposer.add(_chain.run(
            new Parallel(
	            new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f, false), 
	            new Sequence(
		            new CallFunction(() => m_tutorialHand.Show(false)),
		            new Delay(m_tutorialHand.fadeDuration),
		            new CallFunction(m_outline.Pulse),
		            new CallFunction(m_tutorialHand.MouseDown),
		            new Delay(m_tutorialHand.clickDuration),
		            new MoveRect(m_tutorialHand.gameObject, firstLocation.x, firstLocation.y, .75f),
                    new Delay(.5f),
		            new MoveRect(m_tutorialHand.gameObject, secondLocation.x, secondLocation.y, .75f),
                    new Delay(.5f),
		            new MoveRect(m_tutorialHand.gameObject, thirdLocation.x, thirdLocation.y, .75f),
                    new Delay(.5f),
		            new CallFunction(m_tutorialHand.MouseUp),
		            new Delay(m_tutorialHand.clickDuration),
		            new CallFunction(m_tutorialHand.Hide),
		            new Delay (m_tutorialHand.fadeDuration),
		            new CallFunction(() => {_playing = false; m_inactivitySignaler.Running = true;}),
		            new CallFunction(Complete)
	            )
            )
        ));
    }

    void CompleteEarly(Collider c)
    {
        if (_playing)
        {
            m_inactivitySignaler.Running = true;
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);

            Complete();
        }
    }
}
