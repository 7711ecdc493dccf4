/*
 * Plays a hint in which a hand presses on the flickable and slides off while a sound clip plays,
 * then reports completion through the base class's Complete. Awake wires the flickable's flick
 * signal to CompleteEarly, and Play starts a timed action chain. Both paths share the _playing
 * flag, which Play sets and which is cleared before either path calls Complete. A flick during the
 * hint stops the chain and completes at once, and a flick at any other time changes nothing.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class CmonCaliGameInactiveTutorial1 : PlayAndComplete
{
    private const string TAP_DRAG = "Ryder/ryder_57_5";


    // === FIELDS ===========================================================

    public SoundFXPlayer    m_soundFx;
    public TutorialHand     m_tutorialHand;
    public Flickable        m_flickable;


    protected Disposer                      _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    private bool _playing;


    // === LIFECYCLE ========================================================

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        // The same string serves as both arguments here and as the GetClip key in Play, so the
        // clip has to be loaded here before Play runs.
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG);

        _disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
    }

    // === PRIVATE METHODS ================================================
    public override void Play()
    {
        var handRect = m_tutorialHand.GetComponent<RectTransform>();
        // Snap the hand onto the flickable before reading handRect.anchorMin. The MoveRect target
        // below is taken from this position.
        SpaceTransform.WorldToViewport(handRect, m_flickable.gameObject);

        // Set before the chain starts, so a flick during the very first fade already ends the hint
        // early.
        _playing = true;
        // The sound and the hand sequence start together. The MoveRect target is built from
        // anchorMin now, when the action is created, so with anchorMin (0.3, 0.5) the hand slides
        // to (0.55, 0.7). The sequence clears _playing before its Complete step, so a flick after
        // the hint cannot complete a second time.
        _disposer.add(_chain.run(

            new Parallel(
                new IAction[]
                {
                    new PlaySound(m_soundFx.GetClip(TAP_DRAG)),
					
					
					new Sequence(
                        new IAction[]
                        {
                            new CallFunction(() => m_tutorialHand.Show(false)),
                            new Delay(m_tutorialHand.fadeDuration),
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new MoveRect(m_tutorialHand.gameObject, handRect.anchorMin.x + 0.25f, handRect.anchorMin.y + 0.2f, 0.5f),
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
            // Stopping the chain keeps the sequence's own Complete step from running after this
            // one.
            _chain.stopAll();
            // The stopped sequence never reaches its Hide step, so the hand is hidden here.
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
