/*
 * Flick tutorial that runs at most once per instance and pauses an inactivity signaler while it
 * plays. An intro clip plays first. A second clip then plays alongside the hand, which appears at
 * the flick start, presses, releases, slides right and fades. A flick on m_flickable triggers
 * CompleteEarly, which re-enables the signaler, stops the chain and completes. The natural finish
 * does the same from inside the sequence.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class LostPenguinsGameTutorial2 : PlayAndComplete
{
    const string INTRO2 = "Ryder/ryder_29_2";
    const string FLING = "Chase/chase_29_3";

	Vector2 _startPosition;

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public Flickable m_flickable;
    public GameObject m_flickStart;
    public InactiveSignaler m_inactivitySignaler;
    protected Disposer _disposer;
    protected ActionChain _chain;
    protected bool _bAlreadyPlayed = false;
    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(FLING, FLING, 1.0f);

        _disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
    }

    public override void Play()
    {
        // Once set, the flag is never cleared, so every later Play returns at once without
        // touching the signaler or calling Complete.
        if (_bAlreadyPlayed)
            return;
        _bAlreadyPlayed = true;
        m_inactivitySignaler.Running = false;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();
        SpaceTransform.WorldToViewport(rt, m_flickStart);

        _disposer.add(
            _chain.run(
                new Sequence(
                new PlaySound(m_soundFx.GetClip(INTRO2), 1f),
                new Parallel(
                    new PlaySound(m_soundFx.GetClip(FLING), 0.75f),
                    new Sequence(
                        new CallFunction(() => {
                            m_tutorialHand.Show(false);
                        }),
                        new Delay(m_tutorialHand.fadeDuration),
                        new CallFunction(m_tutorialHand.MouseDown),
                        new Delay(m_tutorialHand.clickDuration),
                        new CallFunction(m_tutorialHand.MouseUp),
                        new MoveRect(m_tutorialHand.gameObject, rt.anchorMin.x + 0.5f, rt.anchorMin.y, 0.35f),
                        new Delay(m_tutorialHand.clickDuration),
                        new CallFunction(m_tutorialHand.Hide),
                        new Delay(m_tutorialHand.fadeDuration),
                        new CallFunction(() => {
                            m_inactivitySignaler.Running = true;}),
                        new CallFunction(() => Complete())
                        )
                    )
                )
                )
            );
    }

    void CompleteEarly()
    {
        m_inactivitySignaler.Running = true;
        _chain.stopAll();
        m_tutorialHand.Hide(false);
        Complete();
    }

}
