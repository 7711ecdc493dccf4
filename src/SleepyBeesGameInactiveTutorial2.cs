/*
 * Demonstrates drawing a path. The hand is placed at the path start, fades in, presses, drags to
 * the path end in 0.75 s, releases and fades out while a voice clip plays, and then Complete is
 * called. A successful line draw reported by m_lineDraw ends the demonstration early through
 * CompleteEarly, which stops the chain and hides the hand at once.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SleepyBeesGameInactiveTutorial2 : PlayAndComplete
{
    private const string TAP_DRAG = "Skye/skye_25_3";
    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public RaycastLineDraw m_lineDraw;
    public GameObject m_pathStart;
    public GameObject m_pathEnd;

    protected Disposer _disposer;
    protected ActionChain _chain;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1f);

        // This handler has no playing flag, so every success signal stops the chain, hides the
        // hand and calls Complete, whether or not Play is running.
        _disposer.connect(m_lineDraw.lineDrawSuccessSignal, CompleteEarly);
    }

    public override void Play ()
    {
        SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_pathStart);
        Vector2 location = SpaceTransform.WorldToViewportCoord(m_pathEnd);

        _disposer.add(_chain.run(
            new Parallel(
	            new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f, false), 
	            new Sequence(
		            new CallFunction(() => m_tutorialHand.Show(false)),
		            new Delay(m_tutorialHand.fadeDuration),
		            new CallFunction(m_tutorialHand.MouseDown),
		            new Delay(m_tutorialHand.clickDuration),
		            new MoveRect(m_tutorialHand.gameObject, location.x, location.y, .75f),
                    new Delay(.5f),
		            new CallFunction(m_tutorialHand.MouseUp),
		            new Delay(m_tutorialHand.clickDuration),
		            new CallFunction(m_tutorialHand.Hide),
		            new Delay (m_tutorialHand.fadeDuration),
		            new CallFunction(Complete)
	            )
            )
        ));
    }

    void CompleteEarly()
    {
        _chain.stopAll();
        m_tutorialHand.Hide(false);

        Complete();
    }
}
