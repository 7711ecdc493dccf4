/*
 * Runs a draw-a-line puzzle that shoots a rope to a buoy and then floats the pup and anchor
 * upward. Play shows the line-draw setup and connects its success, failure and inactivity signals.
 * A successful line runs ShootBuoy, then RopeAttached when the rope tween ends, then MoveObjectsUp
 * after two voice lines and a paddling tween, and finally Complete four seconds later. A failed
 * line plays one of the OUTSIDE_THE_LINES clips, unless the inactivity hint is playing. One
 * ActionChain runs every timed sequence, and the Disposer collects the signal connections and the
 * values returned by ActionChain.run.
 */
using System;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;

/// <summary>
/// CAPN DAM - Launching Pear Buoy
/// </summary>
[Serializable]
public class UnsinkTheCapnGame2 : PlayAndComplete
{
    public StretchBetweenTransforms m_rope;
    public Transform m_ropeTargetPoint;
    public RaycastLineDraw m_lineDrawSetup;
    public ForceMove m_pupForceMove;
    public ForceMove m_anchorForceMove;
    public GameObject m_buoy;
    public Animator m_pupAnimator;
    public SoundFXPlayer m_soundFx;
    public AudioClip m_buoyLaunchSFX;
    public AudioClip m_attachedSFX;
    public AudioClip m_swimUpSFX;
    public Animator m_fishAnimator;
    public TutorialHand m_tutorialHand;
    public GameObject m_tutorialArrow;
    public GameObject m_anchor;
    public ParticleSystem m_successParticles;
    public ParticleSystem m_shootPuff;
    public ParticleSystem m_shootBubbles;

    private const string BUOY_ATTACHED = "Zuma/zuma_16_5";
    private const string OUTRO = "Zuma/zuma_16_6";
    private const string INACTIVITY = "Ryder/ryder_15_5";

    private static string[] OUTSIDE_THE_LINES = { "Zuma/zuma_16_3", "Zuma/zuma_16_4" };

    public Signal EndTutorialSignal
    {
        get { return _endTutorialSignal; }
    }

    private Disposer _disposer;
    private ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;
    protected SignalConnection _inactivitySignal;
    protected bool _inactivityRunning;
    protected Signal _endTutorialSignal = new Signal();

    #region monobehaviour functions

