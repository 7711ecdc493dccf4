/*
 * Demonstrates a flick while a voice clip plays: the hand appears at the flick start, presses and
 * releases, then slides sideways and fades. Complete sits after the Parallel in the outer
 * Sequence, not inside the hand steps. A flick on m_flickable calls CompleteEarly, which stops the
 * chain, hides the hand and completes.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class LostPenguinsGameInactiveTutorial2 : PlayAndComplete
{
    const string FLICK = "Chase/chase_30_6";

	Vector2 _startPosition;

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public Flickable m_flickable;
    public GameObject m_flickStart;
    protected Disposer _disposer;
    protected ActionChain _chain;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(FLICK, FLICK, 1.0f);

        _disposer.connect(m_flickable.FlickedSignal, CompleteEarly);
    }

    public override void Play() {
        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();
        SpaceTransform.WorldToViewport(rt, m_flickStart);

        _disposer.add(
            _chain.run(
                new Sequence(
                new Parallel(
                    new PlaySound(m_soundFx.GetClip(FLICK), 1f),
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
                        new Delay(m_tutorialHand.fadeDuration)
                        )
                ),
                    new CallFunction(() => Complete())
                )
                )
            );
    }

    void CompleteEarly()
    {
        _chain.stopAll();
        m_tutorialHand.Hide(false);
        Complete();
    }

}
