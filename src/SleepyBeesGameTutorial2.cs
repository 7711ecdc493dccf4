/*
 * First-time path-drawing hint. With inactivity prompts off, the hand starts at the path start,
 * fades in, drags to the path end, releases and fades out while a voice clip plays. Prompts are
 * then turned back on and Complete runs. Separately, an arrow is shown after 5.5 s on the same
 * ActionChain. A successful line draw runs CompleteEarly, which stops every chain and hides the
 * hand and the arrow; it restores prompts and completes only if the hint is still running.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SleepyBeesGameTutorial2 : PlayAndComplete
{
    private const string TAP_DRAG = "Ryder/ryder_24_2";
    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public RaycastLineDraw m_lineDraw;
    public TutorialHand m_arrow;
    public GameObject m_pathStart;
    public GameObject m_pathEnd;
    public InactiveSignaler m_inactivitySignaler;
    
    protected Disposer _disposer;
    protected ActionChain _chain;

    /// <summary>
    /// Guards CompleteEarly's completion, so line draws outside the tutorial neither complete it nor
    /// switch hints on.
    /// </summary>
    private bool _playing;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1f);

        _disposer.connect(m_lineDraw.lineDrawSuccessSignal, CompleteEarly);
    }

    public override void Play ()
    {
        // This runs on the same _chain as the hand demo, so stopAll in CompleteEarly also cancels
        // the arrow if it has not appeared yet. Once shown, the arrow is hidden only by
        // CompleteEarly or HideArrow.
        _disposer.add(_chain.run(new Sequence(
            new Delay(5.5f),
            new CallFunction(m_arrow.Show)
        )));

        m_inactivitySignaler.Running = false;
        _playing = true;

        SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_pathStart);
        Vector2 location = SpaceTransform.WorldToViewportCoord(m_pathEnd);

        _disposer.add(_chain.run(
	        new Sequence(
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
			            new CallFunction(() => {_playing = false; m_inactivitySignaler.Running = true;}),
			            new CallFunction(Complete)
		            )
                )
            )
        ));
    }

    void CompleteEarly()
    {
        _chain.stopAll();
        m_tutorialHand.Hide(false);
        m_arrow.Hide(false);

        if (_playing)
        {
            m_inactivitySignaler.Running = true;
            _playing = false;
            Complete();
        }
    }

    /// <summary>
    /// Hides the arrow shown by Play's delayed step; inside this class, only CompleteEarly does
    /// this otherwise.
    /// </summary>
    public void HideArrow()
    {
        m_arrow.Hide(false);
    }
}
