/*
 * Runs a flight minigame in which Skye moves between a bottom and a top height to dodge obstacles.
 * Awake loads voice clips and connects the end-level trigger, the obstacle triggers under
 * m_obstacleContainer and the encourage triggers. Play starts listening for inactivity and shows
 * the click surface. HandleScreenClick sets a flag that FixedUpdate reads to pick a direction from
 * where the click falls relative to Skye on screen, and then moves her rigidbody toward a lane
 * limit. HitCloud clears the reward and plays a costume gag on the first hit and voice lines after
 * that. EndGame moves Skye and the camera to their end markers, plays the camera transition and
 * then, through TransitionComplete, calls Complete.
 */
using System;
using com.bravavel;
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Sky Noir
/// </summary>
[Serializable]
public class WaterKittyGame1 : PlayAndComplete
{
    #region tunable parameters

    public SoundFXPlayer m_soundFx;
    public GameObject m_game1Container;
    public GameObject m_skye;
    /// <summary>
    /// This is a dead zone in screen pixels: a click whose vertical offset from Skye is within plus
    /// or minus this value is ignored.
    /// </summary>
    public int m_buffer;
    /// <summary>
    /// These are the lane limits in world y. FixedUpdate clamps Skye's target y to this range and
    /// stops moving when she reaches either end.
    /// </summary>
    public float m_topLaneY;
    public float m_botLaneY;
    public float m_laneChangeSpeed;
    public OnTriggerEnterEmitSignal m_endLevel;
    public Transform m_pupEndPos;
    public Transform m_cameraEndPos;
    public GameObject m_obstacleContainer;
    public GameObject m_skyeMask;
    public GameObject m_skyeMustache;

    //Animation and sound
    public Animator m_skyeAnimator;
    public Animator m_backpackAnimator;
    public TutorialHand m_tutorialHand;

    public CameraTransitionIn m_cameraTransition;
    public ForceMove m_skyeForceMove;
    public OnTriggerEnterEmitSignal[] m_encourageEmitters;

    public AudioClip m_laneChangeClip;
    public ParticleSystem m_skyeCloudParticles;
    public ParticleSystem m_skyePoofParticles;
    public float m_poofDelay;
    public GameObject[] m_skyeSmokeTrails;

    public GameObject m_screenClickObj;

    private const string FUNNY = "Skye/skye_47_9";
    private const string END = "Skye/skye_47_10";
    private const string INACTIVITY = "Ryder/ryder_47_11";

    private static string[] HIT_OBSTACLE = { "Skye/skye_47_5", "Skye/skye_47_6", "Skye/skye_47_7" };
    private static string[] ENCOURAGE = { "Skye/skye_47_1", "Skye/skye_47_2", "Skye/skye_47_3", "Skye/skye_47_4" };

    /// <summary>
    /// When true, the first cloud hit shows the mask gag; when false, it shows the mustache gag.
    /// Awake sets it at random with even odds.
    /// </summary>
    protected bool _selection = true;

    public Signal EndTutorialSignal
    {
        get { return _endTutorialSignal; }
    }

    #endregion

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected Transform _transform;
    protected Rigidbody _rigidBody;
    /// <summary>
    /// Holds -1 while moving down, 1 while moving up and 0 at rest.
    /// </summary>
    protected int _moveDirection;
    protected InactiveSignaler _inactiveSignaler;
    protected SignalConnection _inactivitySignal;
    protected bool _inactivityRunning;
    /// <summary>
    /// Set by Play. Until then, HitCloud plays no voice lines, and hits after the first schedule no
    /// particle stop.
    /// </summary>
    protected bool _active;
    protected int m_numDodged = 0;
    protected bool _firstCloudHit = true;
    protected bool _canMove = true;
    /// <summary>
    /// Starts true and is cleared by any cloud hit. EndGame grants the SilverLining reward only if
    /// it is still true.
    /// </summary>
    protected bool _rewardEarned = true;
    /// <summary>
    /// Cleared by the next FixedUpdate that runs while movement is allowed, so several clicks
    /// between physics steps count as one.
    /// </summary>
    protected bool _handleClick = false;
    protected Signal _endTutorialSignal = new Signal();


    #region monobehaviour functions

