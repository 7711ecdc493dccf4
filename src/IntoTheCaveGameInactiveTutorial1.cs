/*
 * Plays a one-shot drag demonstration while a localized voice clip plays alongside: a tutorial
 * hand appears over the target object, presses, slides up and to the right, releases and fades.
 * Awake loads the clip and subscribes to the emitter's selection signal. Play starts the timed
 * chain, and CompleteEarly cuts it short when the player selects the emitter during the demo. The
 * _playing flag ties the two paths together so only one of them calls Complete for each run.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class IntoTheCaveGameInactiveTutorial1 : PlayAndComplete
{
    const string TAP_DRAG = "Marshall/marshall_38_9";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public SelectAndDrag m_emitter;
    public GameObject m_xray;
    protected Disposer _disposer;
    protected ActionChain _chain;
    /// <summary>
    /// True only from the start of Play until the last hand step; CompleteEarly ignores selections
    /// outside that window.
    /// </summary>
    private bool _playing = false;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer> ();
        _chain = gameObject.AddComponent<ActionChain> ();

        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1.0f);

        _disposer.connect (m_emitter.SelectedSignal, CompleteEarly);
    }

    public override void Play()
    {
        _playing = true;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();
        // Places the hand at the x-ray object's viewport position; the MoveRect target below is
        // built from the anchors this call leaves on rt.
        SpaceTransform.WorldToViewport(rt, m_xray);

        _disposer.add (
            _chain.run(
                new Sequence(
                    new Parallel(
                        new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f),
                        new Sequence(
                            new CallFunction(() => {
                                m_tutorialHand.Show(false);
                            }),
                            new Delay(m_tutorialHand.fadeDuration),
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new MoveRect(m_tutorialHand.gameObject, rt.anchorMin.x + 0.25f, rt.anchorMin.y + 0.1f, 0.75f),
                            new Delay(0.5f),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.Hide),
                            new Delay(m_tutorialHand.fadeDuration),
                            new CallFunction(() => {
                                // Cleared before Complete, so a selection that arrives afterwards
                                // cannot complete a second time.
                                _playing = false;
                            }),
                            new CallFunction(() => Complete())
                            )
                        )
                    )
                )
            );
    }

    void CompleteEarly()
    {
        // This version completes immediately
        if (_playing)
        {
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
