/*
 * Demonstrates dragging the hook onto the iceberg while a voice clip plays: the hand starts at the
 * hook's viewport position, presses, moves to the iceberg's viewport position, releases and fades
 * out. Any selection on m_selectAndDrag calls CompleteEarly, which stops the chain, hides the hand
 * and completes.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class LostPenguinsGameInactiveTutorial1 : PlayAndComplete
{
    const string TAP_DRAG = "Everest/everest_28_5";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public SelectAndDrag m_selectAndDrag;
    public GameObject m_hook;
    public GameObject m_iceberg;
    protected Disposer _disposer;
    protected ActionChain _chain;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1.0f);

        _disposer.connect(m_selectAndDrag.SelectedSignal, CompleteEarly);
    }

    public override void Play()
    {
        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();
        SpaceTransform.WorldToViewport(rt, m_hook);
        // The drag target is taken from the iceberg's position at the moment Play runs; the hand
        // does not follow the iceberg if it moves later.
        Vector2 vpEnd = SpaceTransform.WorldToViewportCoord(m_iceberg);

        _disposer.add(
            _chain.run(
                new Parallel(
                    new PlaySound(m_soundFx.GetClip(TAP_DRAG), 1f),
                    new Sequence(
                        new CallFunction(() => {
                        m_tutorialHand.Show(false);
                    }),
                        new Delay(m_tutorialHand.fadeDuration),
                        new CallFunction(m_tutorialHand.MouseDown),
                        new Delay(m_tutorialHand.clickDuration),
                        new MoveRect(m_tutorialHand.gameObject, vpEnd.x, vpEnd.y, 0.75f),
                        new Delay(0.5f),
                        new CallFunction(m_tutorialHand.MouseUp),
                        new Delay(m_tutorialHand.clickDuration),
                        new CallFunction(m_tutorialHand.Hide),
                        new Delay(m_tutorialHand.fadeDuration),
                        new CallFunction(() => Complete())
                    )
                )
            )
        );

    }

    /// <summary>
    /// There is no playing check here, so every selection signal stops the chain and calls
    /// Complete, whether or not a demo is running.
    /// </summary>
    void CompleteEarly()
    {
        _chain.stopAll();
        m_tutorialHand.Hide (false);
        Complete();
    }


}