    void Awake()
    {
        _selection = Random.value < 0.5f;

        for (int i = 0; i < HIT_OBSTACLE.Length; i++)
        {
            m_soundFx.LoadAudioClipLocalizable(HIT_OBSTACLE[i], HIT_OBSTACLE[i]);
        }
        for (int i = 0; i < ENCOURAGE.Length; i++)
        {
            m_soundFx.LoadAudioClipLocalizable(ENCOURAGE[i], ENCOURAGE[i]);
        }
        m_soundFx.LoadAudioClipLocalizable(FUNNY, FUNNY);
        m_soundFx.LoadAudioClipLocalizable(END, END);
        m_soundFx.LoadAudioClipLocalizable(INACTIVITY, INACTIVITY);


        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer) _disposer = gameObject.AddComponent<Disposer>();

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain) _chain = gameObject.AddComponent<ActionChain>();

        // once() limits EndGame to the first trigger on the end-level collider.
        m_endLevel.OnTriggerSignal.connect(EndGame).once();
        // Only the OnTriggerEnterEmitSignal components found under m_obstacleContainer when Awake
        // runs are routed to HitCloud.
        OnTriggerEnterEmitSignal[] hitters = m_obstacleContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>();
        for (int i = 0; i < hitters.Length; i++)
        {
            _disposer.connect(hitters[i].OnTriggerSignal, HitCloud);
        }

        _transform = m_skye.transform;
        _rigidBody = m_skye.GetComponent<Rigidbody>();

        for (int i = 0; i < m_encourageEmitters.Length; i++)
        {
            _disposer.connect(m_encourageEmitters[i].OnTriggerSignal, SuccessfulDodge);
        }
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
        m_skyeCloudParticles.Stop();
    }

    #endregion

    #region Play and Complete methods

    public override void Play()
    {
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
        _active = true;
        m_screenClickObj.SetActive(true);
    }

    #endregion

    void FixedUpdate()
    {
        // Once EndGame clears _canMove, input and lane movement stop entirely, and any pending
        // click stays unhandled.
        if (!_canMove) return;

        if (_handleClick)
        {
            _handleClick = false;
            // Example: with m_buffer at 40, a click 25 pixels above Skye is ignored. A click 60
            // pixels below her sets the direction to -1, but only if she is still above
            // m_botLaneY.
            Vector3 skyeScreenPos = Camera.main.WorldToScreenPoint(_transform.position);

            Vector3 diff = Input.mousePosition - skyeScreenPos;
            if (diff.y < m_buffer && diff.y > -m_buffer)
                return;

            if (diff.y < 0)
            {
                if (m_skye.transform.position.y > m_botLaneY)
                {
                    _moveDirection = -1;

                    // While Fly_Through_Cloud is playing, the direction still changes, but the
                    // cross-fades and the lane-change sound are skipped, so that state is not
                    // cross-faded away.
                    if (!m_skyeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fly_Through_Cloud"))
                    {
                        m_skyeAnimator.CrossFade("Flying_Downwards", 0.1f);
                        m_backpackAnimator.CrossFade("Flying_Downwards", 0.1f);
                        m_soundFx.PlaySoundFXOneShot(m_laneChangeClip, 0.4f);
                    }
                }
            }
            else
            {
                if (m_skye.transform.position.y < m_topLaneY)
                {
                    _moveDirection = 1;

                    if (!m_skyeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fly_Through_Cloud"))
                    {
                        m_skyeAnimator.CrossFade("Flying_Upwards", 0.1f);
                        m_backpackAnimator.CrossFade("Flying_Upwards", 0.1f);
                        m_soundFx.PlaySoundFXOneShot(m_laneChangeClip, 0.4f);
                    }
                }
            }
        }

        if (_moveDirection != 0)
        {
            // Each step moves by direction × deltaTime × m_laneChangeSpeed, and inside FixedUpdate
            // deltaTime is the fixed timestep. For example, a speed of 5 with a 0.02 step moves
            // 0.1 per step. If the move overshoots a lane limit, y is set to that limit and the
            // movement stops.
            Vector3 pos = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z);
            pos.y += _moveDirection * Time.deltaTime * m_laneChangeSpeed;
            if (pos.y < m_botLaneY)
            {
                pos.y = m_botLaneY;
                _moveDirection = 0;
            }
            else if (pos.y > m_topLaneY)
            {
                pos.y = m_topLaneY;
                _moveDirection = 0;
            }
            _rigidBody.MovePosition(pos);
        }
    }

    #region link events

    /// <summary>
    /// Handle when SkyeTron hits an obstacle.
    /// </summary>
    /// <param name="collider"></param>
    protected void HitCloud(Collider collider)
    {
        // Every hit forfeits the reward, ends the tutorial and calls StopBody on Skye's ForceMove.
        _rewardEarned = false;
        _endTutorialSignal.emit();
        m_skyeAnimator.SetTrigger("CloudHit");
        m_skyeCloudParticles.Play();
        m_skyePoofParticles.Play();

        m_skyeForceMove.StopBody();

        if (_firstCloudHit)
        {
            if (_active && !_inactivityRunning)
            {
                m_soundFx.PlaySoundFX(FUNNY, true, 1.0f, true);
            }

            if (_selection)
            {
                // The gag timeline lasts five seconds. The mask appears after m_poofDelay and
                // stays for 5 − 2 × m_poofDelay; then the poof plays, and m_poofDelay later the
                // mask hides and the cloud particles stop. With m_poofDelay at 0.5, the mask shows
                // at 0.5 s, poofs at 4.5 s and hides at 5 s.
                _disposer.add(_chain.run(new Sequence(new Delay(m_poofDelay),
                        new CallFunction(() =>
                        {
                            m_skyeMask.SetActive(true);
                        }),
                    new Delay(5f - 2f * m_poofDelay),
                    new CallFunction(() =>
                    {
                        m_skyePoofParticles.Play();
                    }),
                    new Delay(m_poofDelay),
                     new CallFunction(() =>
                     {
                         m_skyeMask.SetActive(false);
                         m_skyeCloudParticles.Stop();
                     }))));
            }
            else
            {
                // Same five-second timeline, using the mustache instead of the mask.
                _disposer.add(_chain.run(new Sequence(new Delay(m_poofDelay),
                        new CallFunction(() =>
                        {
                            m_skyeMustache.SetActive(true);
                        }),
                        new Delay(5f - 2f * m_poofDelay),
                        new CallFunction(() =>
                        {
                            m_skyePoofParticles.Play();
                        }),
                        new Delay(m_poofDelay),
                         new CallFunction(() =>
                         {
                             m_skyeMustache.SetActive(false);
                             m_skyeCloudParticles.Stop();
                         }))));
            }



            _selection = !_selection;
            // After the first hit, every later hit takes the branch below.
            _firstCloudHit = false;
        }
        else
        {
            if (_active)
            {
                if (!_inactivityRunning)
                {
                    m_soundFx.PlayRandomFX(HIT_OBSTACLE, true, 1, true);
                }
                // The cloud particles started above are stopped five seconds later, but only while
                // _active.
                _disposer.add(_chain.run(new Sequence(new Delay(5f),
                        new CallFunction(() =>
                        {
                            m_skyeCloudParticles.Stop();
                        }))));
            }
        }
    }

    /// <summary>
    /// End the 1st game, start the 2nd game
    /// </summary>
    /// <param name="collider"></param>
    public void EndGame(Collider collider)
    {
        // _inactivitySignal is set in Play, so Play must have run before the end trigger fires.
        _inactiveSignaler.Running = false;
        _inactivitySignal.dispose();
        m_screenClickObj.SetActive(false);
        if (m_skyeCloudParticles.isPlaying)
            m_skyeCloudParticles.Stop();

        // stopAll cancels any running gag, hit or hint sequence before the ending sequence starts,
        // and a cancelled hint never sets the signaler running again.
        _chain.stopAll();

        m_cameraTransition.CompletedSignal.connect(TransitionComplete).once();
        _canMove = false;
        m_skyeForceMove.enabled = false;
        // With ForceMove off and drag at 0.8, Skye slows while the END line plays; StopBody then
        // halts her before the tweens start.
        m_skyeForceMove.GetComponent<Rigidbody>().drag = 0.8f;

        // The sequence plays the END voice line, then disables the camera's SimpleFollower and
        // tweens Skye and the camera to their end markers over 0.5 s. It plays the camera
        // transition 2.5 s later.
        _disposer.add(_chain.run(new Sequence(new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END)),
                                              new CallFunction(() =>
                                              {
                                                  m_skyeForceMove.StopBody();
                                                  Camera.main.GetComponent<SimpleFollower>().enabled = false;
                                                  LeanTween.move(m_skye, m_pupEndPos.transform.position, 0.5f).setEase(LeanTweenType.easeOutSine);
                                                  // When the camera tween ends, both animators get the
                                                  // EndLevel trigger and every smoke trail is hidden.
                                                  LeanTween.move(Camera.main.gameObject, m_cameraEndPos.transform.position, 0.5f).setOnComplete(() =>
                                                  {
                                                      m_skyeAnimator.SetTrigger("EndLevel");
                                                      m_backpackAnimator.SetTrigger("EndLevel");

                                                      for (int i = 0; i < m_skyeSmokeTrails.Length; i++)
                                                      {
                                                          m_skyeSmokeTrails[i].SetActive(false);
                                                      }
                                                  }).setEase(LeanTweenType.easeOutSine);


                                              }),
                                              new Delay(2.5f),
                                              new CallFunction(m_cameraTransition.Play))));

        // The reward flag is written only when no hit occurred; a run with a hit leaves any
        // earlier value untouched.
        if (_rewardEarned)
        {
            GlobalSettings.rewardEarnedState[RescueRewards.SilverLining] = true;
        }
    }

    protected void TransitionComplete()
    {
        // Runs when the camera transition signals completion. Disabling this component also stops
        // FixedUpdate.
        Complete();
        m_game1Container.SetActive(false);
        enabled = false;
    }

    protected void HandleInactivity(bool firstTime)
    {
        _inactivityRunning = true;
        RectTransform rect = m_tutorialHand.gameObject.GetComponent<RectTransform>();

        // The hand starts at Skye's x at the top-lane height. Before the second click it moves to
        // the bottom lane, and the lambda reads Skye's position again at that point, assigning the
        // captured tutHandPos.
        Vector3 tutHandPos = m_skye.transform.position;
        tutHandPos.y = m_topLaneY;
        SpaceTransform.WorldToViewport(rect, tutHandPos);


        // The voice line and the hand demo run in parallel. The demo shows the hand, clicks at the
        // top lane, waits clickDuration + 0.5 s, moves to the bottom lane, clicks again and hides.
        // After both finish, the flag clears and the signaler resumes.
        _disposer.add(_chain.run(new Sequence(new Parallel(
            new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVITY)),
            new Sequence(
                new CallFunction(() => m_tutorialHand.Show()),
                new Delay(m_tutorialHand.fadeDuration),
                new CallFunction(m_tutorialHand.MouseDown),
                new Delay(m_tutorialHand.clickDuration),
                new CallFunction(m_tutorialHand.MouseUp),
                new Delay(m_tutorialHand.clickDuration + 0.5f),
                new CallFunction(() =>
                    {
                        tutHandPos = m_skye.transform.position;
                    tutHandPos.y = m_botLaneY;
                    SpaceTransform.WorldToViewport(rect, tutHandPos);}),
                new CallFunction(m_tutorialHand.MouseDown),
                new Delay(m_tutorialHand.clickDuration),
                new CallFunction(m_tutorialHand.MouseUp),
                new Delay(m_tutorialHand.clickDuration),
                new CallFunction(() => m_tutorialHand.Hide()),
                new Delay(m_tutorialHand.fadeDuration))),
            new CallFunction(() =>
                {
                    _inactivityRunning = false;
                    _inactiveSignaler.Running = true;
                }))));
    }

    protected void SuccessfulDodge(Collider collider)
    {
        // Every second dodge trigger asks for an encouragement line: dodges 1 and 2 play one on
        // the 2nd and reset the count, and dodges 3 and 4 play one on the 4th. A pair completed
        // during a hint still resets the count but plays nothing.
        m_numDodged++;
        if (m_numDodged == 2)
        {
            m_numDodged = 0;

            if (!_inactivityRunning)
            {
                m_soundFx.PlayRandomFX(ENCOURAGE, true, 1, true);
            }
        }
    }

    public void HandleScreenClick()
    {
        // Only records the click; FixedUpdate reads the flag, so the lane change happens in the
        // physics step.
        _handleClick = true;
    }

    #endregion
}
