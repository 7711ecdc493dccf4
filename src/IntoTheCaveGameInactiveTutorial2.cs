/*
 * Shows a draw-a-line hint while a localized voice clip plays: the hand is placed at the line's
 * start point, pressed, moved to the end point and back, then released and hidden. The line source
 * is supplied at runtime through raycastLineDraw, whose setter wires a successful draw to
 * CompleteEarly. That property must be set before Play, because Play reads both endpoints.
 * Completion comes from either the end of the hand sequence or CompleteEarly, and _playing decides
 * which path may call Complete.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class IntoTheCaveGameInactiveTutorial2 : PlayAndComplete
{
    const string DRAW = "Marshall/marshall_40_5";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    private RaycastLineDraw m_lineDraw;
    protected Disposer _disposer;
    protected ActionChain _chain;
    private bool _playing = false;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer> ();
        _chain = gameObject.AddComponent<ActionChain> ();

        m_soundFx.LoadAudioClipLocalizable(DRAW, DRAW, 1.0f);
       
    }

    public RaycastLineDraw raycastLineDraw
    {
        get { return m_lineDraw; }
        set
        {
            // Releases everything registered so far, including any earlier line's signal
            // connection, before subscribing to the new one; assigning null leaves no connection.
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
        _playing = true;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();

        // Both endpoints are converted to viewport coordinates so they can go straight into the
        // hand's anchors and the MoveRect targets.
        Vector2 vpStart = SpaceTransform.WorldToViewportCoord(m_lineDraw.m_lineStart.position, null);
        Vector2 vpEnd = SpaceTransform.WorldToViewportCoord(m_lineDraw.m_lineEnd.position, null);

        // Setting the min and max anchors to the same point pins the hand to vpStart before it
        // fades in.
        rt.anchorMin = vpStart;
        rt.anchorMax = vpStart;

        _disposer.add(
            _chain.run(
                new Sequence(
                    new Parallel(
                        new PlaySound(m_soundFx.GetClip(DRAW), 1f),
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
