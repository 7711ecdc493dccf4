/*
 * Plays the first-time claw drag hint while inactivity prompts are held off. Play switches the
 * InactiveSignaler off, places the hand at the claw, fades it in and presses. SecondMouseMove then
 * starts a second chain on the same ActionChain that drags to the attach target, releases, hides
 * the hand, turns the signaler back on and calls Complete. A collision on the attach collider runs
 * CompleteEarly, which restores the signaler, stops every running chain and hides the hand.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SeaChickenGameTutorial1 : PlayAndComplete
{
	private const string TAP_DRAG = "Ryder/ryder_18_2";
    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    public OnCollisionEnterEmitSignal2D m_attachCollider;
    public GameObject m_clawTutorialPosition;
    public GameObject m_attachColliderTutorialPosition;
    public InactiveSignaler m_inactivitySignaler;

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
        // The first MoveRect in the chain uses a duration of 0, so the hand jumps to this point
        // before Show fades it in.
        var toLocation = SpaceTransform.WorldToViewportCoord (m_clawTutorialPosition);

        // Kept off so an inactivity hint cannot fire over this one; both endings set it back to
        // true.
        m_inactivitySignaler.Running = false;

        _disposer.add (_chain.run (
            new Sequence(
	            new Parallel (
		            new PlaySound (m_soundFx.GetClip (TAP_DRAG), 1f, false),
		            new Sequence (
			            new MoveRect(m_tutorialHand.gameObject, toLocation.x, toLocation.y, 0f),
			            new CallFunction(() => m_tutorialHand.Show(false)),
			            new Delay(m_tutorialHand.fadeDuration + 0.1f),
			            new CallFunction (m_tutorialHand.MouseDown),
			            new Delay (m_tutorialHand.clickDuration + 0.25f),
			            new CallFunction (SecondMouseMove)
		            )
		        )
            )
        ));
    }

    /// <summary>
    /// Runs as the last step of Play's chain, so it starts only after the press, and the drag
    /// target is read at that moment. After this point the timing is a 0.7 s move, a 0.4 s pause,
    /// clickDuration and fadeDuration, followed by the signaler reset and Complete.
    /// </summary>
    protected void SecondMouseMove ()
    {
        var toLocation = SpaceTransform.WorldToViewportCoord (m_attachColliderTutorialPosition);

        _disposer.add (
            _chain.run (
                new Sequence (
                    new MoveRect (m_tutorialHand.gameObject, toLocation.x, toLocation.y, .7f), 
                    new Delay (.4f), 
                    new CallFunction (m_tutorialHand.MouseUp),
                    new Delay (m_tutorialHand.clickDuration),
                    new CallFunction (m_tutorialHand.Hide),
                    new Delay (m_tutorialHand.fadeDuration),
                    new CallFunction (() => m_inactivitySignaler.Running = true),
                    new CallFunction (Complete)
                )
            )
        );
    }

    void CompleteEarly(Collision2D collision)
    {
        m_inactivitySignaler.Running = true;
        _chain.stopAll();
        m_tutorialHand.Hide(false);

        Complete();
    }
}
