/*
 * Plays a tap hint. After a delay of 1 an intro clip plays, then a second clip plays alongside a
 * hand tapping the tap target three times, and the hint calls Complete. Awake connects the
 * rapid-tap tracker's tap signal to CompleteEarly, so a real tap cuts the hint short. The
 * inactivity signaler's Running is off from the start of Play. Both the normal end of the chain
 * and CompleteEarly clear _playing and switch Running back on before Complete.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class CmonCaliGameTutorial2 : PlayAndComplete
{
    private const string INTRO1 = "Ryder/ryder_58_1";
    private const string TAP = "Ryder/ryder_58_2";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public RapidTapTracker  m_rapidTapTracker;

    public GameObject       m_tapTarget;

    public InactiveSignaler m_inactivitySignaler;


    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        // Both clips are loaded here because Play fetches each one by the same string.
        m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1);
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP);

        _disposer.connect(m_rapidTapTracker.tappedSignal, CompleteEarly);
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        // Running stays off until one of the two exits turns it on again.
        m_inactivitySignaler.Running = false;
        var handRect = m_tutorialHand.GetComponent<RectTransform>();
        // The hand is placed at Play time, before the delay of 1, so it sits where the tap target
        // was at that moment.
        SpaceTransform.WorldToViewport(handRect, m_tapTarget);

        // Set before the delay, so a tap during the wait or the intro clip also completes early.
        _playing = true;
        // The intro PlaySound is its own step in the outer sequence, so the tap clip and the hand
        // start only after that step ends. With clickDuration 0.2, the three taps take 6 × 0.2 =
        // 1.2 between the fades.
        _disposer.add(_chain.run(
            new Sequence(
                new IAction[]
                {
                    new Delay(1),
                    new PlaySound(m_soundFx.GetClip(INTRO1)),
                    new Parallel(
                        new IAction[]
                        {
                            new PlaySound(m_soundFx.GetClip(TAP)),

                            new Sequence(
                                new IAction[]
                                {
                                    new CallFunction(() => m_tutorialHand.Show(false)),
                                    new Delay(m_tutorialHand.fadeDuration),
                                    new CallFunction(m_tutorialHand.MouseDown),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseUp),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseDown),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseUp),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseDown),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseUp),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.Hide),
                                    new Delay(m_tutorialHand.fadeDuration),
                                    new CallFunction(() => {
                                        _playing = false;
                                        m_inactivitySignaler.Running = true;
                                    }),
                                    new CallFunction(Complete)
                                })
                        })
                })));
    }

    private void CompleteEarly()
    {
        if (_playing)
        {
            // Restored first, so the signaler runs again even though stopAll skips the chain's own
            // restore step.
            m_inactivitySignaler.Running = true;
            _playing = false;
            // Halts the chain so its final steps, including the second Complete, never run.
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
