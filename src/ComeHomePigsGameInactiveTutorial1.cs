/*
 * Shows a hand tapping the first piece of corn the player has not yet clicked, with a sound clip.
 * It reports Complete when the hint ends, or as soon as any corn is clicked during it. Each corn's
 * sender-carrying click signal goes to CompleteEarly, which records the clicked corn whether or
 * not a hint is playing. Play reads that record to decide where to place the hand.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;
using System.Collections.Generic;
using System.Linq;

public class ComeHomePigsGameInactiveTutorial1 : PlayAndComplete
{
    private const string TAP = "Rocky/rocky_77_5";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public List<OnMouseDownSignal> m_corn;


    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP);

        // One connection per corn; the signal passes the corn itself, so CompleteEarly can record
        // which one was clicked.
        foreach (var c in m_corn)
        {
            _disposer.connect(c.ClickedExtraSignal, CompleteEarly);
        }
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        _playing = true;

        var hand = m_tutorialHand.GetComponent<RectTransform>();
        // With corn A, B and C, and A already clicked, the hand goes to B. At least one corn must
        // still be unclicked, since First throws InvalidOperationException when nothing matches.
        var firstCorn = m_corn.First(c => !_clickedCorn.Contains(c));
        SpaceTransform.WorldToViewport(hand, firstCorn.gameObject);

        // Fade timing here uses the hand's separate fade-in and fade-out lengths rather than one
        // fade length.
        _disposer.add(_chain.run(
            new Parallel(
                new IAction[]
                {
                    new PlaySound(m_soundFx.GetClip(TAP)),
                    new Sequence(
                        new IAction[]
                        {
                            new CallFunction(() => m_tutorialHand.Show(false)),
                            new Delay(m_tutorialHand.m_fadeInDuration),
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.Hide),
                            new Delay(m_tutorialHand.m_fadeOutDuration),
                            new CallFunction(() => _playing = false),
                            new CallFunction(Complete)
                        })
                })));
    }

    /// <summary>
    /// Grows with every click, in or out of a hint. A corn clicked twice appears twice, which does
    /// not affect the Contains check in Play.
    /// </summary>
    private List<OnMouseDownSignal> _clickedCorn = new List<OnMouseDownSignal>();

    private void CompleteEarly(OnMouseDownSignal sender)
    {
        // Recorded before the _playing check, so clicks between hints still steer the next hint
        // away from that corn.
        _clickedCorn.Add(sender);
        if (_playing)
        {
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
