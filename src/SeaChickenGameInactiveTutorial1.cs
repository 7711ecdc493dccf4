/*
 * Plays a tap-and-drag hint: a voice clip runs alongside a tutorial hand that appears at the claw
 * position, presses, drags to the attach target, releases and fades out, and then Complete is
 * called. Awake must run before Play, because it creates the Disposer and ActionChain and loads
 * the clip that Play fetches by the same key. A collision reported by the attach collider ends the
 * hint at once through CompleteEarly.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SeaChickenGameInactiveTutorial1 : PlayAndComplete
{
	private const string TAP_DRAG = "Ryder/ryder_19_5";
    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public OnCollisionEnterEmitSignal2D m_attachCollider;
    public GameObject m_clawTutorialPosition;
    public GameObject m_attachColliderTutorialPosition;
    protected Disposer _disposer;
    protected ActionChain _chain;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1f);

        _disposer.connect<Collision2D>(m_attachCollider.OnCollisionSignal, CompleteEarly);
    }

    public override void Play ()
    {
        RectTransform trans = m_tutorialHand.GetComponent<RectTransform>();
        // Snaps the hand to the claw's viewport position before it is shown, so the fade-in
        // happens at the drag's start point.
        SpaceTransform.WorldToViewport(trans, m_clawTutorialPosition);

        // The drag target is read once here, so the hand still goes to this point if the target
        // object moves while the chain runs.
        var attachColliderPos = SpaceTransform.WorldToViewportCoord(m_attachColliderTutorialPosition.gameObject);

        _disposer.add(_chain.run(
            new Parallel(
                new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f, false),
                new Sequence(
                    new CallFunction(() => m_tutorialHand.Show(false)),
                    new Delay(m_tutorialHand.m_fadeInDuration),
                    new CallFunction(m_tutorialHand.MouseDown),
                    new Delay(m_tutorialHand.clickDuration),
                    new MoveRect(m_tutorialHand.gameObject, attachColliderPos.x, attachColliderPos.y, .75f),
                    new Delay(.5f),
                    new CallFunction(m_tutorialHand.MouseUp),
                    new Delay(m_tutorialHand.clickDuration),
                    new CallFunction(m_tutorialHand.Hide),
                    new Delay (m_tutorialHand.m_fadeOutDuration),
                    new CallFunction(Complete)
                )                
            )
        ));
    }

    void CompleteEarly(Collision2D collision)
    {
        _chain.stopAll();
        m_tutorialHand.Hide(false);

        Complete();
    }
}
