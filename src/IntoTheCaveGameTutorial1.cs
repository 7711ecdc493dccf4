/*
 * Plays the same drag demonstration as the inactive variant, but also pauses an inactivity
 * signaler while it runs. Play switches the signaler off, positions the hand at the x-ray object,
 * and runs a voice clip in parallel with the hand's press, drag, release and fade. Both exit paths
 * switch the signaler back on: the natural end of the sequence, and CompleteEarly when the emitter
 * is selected mid-demo. _playing keeps the two paths from both calling Complete.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class IntoTheCaveGameTutorial1 : PlayAndComplete
{
    const string TAP_DRAG = "Ryder/ryder_37_2";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public SelectAndDrag m_emitter;
    public GameObject m_xray;
    public InactiveSignaler m_inactivitySignaler;
    protected Disposer _disposer;
    protected ActionChain _chain;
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
        // Turned off first so the signaler stays quiet for the whole demonstration.
        m_inactivitySignaler.Running = false;
        _playing = true;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform> ();
        SpaceTransform.WorldToViewport(rt, m_xray);

        _disposer.add (
            _chain.run(new Sequence(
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
                                _playing = false;
                                m_inactivitySignaler.Running = true;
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
            // Restores the signaler here, because the stopped chain never reaches its own
            // re-enable step.
            m_inactivitySignaler.Running = true;
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }
}
