/*
 * Draw-line tutorial that pauses an inactivity signaler and also brings up a separate arrow
 * shortly after starting. The hand demo runs on _chain while a voice clip plays: the hand is
 * placed at the line start, pressed, moved to the end and back, then released and hidden. The
 * arrow runs on its own _arrowChain, so HideArrow can stop or hide it without touching the hand
 * demo, and CompleteEarly leaves the arrow alone. raycastLineDraw must be assigned before Play,
 * which reads the line's endpoints.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class IntoTheCaveGameTutorial2 : PlayAndComplete
{
    const string INTRO2 = "Ryder/ryder_39_2";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    private RaycastLineDraw m_lineDraw;
    /// <summary>
    /// Hidden from the Inspector, so it has to be assigned from code before Play schedules
    /// m_arrow.Show.
    /// </summary>
    [HideInInspector]public TutorialHand m_arrow;
    public InactiveSignaler m_inactivitySignaler;
    protected Disposer _disposer;
    protected ActionChain _chain;
    /// <summary>
    /// A separate chain, so stopping one animation does not cancel the other.
    /// </summary>
    protected ActionChain _arrowChain;
    private bool _playing = false;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        _arrowChain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
    }

    public RaycastLineDraw raycastLineDraw
    {
        get { return m_lineDraw; }
        set
        {
            // Clears every earlier registration, including the previous line's connection, before
            // connecting the new line's success signal.
            _disposer.dispose();
            m_lineDraw = value;
            if (m_lineDraw != null)
            {
                _disposer.connect(m_lineDraw.lineDrawSuccessSignal, CompleteEarly);
            }
        }
    }
    public override void Play()
    {
        m_inactivitySignaler.Running = false;
        _playing = true;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();

        Vector2 vpStart = SpaceTransform.WorldToViewportCoord(m_lineDraw.m_lineStart.position, null);
        Vector2 vpEnd = SpaceTransform.WorldToViewportCoord(m_lineDraw.m_lineEnd.position, null);

        // Pinning both anchors to the start point puts the hand exactly at the start of the line.
        rt.anchorMin = vpStart;
        rt.anchorMax = vpStart;

        _disposer.add(
            _chain.run(
                new Sequence(
                    new Parallel(
                        new PlaySound(m_soundFx.GetClip(INTRO2), 1f),
                        new Sequence(
                            new CallFunction(() => {
                                m_tutorialHand.Show(false);
                            }),
                            new Delay(m_tutorialHand.fadeDuration),
                            new CallFunction(m_tutorialHand.MouseDown),
                            new Delay(m_tutorialHand.clickDuration),
                            new MoveRect(m_tutorialHand.gameObject, vpEnd.x, vpEnd.y, 0.5f),
                            new Delay(0.25f),
                            new MoveRect(m_tutorialHand.gameObject, vpStart.x, vpStart.y, 0.5f),
                            new Delay(1),
                            new CallFunction(m_tutorialHand.MouseUp),
                            new Delay(m_tutorialHand.clickDuration),
                            new CallFunction(m_tutorialHand.Hide),
                            new Delay(m_tutorialHand.fadeDuration),
                            new CallFunction(() => {
                                _playing = false;
                                // Re-enabled here for the normal finish; CompleteEarly does the
                                // same for the early one.
                                m_inactivitySignaler.Running = true;
                            }),
                            new CallFunction(() => Complete())
                            )
                        )
                    )
                )
            );

        _disposer.add(
            _arrowChain.run(
                new Sequence(
                    new Delay(0.5f),
                    new CallFunction(m_arrow.Show)
                    )
                )
            );
    }

    void CompleteEarly()
    {
        // This version completes immediately
        if (_playing)
        {
            m_inactivitySignaler.Running = true;
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);
            Complete();
        }
    }

    public void HideArrow()
    {
        // The chain is stopped first so that a Show still pending cannot bring the arrow back
        // after it is hidden.
        _arrowChain.stopAll();
        m_arrow.Hide(false);
    }
}
