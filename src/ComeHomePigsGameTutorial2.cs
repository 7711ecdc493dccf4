/*
 * Plays a flick hint: the INTRO2 clip runs alongside a hand that presses on one randomly chosen
 * flickable, lifts and slides off, and then Complete is called. A flick on any of the flickables
 * ends the hint early through CompleteEarly. The inactivity signaler's Running is off from the
 * start of Play until either exit. _playing keeps flicks outside a hint from reaching Complete.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class ComeHomePigsGameTutorial2 : PlayAndComplete
{
    private const string INTRO2 = "Ryder/ryder_78_2";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;

    public Flickable[]      m_flickables;

    public InactiveSignaler m_inactivitySignaler;


    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        // Loaded here because it is the clip Play requests through GetClip.
        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2);

        // All flickables share one handler, so a flick on any of them, not just the one the hand
        // shows, ends the hint.
        foreach (var f in m_flickables)
        {
            _disposer.connect(f.FlickedSignal, CompleteEarly);
        }
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        m_inactivitySignaler.Running = false;

        _playing = true;

        var hand = m_tutorialHand.GetComponent<RectTransform>();
        // Random.Range with int bounds never returns Length, so the pick is a valid index when the
        // array is non-empty; an empty array leaves index 0 out of range.
        var flickable = m_flickables[Random.Range(0, m_flickables.Length)];

        // Snapped before hand.anchorMin is read below, so the slide starts from the chosen
        // flickable.
        SpaceTransform.WorldToViewport(hand, flickable.gameObject);

        // The outer Sequence holds only the Parallel. The MoveRect target is fixed now, so with
        // anchorMin (0.5, 0.2) the hand slides to (0.9, 0.5).
        _disposer.add(_chain.run(
            new Sequence(
                new IAction[]
                {
                    new Parallel(
                        new IAction[]
                        {
                            new PlaySound(m_soundFx.GetClip(INTRO2)),
                            new Sequence(
                                new IAction[]
                                {
                                    new CallFunction(() => m_tutorialHand.Show(false)),
                                    new Delay(m_tutorialHand.fadeDuration),
                                    new CallFunction(m_tutorialHand.MouseDown),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new CallFunction(m_tutorialHand.MouseUp),
                                    new MoveRect(m_tutorialHand.gameObject, hand.anchorMin.x + 0.4f, hand.anchorMin.y + 0.3f, 0.35f),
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
            // Turned back on first, since stopAll skips the chain step that would otherwise do it.
            m_inactivitySignaler.Running = true;
            _playing = false;
            _chain.stopAll();
            // The stopped sequence never reaches its Hide step, so the hand is hidden here.
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