    void Awake()
    {
        // Each voice clip is loaded under the same string that later goes to GetClip or
        // PlayRandomFX.
        for (int i = 0; i < OUTSIDE_THE_LINES.Length; i++)
        {
            m_soundFx.LoadAudioClipLocalizable(OUTSIDE_THE_LINES[i], OUTSIDE_THE_LINES[i]);
        }

        m_soundFx.LoadAudioClipLocalizable(BUOY_ATTACHED, BUOY_ATTACHED);
        m_soundFx.LoadAudioClipLocalizable(OUTRO, OUTRO);
        m_soundFx.LoadAudioClipLocalizable(INACTIVITY, INACTIVITY);
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();

        // Reuses a Disposer or ActionChain already on this GameObject and adds one only when none
        // exists.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer) _disposer = gameObject.AddComponent<Disposer>();

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain) _chain = gameObject.AddComponent<ActionChain>();
    }

    #endregion

    #region Play and Complete methods

    public override void Play()
    {
        m_lineDrawSetup.gameObject.SetActive(true);
        _disposer.connect(m_lineDrawSetup.lineDrawSuccessSignal, ShootBuoy);
        _disposer.connect(m_lineDrawSetup.lineDrawFailureSignal, OutsideTheLines);
        // The inactivity connection is kept in a field so ShootBuoy can dispose it once the puzzle
        // is solved.
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
        _inactiveSignaler.Running = true;
    }

    #endregion

    #region link events

    protected void ShootBuoy()
    {
        _endTutorialSignal.emit();
        // Stopping the signaler, dropping its connection and stopping the chain together end any
        // hint in progress. Because stopAll also cancels that hint's last step, the signaler is
        // not switched back on afterwards.
        _inactiveSignaler.Running = false;
        _inactivitySignal.dispose();
        _chain.stopAll();

        m_tutorialHand.gameObject.SetActive(false);
        // The hand is hidden at once, while the tutorial arrow fades to zero alpha over 0.25 s
        // after a 0.5 s delay.
        _disposer.add(_chain.run(new Sequence(new Delay(0.5f),
                                              new CanvasGroupAlphaTo(m_tutorialArrow, 0f, 0.25f))));

        m_soundFx.PlaySoundFXOneShot(m_buoyLaunchSFX);
        m_pupAnimator.SetBool("Shoot", true);
        m_shootPuff.Play();
        m_shootBubbles.Play();

        // The rope tween and the buoy scale tween both take 0.5 s, so RopeAttached fires as the
        // buoy reaches scale 1.5.
        LeanTween.move(m_rope.m_end.gameObject, m_ropeTargetPoint.position, 0.5f).setOnComplete(RopeAttached);
        LeanTween.scale(m_buoy, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
    }

    protected void RopeAttached()
    {
        m_successParticles.Play();
        m_soundFx.PlaySoundFXOneShot(m_attachedSFX);

        // The object that was the rope end is reparented under the target point, and the target
        // point becomes the new rope end. From then on, both the rope and that object follow
        // m_ropeTargetPoint.
        GameObject ropelessBuoy = m_rope.m_end.gameObject;
        m_rope.m_end = m_ropeTargetPoint;
        ropelessBuoy.transform.SetParent(m_ropeTargetPoint);

        m_fishAnimator.SetBool("scatter", true);

        // The two voice lines play one after the other before paddling starts. The pup's local x
        // is then tweened to 0.25 less than the anchor's world x over one second, and when that
        // tween ends it hands off to MoveObjectsUp.
        _disposer.add(_chain.run(new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(BUOY_ATTACHED)),
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(OUTRO)),
                // Start the paddling.
                new CallFunction(() =>
                {
                    m_pupAnimator.SetBool("Paddling_Down", true);
                    LeanTween.moveLocalX(m_pupForceMove.gameObject, m_anchorForceMove.gameObject.transform.position.x - 0.25f, 1.0f).setOnComplete(MoveObjectsUp);
                }))));
    }

    protected void MoveObjectsUp()
    {
        // Both ForceMove components are enabled together so the pup and anchor rise at once. The
        // pup's direction points up with a maximum velocity of 2, and the chain calls Complete
        // four seconds later.
        m_pupForceMove.m_direction.y = 1.0f;
        m_pupForceMove.m_maximumVelocity = 2.0f;
        m_pupForceMove.enabled = true;
        m_anchorForceMove.enabled = true;
        m_pupAnimator.SetBool("Paddling_Up", true);
        m_soundFx.PlaySoundFXOneShot(m_swimUpSFX);

        _disposer.add(_chain.run(new Sequence(new Delay(4),
                                              new CallFunction(Complete))));
    }

    protected void OutsideTheLines()
    {
        _endTutorialSignal.emit();
        // The tutorial-ended signal is still emitted, but no failure line starts while the hint's
        // voice line is playing.
        if (!_inactivityRunning)
        {
            m_soundFx.PlayRandomFX(OUTSIDE_THE_LINES, true, 1, true);
        }
    }

    protected void HandleInactivity(bool firstTime)
    {
        _inactivityRunning = true;
        // The hand is placed at the buoy's viewport position and then moved to the anchor's
        // viewport coordinate, which is what buoyPos holds.
        RectTransform rect = m_tutorialHand.gameObject.GetComponent<RectTransform>();
        SpaceTransform.WorldToViewport(rect, m_buoy);
        Vector2 buoyPos = SpaceTransform.WorldToViewportCoord(m_anchor);

        // The voice line and the hand's show, move and hide steps run in parallel. Only after both
        // finish does the last step clear _inactivityRunning and set the signaler running again.
        _disposer.add(_chain.run(new Sequence(new Parallel(
            new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVITY)),
            new Sequence(
                new CallFunction(() => m_tutorialHand.Show()),
                new Delay(m_tutorialHand.fadeDuration),
                new MoveRect(m_tutorialHand.gameObject, buoyPos.x, buoyPos.y, 1),
                new Parallel(
                   new CallFunction(m_tutorialHand.Hide),
                   new Delay(m_tutorialHand.fadeDuration)))),
            new CallFunction(() =>
               {
                   _inactivityRunning = false;
                   _inactiveSignaler.Running = true;
               }))));
    }

    #endregion
}
