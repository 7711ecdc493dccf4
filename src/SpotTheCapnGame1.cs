/*
 * Runs a spotting round. The player drags goggles that track the pointer while the camera follows.
 * When a bat or the captain enters the obstacle trigger, the camera and goggles zoom in on it.
 * After a bat, the view zooms back out after a pause and following resumes. The captain ends the
 * round with closing voice lines, a switch from the game-1 container to the game-2 container, and
 * Complete. Releasing a drag later shows eye markers for bats outside the goggles, and starting a
 * drag hides them. Play connects the inactivity prompt that EndGame disconnects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class SpotTheCapnGame1 : PlayAndComplete
{
    protected const string INACTIVE = "Ryder/ryder_97_10_alt";
    protected const string SEE_BAT = "Chase/chase_97_11";
    protected const string END1 = "Chase/chase_97_12";
    protected const string END2 = "Chase/chase_97_13";

    protected static readonly string[] TOUCH_VO = { "Chase/chase_97_1",
                                          "Chase/chase_97_8",
                                          "Chase/chase_97_9" };

    /// <summary>
    /// These offsets are added to the hit object's position to get the zoom target. Bats use a
    /// small lift, and the captain uses a raised point that is also shifted back in z.
    /// </summary>
    protected static readonly Vector3 BAT_OFFSET = new Vector3(0, 0.1f, 0);
    protected static readonly Vector3 CAPN_OFFSET = new Vector3(0, 1.0f, -5.0f);

    public SoundFXPlayer m_soundFx;
    public OnTriggerEnterEmitSignal m_obstacleTrigger;
    public GameObject m_theCapn;
    public GameObject m_batContainer;
    public MoveToGameObject m_cameraZoomer;
    public PaddedSmoothFollower m_cameraFollower;
    public RectTransform m_goggleContainerTrans;
    public RectTransform m_goggleTrans;
    public RectTransform m_goggleCanvas;
    public Transform m_cameraTargetTrans;
    public MoveWithDrag m_moveWithDrag;
    public GameObject m_game1Container;
    public GameObject m_game2Container;
    public GameObject m_capnPositionContainer;

    public Transform m_batEyeContainer;
    public Transform m_batEyePrefab;

    /// <summary>
    /// This is the number of qualifying drag starts between touch voice lines. HandleDragStart
    /// counts it down and restores it from _touchBeforeVOLineOrig.
    /// </summary>
    public int m_touchBeforeVOLine;

    public AudioClip m_batClip;
    public AudioClip m_zoomInClip;
    public AudioClip m_zoomOutClip;
    public AudioClip m_gogglesPressClip;
    public AudioClip m_foundCapnClip;

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;
    protected SignalConnection _inactivitySignal;

    protected bool _active;

    protected int _numBatsFound;
    protected bool _bFoundCaptain;
    protected CanvasMouseFollower m_goggleMouseFollower;
    /// <summary>
    /// This is the goggle anchor's offset from the screen centre, captured when a zoom starts. It
    /// lets the goggles be tweened to the centre and later back to the same spot.
    /// </summary>
    protected Vector2 m_goggleCenterOffset;

    protected List<Transform> _batEyeList;
    protected ActionChain _batEyeChain;
    /// <summary>
    /// This is half the goggle size as a fraction of the canvas size, computed in Start.
    /// ShowBatEyes uses it to build the goggle rectangle.
    /// </summary>
    protected Vector2 _goggleHalfDim;
    /// <summary>
    /// Starting at -1 means the first random pick can never count as a repeat.
    /// </summary>
    protected int _lastTouchVoIdx = -1;

    protected Animator _turbotAnimator;
    protected string _waveTrigger;

    protected int _touchBeforeVOLineOrig;

    /// <summary>
    /// ShowBatEyes sets this flag, and the next Update consumes it.
    /// </summary>
    protected bool _updateBatEyeOffsets;

    protected Signal _endTutorialSignal = new Signal();
    public Signal EndTutorialSignal { get { return _endTutorialSignal; } }

    void Awake()
    {
        _batEyeList = new List<Transform>();

        Transform cur;
        // One hidden eye marker is created per child of the bat container. ShowBatEyes reuses this
        // list by index, so it holds exactly as many markers as there were bats at Awake.
        foreach (Transform bat in m_batContainer.transform)
        {
            cur = (Transform)Instantiate(m_batEyePrefab, Vector2.zero, Quaternion.identity);
            cur.parent = m_batEyeContainer;
            cur.gameObject.SetActive(false);
            _batEyeList.Add(cur);
        }

        foreach (string vo in TOUCH_VO)
        {
            // Each voice clip is registered with its path as its key, which lets GetClip and
            // PlaySoundFX look it up by the same constant.
            m_soundFx.LoadAudioClipLocalizable(vo, vo, 1.0f);
        }

        m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(SEE_BAT, SEE_BAT, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(END1, END1, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(END2, END2, 1.0f);

        // An existing Disposer or ActionChain on the object is reused, and one is added only when
        // missing.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer)
            _disposer = gameObject.AddComponent<Disposer>();

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
            _chain = gameObject.AddComponent<ActionChain>();

        _disposer.connect<Collider>(m_obstacleTrigger.OnTriggerSignal, HandleObstacleEnter);
        m_goggleMouseFollower = m_goggleContainerTrans.GetComponent<CanvasMouseFollower>();

        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();

        // randomly set a position for the captain from possible ones in this game level
        var capPosList = new List<Transform>();
        // Only active children count as candidate positions. Random.Range with ints excludes the
        // maximum, so any index from 0 to Count-1 can be chosen, and at least one active child is
        // required.
        foreach (Transform capPos in m_capnPositionContainer.transform)
        {
            if (capPos.gameObject.activeSelf)
            {
                capPosList.Add(capPos);
            }
        }
        var capPosition = capPosList[UnityEngine.Random.Range(0, capPosList.Count)];
        m_theCapn.transform.position = capPosition.position;

        // set the wave for the captain
        _waveTrigger = capPosition.GetComponent<WaveSide>().m_waveDirection == WaveDirectionEnum.Left ? "waveLeft" : "waveRight";

        // The eye-marker timers run on their own chain. This lets HideAllEyes cancel them with
        // stopAll without stopping voice sequences on _chain.
        _batEyeChain = gameObject.AddComponent<ActionChain>();

        _turbotAnimator = m_theCapn.GetComponentInChildren<Animator>();

        _touchBeforeVOLineOrig = m_touchBeforeVOLine;
    }

    void Start()
    {
        _disposer.connect(m_cameraZoomer.ZoomInCompleteSignal, HandleZoomInComplete);
        _disposer.connect(m_cameraZoomer.ZoomOutCompleteSignal, HandleZoomOutComplete);

        _disposer.connect(m_moveWithDrag.dragStart, HandleDragStart);
        _disposer.connect(m_moveWithDrag.dragEnd, HandleDragEnd);

        _goggleHalfDim = Vector2.zero;
        // For example, a goggle 400 wide on a 1600-wide canvas gives 0.25 of the width, so the
        // half-width is 0.125.
        _goggleHalfDim.x = (m_goggleTrans.rect.width / m_goggleCanvas.rect.width) / 2;
        _goggleHalfDim.y = (m_goggleTrans.rect.height / m_goggleCanvas.rect.height) / 2;
    }

    void Update()
    {
        // Each eye's clip is restarted at a random point so the markers do not animate in step.
        // Eyes that report no current clip are skipped.
        if (_updateBatEyeOffsets)
        {
            for (var i = 0; i < _batEyeList.Count; i++)
            {
                var anim = _batEyeList[i].GetComponent<Animator>();
                var stInfo = anim.GetCurrentAnimatorClipInfo(0);
                AnimationClip cur = null;
                if (stInfo.Length > 0)
                {
                    cur = stInfo[0].clip;
                    anim.CrossFade("Bat_Eyes0", 0, 0, cur.length * UnityEngine.Random.value);
                }
            }

            _updateBatEyeOffsets = false;
        }
    }

    public override void Play()
    {
        // Inactivity prompts are only connected once the round is played.
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity, false);
        _active = true;
    }

    protected void EndGame()
    {
        // The order is: stop the inactivity timer, drop its connection, then cancel any running
        // sequence on _chain before queueing the ending.
        _inactiveSignaler.Running = false;
        _inactivitySignal.dispose();
        _chain.stopAll();

        HideAllEyes();

        // Finding two or more bats before the captain earns the extra reward.
        if (_numBatsFound > 1)
        {
            GlobalSettings.rewardEarnedState[RescueRewards.HideAndSeekChamp] = true;
        }

        _turbotAnimator.SetTrigger(_waveTrigger);

        // The ending plays END1, then END2, waits one second, swaps the game containers and
        // completes. The run is added to the disposer.
        _disposer.add(_chain.run(
            new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END1), 1.0f, false),
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END2), 1.0f, false),
                new Delay(1.0f),
                new CallFunction(() =>
                    {
                        m_game1Container.SetActive(false);
                        m_game2Container.SetActive(true);
                        Complete();
                    })
             )));
    }

    protected void HandleInactivity(bool firstTime)
    {
        // After the prompt finishes, the signaler is restarted so the prompt can fire again on
        // further inactivity.
        _disposer.add(_chain.run(
            new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVE), 1.0f, false),
                new CallFunction(() => { _inactiveSignaler.Running = true; })
             )));
    }

    protected void HandleObstacleEnter(Collider collider)
    {
        Vector3 offsetVec;

        // The captain is recognised by object identity, and anything else entering the trigger is
        // treated as a bat.
        if (collider.gameObject == m_theCapn)
        {
            _bFoundCaptain = true;
            offsetVec = CAPN_OFFSET;
        }
        else
        {
            _numBatsFound += 1;
            m_soundFx.PlaySoundFXOneShot(m_batClip, 0.2f);
            var anim = collider.GetComponent<Animator>();
            if (anim)
            {
                var state = string.Empty;
                // Three roughly equal bands pick the reaction: above 0.666 is wave, above 0.333 is
                // dance, and otherwise flap.
                var rand = UnityEngine.Random.value;
                if (rand > 0.666f)
                {
                    state = "wave";
                }
                else if (rand > 0.333f)
                {
                    state = "dance";
                }
                else
                {
                    state = "flap";
                }

                anim.SetTrigger(state);
            }

            offsetVec = BAT_OFFSET;

            m_soundFx.PlaySoundFX(SEE_BAT, true, 1.0f, true);
        }
            
        // Disabling the collider stops the same object triggering again, so each bat is counted at
        // most once.
        collider.enabled = false;

        // Following stops for the zoom, and HandleZoomOutComplete turns both followers back on.
        m_cameraFollower.enabled = false;
        m_goggleMouseFollower.enabled = false;

        m_soundFx.PlaySoundFXOneShot(m_zoomInClip, 0.2f);
        m_cameraZoomer.MoveToPoint(collider.transform.position + offsetVec);

        var vecMid = new Vector2(0.5f, 0.5f);
        m_goggleCenterOffset = m_goggleContainerTrans.anchorMin - vecMid;
        // The tween runs val from 1 to 0, moving the goggle anchors from where they were to the
        // centre. For example, an offset of (0.2, -0.1) at val 0.5 puts the anchors at (0.6,
        // 0.45). The scale doubles over the same movement time.
        LeanTween.value(m_goggleContainerTrans.gameObject, 1.0f, 0.0f, m_cameraZoomer.m_movementTime).setOnUpdate(
            (float val) =>
            {
                m_goggleContainerTrans.anchorMax = m_goggleContainerTrans.anchorMin = vecMid + (m_goggleCenterOffset * val);
            });
        LeanTween.scale(m_goggleContainerTrans, new Vector3(2f, 2f, 1), m_cameraZoomer.m_movementTime);
    }

    protected void HandleDragStart()
    {
        // Only while the voice source is idle does a drag start count toward a voice line and play
        // the press click.
        if(m_soundFx.m_audioSource.isPlaying == false)
        {
            if((--m_touchBeforeVOLine) <= 0)
            {
                var nextIdx = UnityEngine.Random.Range(0, TOUCH_VO.Length);
                // A repeat pick steps to the next index and wraps around. For example, with 3
                // lines, a repeat of 2 becomes (2+1) % 3 = 0.
                if(nextIdx == _lastTouchVoIdx)
                {
                    nextIdx = ++nextIdx % TOUCH_VO.Length;
                }
                _lastTouchVoIdx = nextIdx;
                m_soundFx.PlaySoundFX(TOUCH_VO[nextIdx], true, 1.0f, false);
                m_touchBeforeVOLine = _touchBeforeVOLineOrig;
            }

            m_soundFx.PlaySoundFXOneShot(m_gogglesPressClip, 0.2f);
        }

        // Eye markers are hidden on every drag start, even when the voice source is busy.
        HideAllEyes();
    }

    protected void HandleDragEnd()
    {
        // Eyes appear five smooth-times after release. A new drag start cancels this through
        // HideAllEyes.
        _batEyeChain.run(
            new Sequence(
                new Delay(m_cameraFollower.m_smoothTime * 5),
                new CallFunction(ShowBatEyes)
                ));
    }

    protected void ShowBatEyes()
    {
        // While zoomed in, the camera follower is disabled, so no markers are shown.
        if (!m_cameraFollower.enabled)
        {
            return;
        }

        // The rectangle is centred on the goggle anchor in the same 0-to-1 space as viewport
        // coordinates.
        var goggleRect = new Rect(m_goggleContainerTrans.anchorMin.x - _goggleHalfDim.x,
                                  m_goggleContainerTrans.anchorMin.y - _goggleHalfDim.y,
                                  _goggleHalfDim.x * 2,
                                  _goggleHalfDim.y * 2);
        Vector3 vec;
        var j = 0;
        foreach (Transform bat in m_batContainer.transform)
        {
            // Rect.Contains uses only x and y, so bats already visible inside the goggles get no
            // marker.
            vec = Camera.main.WorldToViewportPoint(bat.position);

            //  check if bat is inside goggles
            if (goggleRect.Contains(vec) == true)
            {
                continue;
            }

            // Each marker is placed on the bat's screen position at a depth of 0.5 from the
            // camera.
            vec.z = 0.5f;
            vec = Camera.main.ViewportToWorldPoint(vec);
            // j counts only shown markers, so they fill from index 0. Because there is one marker
            // per bat, j stays within the list.
            _batEyeList[j].position = vec;
            _batEyeList[j].gameObject.SetActive(true);
            _updateBatEyeOffsets = true;
            j += 1;
        }
    }

    protected void HideAllEyes()
    {
        // Stopping the eye chain cancels any pending delayed ShowBatEyes before the markers are
        // hidden.
        _batEyeChain.stopAll();
        foreach (Transform eyes in _batEyeList)
        {
            eyes.gameObject.SetActive(false);
        }
    }

    protected void HandleZoomInComplete()
    {
        if (_bFoundCaptain)
        {
            // For the captain, dragging, following and zooming are all switched off and the camera
            // target is destroyed before the ending runs.
            m_cameraZoomer.enabled = false;
            m_moveWithDrag.enabled = false;
            m_cameraFollower.enabled = false;
            Destroy(m_cameraTargetTrans.gameObject);
            m_soundFx.PlaySoundFXOneShot(m_foundCapnClip, 0.25f);
            EndGame();
        }
        else
        {
            // For a bat, the view holds for 1.5 seconds, then the zoom resets and the goggles
            // tween from the centre back to the saved offset at scale 1. HandleZoomOutComplete
            // then resumes following.
            _disposer.add(_chain.run(
                new Sequence(
                    new Delay(1.5f),
                    new CallFunction(() =>
                        {
                            m_cameraZoomer.ResetPosition();
                            m_soundFx.PlaySoundFXOneShot(m_zoomOutClip, 0.2f);

                            var vecMid = new Vector2(0.5f, 0.5f);
                            LeanTween.value(m_goggleContainerTrans.gameObject, 0.0f, 1.0f, m_cameraZoomer.m_movementTime).setOnUpdate(
                                (float val) =>
                                {
                                    m_goggleContainerTrans.anchorMax = m_goggleContainerTrans.anchorMin = vecMid + m_goggleCenterOffset * val;
                                });
                            LeanTween.scale(m_goggleContainerTrans, new Vector3(1f, 1f, 1), m_cameraZoomer.m_movementTime);
                        })
                    )));
        }
    }

    protected void HandleZoomOutComplete()
    {
        // The follower is reset before it is re-enabled, and the goggles track the pointer again.
        m_cameraFollower.Reset();
        m_cameraFollower.enabled = true;
        m_goggleMouseFollower.enabled = true;
    }
}
