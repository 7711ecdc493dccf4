/*
 * Shows a hand tapping the tap target three times while a sound clip plays, then reports
 * completion through the base class's Complete. Awake connects the rapid-tap tracker's tap signal
 * to CompleteEarly, and Play places the hand and runs the timed chain. The _playing flag, shared
 * by both, decides whether a tap cuts the hint short. A tap while the hint plays stops the chain
 * and completes, and a tap at any other time is ignored.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class CmonCaliGameInactiveTutorial2 : PlayAndComplete
{
    private const string TAP = "Ryder/ryder_59_7_alt";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public RapidTapTracker  m_rapidTapTracker;

    public GameObject       m_tapTarget;

    protected Disposer                      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;


    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        // Loaded once up front, because Play fetches the clip with this same string.
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP);

        _disposer.connect(m_rapidTapTracker.tappedSignal, CompleteEarly);
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        var handRect = m_tutorialHand.GetComponent<RectTransform>();
        // The hand is placed on the tap target before the chain is built, so it is already in
        // position when Show runs.
        SpaceTransform.WorldToViewport(handRect, m_tapTarget);

        // Set before the chain runs, so a tap during the opening fade also ends the hint.
        _playing = true;
        // The hand sequence alternates MouseDown and MouseUp three times, with the steps one
        // clickDuration apart. With fadeDuration 0.3 and clickDuration 0.2, it lasts 2 × 0.3 + 6 ×
        // 0.2 = 1.8 before Complete runs.
        _disposer.add(_chain.run(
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
                            new CallFunction(() => _playing = false),
                            new CallFunction(Complete)
                        })
                })));
    }

    private void CompleteEarly()
    {
        if (_playing)
        {
            _playing = false;
            // Halts both branches, so the sequence's own _playing reset and Complete step never
            // run.
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
