/*
 * Hook-to-iceberg drag demonstration that pauses an inactivity signaler while it runs. Play
 * disables the signaler, places the hand at the hook, and reads the iceberg's viewport position as
 * the drag target. It then runs the press, drag, release and fade alongside a voice clip. The
 * signaler is re-enabled either by the last steps of the sequence or by CompleteEarly, when the
 * player selects the drag object.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class LostPenguinsGameTutorial1 : PlayAndComplete
{
    const string TAP_DRAG = "Ryder/ryder_27_2";

    public SoundFXPlayer m_soundFx;

    public TutorialHand m_tutorialHand;
    public SelectAndDrag m_selectAndDrag;
    public GameObject m_hook;
    public GameObject m_iceberg;
    public InactiveSignaler m_inactivitySignaler;
    protected Disposer _disposer;
    protected ActionChain _chain;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        m_soundFx.LoadAudioClipLocalizable(TAP_DRAG, TAP_DRAG, 1.0f);

        _disposer.connect(m_selectAndDrag.SelectedSignal, CompleteEarly);
    }

    public override void Play() {
        m_inactivitySignaler.Running = false;

        RectTransform rt = m_tutorialHand.GetComponent<RectTransform>();
        SpaceTransform.WorldToViewport(rt, m_hook);
        // Captured once here, so the hand moves to where the iceberg was when Play ran.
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
                        new CallFunction(() => {
                            // Placed before Complete so the signaler is running again by the time
                            // completion is reported.
                            m_inactivitySignaler.Running = true;
                        }),
                        new CallFunction(() => Complete())
                    )
                )
            )
        );

    }

    void CompleteEarly()
    {
        m_inactivitySignaler.Running = true;
        _chain.stopAll();
        m_tutorialHand.Hide (false);
        // Releases everything registered with the disposer, including the selection connection
        // made in Awake and the running chain's handle, before completing.
        _disposer.dispose ();
        Complete();
    }


}
