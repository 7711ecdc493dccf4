/*
 * Runs a flick hint after a delay of 1. A sound clip plays while a hand presses on the flickable
 * and drags to a separate destination object, and then the hint reports Complete. The inactivity
 * signaler's Running is switched off for the length of the hint and back on at both exits: the
 * normal end of the chain, and CompleteEarly when the player flicks first. _playing ties the two
 * exits together, so a flick after the hint does nothing.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class CmonCaliGameTutorial1 : PlayAndComplete
{
    private const string TAP_DRAG = "Ryder/ryder_56_2";
    private const string INACTIVE1 = "Ryder/ryder_57_5";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public Flickable        m_flickable;
    public GameObject       m_tutorialHandFlickDestination;

    public InactiveSignaler m_inactivitySignaler;


    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        // Loaded here so that GetClip in Play finds the clip under the same string.
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG);

        _disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        // Stays off until the chain's final step or CompleteEarly turns it back on.
        m_inactivitySignaler.Running = false;

        var handRect = m_tutorialHand.GetComponent<RectTransform>();
        // MoveRect receives these x and y values as numbers when the chain is built, so the hand
        // heads to where the destination was at Play time.
        var flickDest = SpaceTransform.WorldToViewportCoord(m_tutorialHandFlickDestination);

        // Set before the opening delay, so a flick during that wait also ends the hint early.
        _playing = true;
        // The hand is snapped onto the flickable as a chain step after the delay of 1, so it uses
        // the flickable's position at that moment rather than at Play time.
        _disposer.add(_chain.run(
            new Sequence(
                new IAction[]
                {
                    new Delay(1),
                    new Parallel(
                        new IAction[]
                        {
                            new PlaySound(m_soundFx.GetClip(TAP_DRAG)),

                            new Sequence(
                                new IAction[]
                                {
                                    new CallFunction(() => SpaceTransform.WorldToViewport(handRect, m_flickable.gameObject)),
                                    new CallFunction(() => m_tutorialHand.Show(false)),
                                    new Delay(m_tutorialHand.fadeDuration),
                                    new CallFunction(m_tutorialHand.MouseDown),
                                    new Delay(m_tutorialHand.clickDuration),
                                    new MoveRect(m_tutorialHand.gameObject, flickDest.x, flickDest.y, 0.4f),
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
            // Restored before Complete, matching the normal end of the chain, which stopAll keeps
            // from running.
            m_inactivitySignaler.Running = true;
            _playing = false;
            // Stops the chain so its own restore and Complete steps are skipped.
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
