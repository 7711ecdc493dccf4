/*
 * Shows a flick on the first flickable the player has not yet flicked, with a sound clip, and
 * reports Complete when the hint ends or when any flickable is flicked during it. Each flickable's
 * sender-carrying flick signal goes to CompleteEarly. CompleteEarly keeps a list of flicked
 * objects, which Play consults to pick the next target. _playing, shared by Play, the chain's last
 * steps and CompleteEarly, keeps a flick outside a hint from calling Complete.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;
using System.Collections.Generic;
using System.Linq;

public class ComeHomePigsGameInactiveTutorial2 : PlayAndComplete
{
    private const string FLICK = "Chase/chase_79_7";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;

    public List<Flickable>  m_flickables;

    protected Disposer      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;

    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(FLICK, FLICK);

        foreach (var f in m_flickables)
        {
            // One connection per flickable; the sender is passed so CompleteEarly knows which one
            // was flicked.
            _disposer.connect(f.FlickedExtraSignal, CompleteEarly);
        }
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        _playing = true;

        var hand = m_tutorialHand.GetComponent<RectTransform>();
        // Picks in list order, skipping flicked ones; if every flickable has been flicked, First
        // throws InvalidOperationException.
        var flickable = m_flickables.First(f => !_completeFlickables.Contains(f));

        // The hand is snapped onto the target before hand.anchorMin is read for MoveRect below.
        SpaceTransform.WorldToViewport(hand, flickable.gameObject);

        // MoveRect comes after MouseUp here, and its target is fixed now: with anchorMin (0.2,
        // 0.4) the hand slides to (0.6, 0.7).
        _disposer.add(_chain.run(
            new Parallel(
                new IAction[]
                {
                    new PlaySound(m_soundFx.GetClip(FLICK)),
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
                            new CallFunction(() => _playing = false),
                            new CallFunction(Complete)
                        })
                })));
    }

    private List<Flickable> _completeFlickables = new List<Flickable>();

    private void CompleteEarly(Flickable flickable)
    {
        // Recorded even when no hint is playing, so flicks between hints also change the next
        // target.
        _completeFlickables.Add(flickable);

        if (_playing)
        {
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
