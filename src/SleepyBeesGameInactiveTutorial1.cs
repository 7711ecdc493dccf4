/*
 * Shows an inactivity hint for guiding the smoke. The hand starts at the smoke and fades in, the
 * outline pulses, and the hand presses and drags through three targets in turn. It then releases,
 * fades out and calls Complete, all while a voice clip plays. Every collider in m_beeColliders is
 * wired to CompleteEarly, and the _playing flag limits that early end to the time the hint is
 * running.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SleepyBeesGameInactiveTutorial1 : PlayAndComplete
{
    private const string TAP_DRAG = "Rocky/rocky_23_4";
    public SoundFXPlayer m_soundFx;
    public TutorialHand m_tutorialHand;
    /// <summary>
    /// If this list is empty, nothing can end the hint early.
    /// </summary>
    public List<OnTriggerEnterEmitSignal> m_beeColliders;
    public GameObject m_smoke;
    public ImagePulse m_outline;
    public GameObject m_firstTutorialTarget;
    public GameObject m_secondTutorialTarget;
    public GameObject m_thirdTutorialTarget;

    protected Disposer _disposer;
    protected ActionChain _chain;

    /// <summary>
    /// Set by Play and cleared by either ending, so trigger events that arrive outside a running
    /// hint are ignored.
    /// </summary>
    private bool _playing;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1f);

        foreach (OnTriggerEnterEmitSignal beeCollider in m_beeColliders)
        {
            _disposer.connect<Collider>(beeCollider.OnTriggerSignal, CompleteEarly);
        }
    }

    public override void Play ()
    {
        _playing = true;

        SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_smoke);

        // All three targets are read once before the chain starts. The hand takes fadeDuration +
        // clickDuration, then 3 × (0.75 s move + 0.5 s pause) = 3.75 s of dragging, then
        // clickDuration and fadeDuration again.
        Vector2 firstLocation = SpaceTransform.WorldToViewportCoord(m_firstTutorialTarget);
        Vector2 secondLocation = SpaceTransform.WorldToViewportCoord(m_secondTutorialTarget);
        Vector2 thirdLocation = SpaceTransform.WorldToViewportCoord(m_thirdTutorialTarget);

        _disposer.add(_chain.run(
            new Parallel(
	            new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f, false), 
	            new Sequence(
		            new CallFunction(() => m_tutorialHand.Show(false)),
		            new Delay(m_tutorialHand.fadeDuration),
		            new CallFunction(m_outline.Pulse),
		            new CallFunction(m_tutorialHand.MouseDown),
		            new Delay(m_tutorialHand.clickDuration),
		            new MoveRect(m_tutorialHand.gameObject, firstLocation.x, firstLocation.y, .75f),
                    new Delay(.5f),
		            new MoveRect(m_tutorialHand.gameObject, secondLocation.x, secondLocation.y, .75f),
                    new Delay(.5f),
		            new MoveRect(m_tutorialHand.gameObject, thirdLocation.x, thirdLocation.y, .75f),
                    new Delay(.5f),
		            new CallFunction(m_tutorialHand.MouseUp),
		            new Delay(m_tutorialHand.clickDuration),
		            new CallFunction(m_tutorialHand.Hide),
		            new Delay (m_tutorialHand.fadeDuration),
                    new CallFunction(() => _playing = false),
		            new CallFunction(Complete)
	            )
            )
        ));
    }

    void CompleteEarly(Collider c)
    {
        if (_playing)
        {
            _playing = false;
            _chain.stopAll();
            m_tutorialHand.Hide(false);

            Complete();
        }
    }
}
