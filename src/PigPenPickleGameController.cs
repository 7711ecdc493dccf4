/*
 * Runs a two-part fence-repair minigame and then loads the results scene. In part one, three fence
 * pieces are dragged. On release, drop-zone colliders switch on for 0.1 s. A collision with the
 * matching piece swaps in its finished version, and anything unplaced snaps back; repeated
 * snap-backs cost the FixerPup reward. Once all three pieces are placed, a scripted transition
 * leads into part two, where circular drags reported by DragDistPercentage turn three screws in
 * turn, and each completion rebinds the drag-complete handler to the next stage. All timed
 * sequences run through one ActionChain tracked by one Disposer, and two InactiveSignaler
 * components, the first for part one and the second for part two, trigger idle prompts.
 */
using UnityEngine;
using System;
using System.Collections;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PigPenPickleGameController : MonoBehaviour
{
	// Sounds
	private const string FIX_ENCOURAGE_1 = "Rocky/rocky_62_1";
	private const string FIX_ENCOURAGE_2 = "Rocky/rocky_62_2";
	private const string FIX_ENCOURAGE_3 = "Rocky/rocky_62_3";
	private const string INACTIVITY_1 = "Rocky/rocky_62_4";
    private const string INACTIVITY_2 = "Rocky/rocky_64_3";
	private const string FIX_COMPLETE = "Rocky/rocky_62_5";
	
	private const string SCREW_ENCOURAGE_1 = "Rocky/rocky_64_1";
	private const string SCREW_ENCOURAGE_2 = "Rocky/rocky_64_2";
	private const string SCREW_COMPLETE = "Rocky/rocky_64_4";
	private const string SCREW_SPECIAL = "Rocky/rocky_64_5";
	
	// Rocky!!!!
    public GameObject m_rocky;
    public GameObject m_rockyNeckBone;
	
	// Utils
	public SoundFXPlayer m_soundFx;
	/// <summary>
	/// Collects every chain run and signal connection this controller starts, through its add and
	/// connect calls.
	/// </summary>
	private Disposer _disposer;
	/// <summary>
	/// The single ActionChain that runs all timed sequences; each run's result is handed to
	/// _disposer.
	/// </summary>
	private ActionChain _chain;
	
	// Game1
	public PigPenPickleGameTutorial1 m_tutorial1;
	public PigPenPickleGameTutorial2 m_tutorial2;
    /// <summary>
    /// The four part-one arrays are used slot by slot: index i of fence pieces, drag layers,
    /// finished pieces and outlines all belong to the same fence slot, so their orders must match.
    /// </summary>
    public GameObject[] m_game1FencePieces = new GameObject[3];
	public GameObject[] m_game1DragLayers = new GameObject[3];
	public GameObject[] m_game1CompletePieces = new GameObject[3];
    public GameObject[] m_game1Outlines = new GameObject[3];
    
    // Game2
    public DragDistPercentage m_dragDistPerc;
    public GameObject m_game2ArrowCircular;
    public GameObject m_game2ScrewDriver;
    public GameObject[] m_game2Screws = new GameObject[3];
    public GameObject[] m_game2RockyPoseScrewDriver = new GameObject[3];
    
    /// <summary>
    /// Set on the first successful fit so tutorial 1 is cut short only once.
    /// </summary>
    private bool _tutComplete = false;
    
    // FX
    public GameObject m_mainCanvas; 
    public GameObject m_mudSplatContainer;
    public GameObject m_particlesPig;
    public GameObject m_splashingPig;
    
    // Possible Reward State
    private SignalConnection _dragCompleteSignal;
    /// <summary>
    /// Becomes true once more than three snap-backs have been counted; CheckWinCondition then
    /// withholds the reward.
    /// </summary>
    private bool _failedRewardState;
    private int _numDragAttempts;
    /// <summary>
    /// Guards PlayHumorousMoment so the mud-splash scene plays on the first fitted piece only.
    /// </summary>
    private bool _firstCompleted;
    
    // Screw Game
    private int _curScrew;
    
	/// <summary>
	/// Preloads every voice clip under a key equal to its path, then puts the scene in its idle
	/// state: dragging off, finished fence pieces, screwdriver poses, screws and the screwdriver
	/// mesh hidden. The whistle's inspector pitch is saved so each path end can restore it.
	/// </summary>
	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(FIX_ENCOURAGE_1, FIX_ENCOURAGE_1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(FIX_ENCOURAGE_2, FIX_ENCOURAGE_2, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(FIX_ENCOURAGE_3, FIX_ENCOURAGE_3, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(FIX_COMPLETE, FIX_COMPLETE, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable(SCREW_ENCOURAGE_1, SCREW_ENCOURAGE_1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(SCREW_ENCOURAGE_2, SCREW_ENCOURAGE_2, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(SCREW_COMPLETE, SCREW_COMPLETE, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(SCREW_SPECIAL, SCREW_SPECIAL, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable(INACTIVITY_1, INACTIVITY_1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable(INACTIVITY_2, INACTIVITY_2, 1.0f);
        
        // Setup disposer and actionchain
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
		
		// Deactivate selection
		for(int i = 0; i < m_game1FencePieces.Length; ++i)
		{
			m_game1FencePieces[i].GetComponent<SelectAndDrag>().enabled = false;
		}
		for(int i = 0; i < m_game1FencePieces.Length; ++i)
		{
			m_game1CompletePieces[i].SetActive(false);
		}
        for(int i = 0; i < m_game2RockyPoseScrewDriver.Length; ++i)
        {
            m_game2RockyPoseScrewDriver[i].SetActive(false);
        }
		for(int i = 0; i < m_game2Screws.Length; ++i)
		{
			m_game2Screws[i].SetActive(false);
		}
		m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(false);
		
		_initWhistlePitch = m_whistleSource.pitch;
	}

    /// <summary>
    /// Waiting one frame lets every other object's Start finish before the tutorial begins and
    /// before the signals on the fence pieces and drag layers are connected.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;

        // Start tutorial 1
        PlayTutorial1();
        
        // Connect all drag releases
        for(int i = 0; i < m_game1FencePieces.Length; ++i)
        {
            // Releasing any fence piece starts the drop check, and every finished snap-back counts
            // as a failed attempt.
            m_game1FencePieces[i].GetComponent<SelectAndDrag>().DeselectedSignal.connect(DragReleaseListener);
            m_game1FencePieces[i].GetComponent<SnapBackToStart>().snapBackCompleteSignal.connect(FailedConnect);
        }
		m_game1DragLayers[0].GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal.connect(DragLayer1Collided);
		m_game1DragLayers[1].GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal.connect(DragLayer2Collided);
		m_game1DragLayers[2].GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal.connect(DragLayer3Collided);
		// Drop-zone colliders stay off until a release, so a piece merely dragged across a zone is
		// not counted as placed.
		for(int i = 0; i < m_game1DragLayers.Length; ++i)
		{
			m_game1DragLayers[i].GetComponent<Collider>().enabled = false;
		}
        
        // Set default reward state to false; CheckWinCondition earns it when no fit failed
        if(GlobalSettings.rewardEarnedState[RescueRewards.FixerPup] != true)
        {
            GlobalSettings.rewardEarnedState[RescueRewards.FixerPup] = false;
            Debug.Log("Reward : " + GlobalSettings.rewardEarnedState[RescueRewards.FixerPup]);
        }
    }
    
	/// <summary>
	/// Turns the drop-zone colliders on for 0.1 s so a collision with the released piece can fire,
	/// then turns them off and snaps back every piece whose finished version is still inactive.
	/// Placed pieces are destroyed in their collision handler, and testing the finished piece
	/// instead of the fence piece keeps SnapBack away from those destroyed objects.
	/// </summary>
	private void DragReleaseListener()
	{
		_disposer.add(_chain.run(
			new Sequence(
				new CallFunction(() => 
				{
					for(int i = 0; i < m_game1DragLayers.Length; ++i)
					{
						m_game1DragLayers[i].GetComponent<Collider>().enabled = true;
					}
				}),
				new Delay(0.1f),
				new CallFunction(() => 
				{
					for(int i = 0; i < m_game1DragLayers.Length; ++i)
					{
						m_game1DragLayers[i].GetComponent<Collider>().enabled = false;
					}
					for(int i = 0; i < m_game1FencePieces.Length; ++i)
					{
						if(!m_game1CompletePieces[i].activeInHierarchy)
						{
							m_game1FencePieces[i].GetComponent<SnapBackToStart>().SnapBack();
						}
					}
				})
			)
		));
	}
	
	/// <summary>
	/// Counts snap-backs. With the counter starting at 0, the fourth snap-back makes it 4, which is
	/// above 3, and sets the failed state.
	/// </summary>
	public void FailedConnect()
	{
		_numDragAttempts++;
		if(_numDragAttempts > 3)
		{
			_failedRewardState = true;
			Debug.Log("Failed reward state");
		}
	}
	
	/// <summary>
	/// Dragging is enabled while tutorial 1 plays; part one's inactivity prompts start only after
	/// the tutorial signals completion.
	/// </summary>
	private void PlayTutorial1()
	{
		m_dragDistPerc.enabled = false;
		_disposer.connect(m_tutorial1.CompletedSignal, BeginGame1);
		m_tutorial1.Play();
        for(int i = 0; i < m_game1FencePieces.Length; ++i)
        {
            m_game1FencePieces[i].GetComponent<SelectAndDrag>().enabled = true;
        }
	}
	
	/// <summary>
	/// Arms the first InactiveSignaler on this object; component order on the GameObject decides
	/// which signaler belongs to part one.
	/// </summary>
	private void BeginGame1()
	{
		GetComponents<InactiveSignaler>()[0].Running = true;
		GetComponents<InactiveSignaler>()[0].InactiveSignal.connect(PlayInactivity1);
	}
	
	/// <summary>
	/// Sets Running again after each prompt; only CheckWinCondition turns the first signaler off.
	/// </summary>
	private void PlayInactivity1(bool firstTime)
	{
		Debug.Log("Inactive 1 : " + firstTime);
		GetComponents<InactiveSignaler>()[0].Running = true;
        m_soundFx.PlaySoundFX(INACTIVITY_1, false, 1.0f, true);
        m_tutorial1.PlayInactive();
	}
	
	/// <summary>
	/// Part two's counterpart using the second signaler, which each path end switches off during
	/// its cutscene and back on when the next drag opens.
	/// </summary>
	private void PlayInactivity2(bool firstTime)
	{
        Debug.Log("Inactive 2 : " + firstTime);
		GetComponents<InactiveSignaler>()[1].Running = true;
        m_soundFx.PlaySoundFX(INACTIVITY_2, false, 1.0f, true);
        m_tutorial2.PlayInactive();
	}
    
    /// <summary>
    /// Plays the splash gag as two parallel tracks. One cross-fades the pig's animator into InAir
    /// at the start and again 1.5 s later. The other plays the pig's splash sound, bursts every
    /// particle system under m_particlesPig at 0.7 s, spawns mud splats on the canvas after another
    /// 0.5 s, and ends with Rocky's sound.
    /// </summary>
    private void PlayHumorousMoment()
    {
        // Captured by the splat lambda and shared across all of its repeats.
        int splatIndex = 0;
        _disposer.add(_chain.run(
            new Parallel(
                new Sequence(
                    new CallFunction(() => 
                    {
                        m_splashingPig.GetComponent<Animator>().CrossFade("InAir", 0.1f);
                    }),
                    new Delay(1.5f),
                    new CallFunction(() => 
                    {
                        m_splashingPig.GetComponent<Animator>().CrossFade("InAir", 0.1f);
                    })
                ),
                new Sequence(
                    new CallFunction(() => 
                    {
                        m_splashingPig.GetComponent<AudioSource>().Play();
                    }),
                    new Delay(0.7f),
                    new CallFunction(() => 
                    {
                        ParticleSystem[] particleItems = m_particlesPig.transform.GetComponentsInChildren<ParticleSystem>();
                        for(int i = 0; i < particleItems.Length; ++i)
                        {
                            particleItems[i].Play();
                        }
                    }),
                    new Delay(0.5f),
                    new Repeat(
                        new Sequence(
                            new Delay(0.0125f),
                            new CallFunction(() => 
                            {
                                // Each pass spawns one splat at the canvas position and parents it
                                // under the splat container. With the count of 10 giving passes 0
                                // to 9, the splat sound plays on passes 0 and 5, with pitch
                                // between 0.6 and 0.8 and volume between 0.2 and 0.7.
                                GameObject m = Instantiate(Resources.Load<GameObject>("MudSplatPrefab"), new Vector3(m_mainCanvas.transform.position.x, m_mainCanvas.transform.position.y, m_mainCanvas.transform.position.z), Quaternion.identity) as GameObject;
								if(splatIndex % 5 == 0)
								{
									m_particlesPig.GetComponent<AudioSource>().pitch = UnityEngine.Random.value * 0.2f + 0.6f;
									m_particlesPig.GetComponent<AudioSource>().volume = UnityEngine.Random.value * 0.5f + 0.2f;
									m_particlesPig.GetComponent<AudioSource>().Play();
								}
                                m.transform.SetParent(m_mudSplatContainer.transform);
                                splatIndex++;
                            })
                        ),
                        10
                    ),
                    new Delay(0.3f),
                    new CallFunction(() => 
                    {
                        m_rocky.GetComponent<AudioSource>().Play();
                    })
                )
            )
        ));
    }
    
	
	/// <summary>
	/// Fires for anything that hits drop zone 1 while its collider is on, but only fence piece 0
	/// counts; any other object is ignored and left to snap back. A fit swaps in the finished
	/// piece, hides the outline and destroys the dragged piece.
	/// </summary>
	private void DragLayer1Collided(Collision collision)
	{
		if(collision.gameObject == m_game1FencePieces[0])
		{
            m_soundFx.PlaySoundFX(FIX_ENCOURAGE_1, false, 1.0f, true);
            m_game1CompletePieces[0].SetActive(true);
            m_game1CompletePieces[0].GetComponent<AudioSource>().Play();
            m_game1Outlines[0].SetActive(false);
            Destroy(m_game1FencePieces[0]);
            CheckWinCondition();
        }
	}
	
	/// <summary>
	/// Same as DragLayer1Collided for slot 1, with its own encouragement line.
	/// </summary>
	private void DragLayer2Collided(Collision collision)
	{
		if(collision.gameObject == m_game1FencePieces[1])
		{
            m_soundFx.PlaySoundFX(FIX_ENCOURAGE_2, false, 1.0f, true);
            m_game1CompletePieces[1].SetActive(true);
            m_game1CompletePieces[1].GetComponent<AudioSource>().Play();
            m_game1Outlines[1].SetActive(false);
            Destroy(m_game1FencePieces[1]);
            CheckWinCondition();
		}
	}
	
	/// <summary>
	/// Same as DragLayer1Collided for slot 2, with its own encouragement line.
	/// </summary>
	private void DragLayer3Collided(Collision collision)
	{
		if(collision.gameObject == m_game1FencePieces[2])
		{
            m_soundFx.PlaySoundFX(FIX_ENCOURAGE_3, false, 1.0f, true);
            m_game1CompletePieces[2].SetActive(true);
            m_game1CompletePieces[2].GetComponent<AudioSource>().Play();
            m_game1Outlines[2].SetActive(false);
            Destroy(m_game1FencePieces[2]);
            CheckWinCondition();
		}
	}

    /// <summary>
    /// Runs after every fit. The first fit starts the gag and ends tutorial 1 early; after that the
    /// method returns until all three finished pieces are active. On the third fit it plays the
    /// completion line, grants the reward only if it is still false and no failed state was
    /// reached, stops part one's idle prompts and starts the transition.
    /// </summary>
    private void CheckWinCondition()
    {
        if(!_firstCompleted)
        {
            _firstCompleted = true;
            PlayHumorousMoment();
        }
        if(!_tutComplete)
        {
            _tutComplete = true;
            m_tutorial1.CompleteEarly();
        }
        for(int i = 0; i < m_game1CompletePieces.Length; ++i)
        {
            if(!m_game1CompletePieces[i].activeInHierarchy)
            {
                return;
            }
        }
        m_soundFx.PlaySoundFX(FIX_COMPLETE, false, 1.0f, true);
        if(GlobalSettings.rewardEarnedState[RescueRewards.FixerPup] == false && !_failedRewardState)
        {
            GlobalSettings.rewardEarnedState[RescueRewards.FixerPup] = true;
        }
        GetComponents<InactiveSignaler>()[0].Running = false;
        TransitionToGame2();
    }
	
	/// <summary>
	/// Scripted hand-off: Rocky's SelectedPup pose and a 1.25 s pause, then a run animation with
	/// his neck turned to -90 while a 1.5 s eased tween moves him 1.2 along local x. The part-two
	/// camera animation, an idle cross-fade and a 1 s pause follow, then the first screw's entry
	/// animation and tutorial 2.
	/// </summary>
	private void TransitionToGame2()
	{
		Debug.Log("PigPenPickleGameController::TransitionGame2() ");
        _disposer.add(_chain.run(
			new Sequence(
				new CallFunction(() => 
				{ 
                    m_rocky.GetComponent<Animator>().CrossFade("SelectedPup", 0.05f);
				}),
				new Delay(1.25f),
				new Parallel(
					new CallFunction(() => 
					{
                        m_rockyNeckBone.GetComponent<LockTransformRotation>().SetRotation(new Vector3(0, -90.0f, 0));
						m_rocky.GetComponent<Animator>().CrossFade("Run", 0.25f);
					}),
					new PlayLTween
					(
						LeanTween.moveLocalX(m_rocky, m_rocky.transform.position.x + 1.2f, 1.5f).setEase(LeanTweenType.easeInOutQuad)
					)
				),
				new CallFunction(() => 
				{
					Camera.main.GetComponent<Animator>().CrossFade("PigPenPickleCameraTransitionToGame2", 0.1f);
				}),
				new CallFunction(() => 
				{
					m_rocky.GetComponent<Animator>().CrossFade("Idle", 0.5f);
				}),
				new Delay(1.0f),
				new CallFunction(() => 
                {
					m_game2Screws[0].SetActive(true);
                    m_game2Screws[0].GetComponent<Animator>().Play("PigPenPickleScrewTransitionIn");
                }),
				new CallFunction(PlayTutorial2)
			)
		));
	}
    
	
	// Game2 Implemention
	private void PlayTutorial2()
	{
		// Wires the drag handlers for the first screw: Changed drives the whistle and screw head,
		// and Complete goes to EndPath1Trigger, whose connection is kept so later stages can swap
		// it. The arrow then fades from alpha 0 to 1 over 1 s.
		_disposer.connect(m_tutorial2.CompletedSignal, BeginGame2);
		m_dragDistPerc.enabled = true;
        // The start angle is read from the screw's second child before any drag can turn it.
        _screwInitialAngle = m_game2Screws[_curScrew].transform.GetChild(1).transform.localEulerAngles.y;
        Debug.Log("connecting signal");
		_disposer.connect(m_dragDistPerc.Changed, ScribbleTrigger);
        _dragCompleteSignal = m_dragDistPerc.Complete.connect(EndPath1Trigger);
        _inputDownConnection = m_dragDistPerc.InputDown.connect(HandleInputDown);
        _inputUpConnection = m_dragDistPerc.InputUp.connect(HandleInputUp);
		m_tutorial2.Play();
		LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 0.0f, 1.0f, 1.0f);
	}
    
    
    /// <summary>
    /// Treats pcnt as a 0-to-1 drag fraction. Cancels a pending StopWhistle so the sound carries on
    /// during dragging, and raises the pitch linearly from the saved pitch toward 3: with a saved
    /// pitch of 1, pcnt 0.5 gives 2 and pcnt 1 gives 3.
    /// </summary>
    private void ScribbleTrigger(float pcnt)
    {
        StopCoroutine("StopWhistle");
        m_whistleSource.enabled = true;
        m_whistleSource.pitch = _initWhistlePitch + (3f - _initWhistlePitch) * pcnt;
        if(!m_whistleSource.isPlaying)
        {
            m_whistleSource.Play();
        }
        // The screw head, the screw's second child, makes one full turn over the drag: from a
        // start angle of 30, pcnt 0.25 sets y to 120 and pcnt 1 sets it to 390.
        Transform screwHead = m_game2Screws[_curScrew].transform.GetChild(1).transform;
        screwHead.localEulerAngles = new Vector3(screwHead.localEulerAngles.x, _screwInitialAngle + 360.0f * pcnt, screwHead.localEulerAngles.z);
        Debug.Log("Triggered");
    }
	
	/// <summary>
	/// Starts part two's idle prompts once tutorial 2 reports completion.
	/// </summary>
	private void BeginGame2()
	{
		GetComponents<InactiveSignaler>()[1].Running = true;
		GetComponents<InactiveSignaler>()[1].InactiveSignal.connect(PlayInactivity2);
	}
	
	/// <summary>
	/// Ends the drag for screw 0. It stops input and the whistle, advances _curScrew to 1 and
	/// stores that screw's head angle so the next drag starts from it, fades the arrow out, then
	/// plays the screwdriver cutscene. Control returns to the player only in the last step.
	/// </summary>
	private void EndPath1Trigger()
	{
        m_dragDistPerc.enabled = false;
        m_dragDistPerc.Reset();
        m_whistleSource.enabled = false;
        m_whistleSource.pitch = _initWhistlePitch;
        // Started by name so that ScribbleTrigger can cancel it with StopCoroutine if dragging
        // resumes within 0.1 s.
        StartCoroutine("StopWhistle");
        _curScrew++;
        _screwInitialAngle = m_game2Screws[_curScrew].transform.GetChild(1).transform.localEulerAngles.y;
        m_soundFx.PlaySoundFX(SCREW_ENCOURAGE_1, false, 1.0f, true);
		GetComponents<InactiveSignaler>()[1].Running = false;
        LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 1.0f, 0.0f, 0.5f);
		_disposer.add(_chain.run(
			        new Sequence(
                        new Delay(1.25f),
                        new CallFunction(() =>
                        {
                            // Puts the arrow at a fixed local height and shifts the tutorial hand
                            // before the next screw appears.
                            m_game2ArrowCircular.transform.localPosition = new Vector3(m_game2ArrowCircular.transform.localPosition.x, -(2.185f), m_game2ArrowCircular.transform.localPosition.z);
							m_tutorial2.AddHandOffset();
                        }),
                        new Delay(0.25f),
                        new CallFunction(() => 
                        {
                            // Swaps the standing Rocky for the first screwdriver pose, hides the
                            // screw's first child and shows the screwdriver mesh while the camera
                            // moves.
                            Camera.main.GetComponent<Animator>().CrossFade("PigPenPickleCameraTransitionToGame2_2", 0.1f);
                            m_game2Screws[0].transform.GetChild(0).gameObject.SetActive(false);
							m_rocky.SetActive(false);
                            m_game2RockyPoseScrewDriver[0].SetActive(true);
							m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(true);
                        }),
                        new Delay(1.0f),
                        new CallFunction(() => 
                        {
                            // The two screwdriver sounds start 0.75 s and 1 s after this step,
                            // alongside the screwdriver and screw animations.
                            m_game2ScrewDriver.GetComponents<AudioSource>()[0].PlayDelayed(0.75f);
                            m_game2ScrewDriver.GetComponents<AudioSource>()[1].PlayDelayed(1.0f);
                            m_game2ScrewDriver.GetComponent<Animator>().Play("RockyScrewDriverScrew");
                            m_game2Screws[0].GetComponent<Animator>().Play("PigPenPickleScrewComplete");
                        }),
                        new Delay(0.5f),
                        new CallFunction(() => 
                        {
                            m_game2Screws[1].gameObject.SetActive(true);
                            m_game2Screws[1].GetComponent<Animator>().Play("PigPenPickleScrewTransitionIn");
                        }),
                        new Delay(1.25f),
						new CallFunction(() => 
						{
                            LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 0.0f, 1.0f, 0.5f);
							m_game2RockyPoseScrewDriver[0].SetActive(false);
							m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(false);
							// Hides the pose and mesh again and puts the screwdriver at a fixed
							// local height for the next screw.
							m_game2ScrewDriver.transform.localPosition = new Vector3(m_game2ScrewDriver.transform.localPosition.x, 1.533f, m_game2ScrewDriver.transform.localPosition.z);
						}),
                        new Delay(1.0f),
                        new CallFunction(() => 
                        {
                            // Re-enables dragging and rebinds Complete from EndPath1Trigger to
                            // EndPath2Trigger; without the disconnect, finishing the next screw
                            // would run both handlers.
                            m_dragDistPerc.enabled = true;
                            m_whistleSource.enabled = true;
                            m_dragDistPerc.Complete.disconnect(_dragCompleteSignal);
                            _dragCompleteSignal = m_dragDistPerc.Complete.connect(EndPath2Trigger);
                            GetComponents<InactiveSignaler>()[1].Running = true;
                        })
                    )
                ));
	}
	
	/// <summary>
	/// Same flow as EndPath1Trigger for screw 1: advances _curScrew to 2, uses pose and screw index
	/// 1, brings in screw 2 and finally rebinds Complete to EndPath3Trigger.
	/// </summary>
	private void EndPath2Trigger()
	{
        m_dragDistPerc.enabled = false;
        m_dragDistPerc.Reset();
        m_whistleSource.enabled = false;
        m_whistleSource.pitch = _initWhistlePitch;
        StartCoroutine("StopWhistle");
        _curScrew++;
        _screwInitialAngle = m_game2Screws[_curScrew].transform.GetChild(1).transform.localEulerAngles.y;
		m_soundFx.PlaySoundFX(SCREW_ENCOURAGE_2, false, 1.0f, true);
		GetComponents<InactiveSignaler>()[1].Running = false;
        Debug.Log("SECOND SCREW COMPLETED");
		LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 1.0f, 0.0f, 0.5f);
		_disposer.add(_chain.run(
			        new Sequence(
                        new Delay(1.25f),
                        new CallFunction(() =>
                        {
							m_game2ArrowCircular.transform.localPosition = new Vector3(m_game2ArrowCircular.transform.localPosition.x, -(2.435f), m_game2ArrowCircular.transform.localPosition.z);
							m_tutorial2.AddHandOffset();
                        }),
                        new Delay(0.25f),
                        new CallFunction(() => 
                        {
							Camera.main.GetComponent<Animator>().CrossFade("PigPenPickleCameraTransitionToGame2_3", 0.1f);
							m_game2Screws[1].transform.GetChild(0).gameObject.SetActive(false);
                            m_rocky.SetActive(false);
                            m_game2RockyPoseScrewDriver[1].SetActive(true);
							m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(true);
                        }),
						new Delay(1.0f),
                        new CallFunction(() => 
                        {
                            m_game2ScrewDriver.GetComponents<AudioSource>()[0].PlayDelayed(0.75f);
                            m_game2ScrewDriver.GetComponents<AudioSource>()[1].PlayDelayed(1.0f);
                            m_game2ScrewDriver.GetComponent<Animator>().Play("RockyScrewDriverScrew");
                            m_game2Screws[1].GetComponent<Animator>().Play("PigPenPickleScrewComplete");
						
                        }),
                        new Delay(0.5f),
                        new CallFunction(() => 
                        {
                            m_game2Screws[2].gameObject.SetActive(true);
                            m_game2Screws[2].GetComponent<Animator>().Play("PigPenPickleScrewTransitionIn");
                        }),
                        new Delay(1.25f),
						new CallFunction(() => 
						{
                            LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 0.0f, 1.0f, 0.5f);
							m_game2RockyPoseScrewDriver[1].SetActive(false);
							m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(false);
							// Before the last screw the screwdriver gets a fixed local position
							// and rotation, not only a new height.
							m_game2ScrewDriver.transform.localPosition = new Vector3(-0.029f, 1.886f, -4.091f);
							m_game2ScrewDriver.transform.localEulerAngles = new Vector3(33.691f, -70.9f, -174.0f);
						}),
                        new Delay(1.0f),
                        new CallFunction(() => 
                        {
                            m_dragDistPerc.enabled = true;
                            m_whistleSource.enabled = true;
                            m_dragDistPerc.Complete.disconnect(_dragCompleteSignal);
                            _dragCompleteSignal = m_dragDistPerc.Complete.connect(EndPath3Trigger);
                            GetComponents<InactiveSignaler>()[1].Running = true;
                        })
                    )
                ));
	}
	
	/// <summary>
	/// Ends the last screw. With no next screw, _curScrew is not advanced, and the input and
	/// Complete connections are disposed instead of rebound. The closing sequence shows the third
	/// screwdriver pose and the finish camera, brings Rocky back after 3.5 s with his neck set to
	/// (-30, -90, 0), runs two 0.1 s tweens one after the other, then cross-fades to SelectedPup
	/// and calls GameCompleted.
	/// </summary>
	private void EndPath3Trigger()
	{
        m_dragDistPerc.enabled = false;
        m_whistleSource.enabled = false;
        m_whistleSource.pitch = _initWhistlePitch;
        StartCoroutine("StopWhistle");
        _inputDownConnection.dispose();
        _inputUpConnection.dispose();
        _dragCompleteSignal.dispose();
        m_soundFx.PlaySoundFX(SCREW_COMPLETE, false, 1.0f, true);
        GetComponents<InactiveSignaler>()[1].Running = false;
        Debug.Log("THIRD SCREW COMPLETED");
		LeanTween.value(m_game2ArrowCircular, SetArrowCircularAlpha, 1.0f, 0.0f, 0.5f);
		_disposer.add(_chain.run(
			        new Sequence(
                        new Delay(1.25f),
                        new CallFunction(() => 
                        {
                            m_game2RockyPoseScrewDriver[2].SetActive(true);
							m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(true);
                            
                            m_game2ScrewDriver.GetComponents<AudioSource>()[0].PlayDelayed(0.75f);
                            m_game2ScrewDriver.GetComponents<AudioSource>()[1].PlayDelayed(1.0f);
                            m_game2ScrewDriver.GetComponent<Animator>().Play("RockyScrewDriverScrew");
                            m_game2Screws[2].transform.GetChild(0).gameObject.SetActive(false);
                            m_game2Screws[2].GetComponent<Animator>().Play("PigPenPickleScrewComplete");
                            Camera.main.GetComponent<Animator>().CrossFade("PigPenPickleCameraTransitionFinish", 0.1f);
                        }),
                        new Delay(3.5f),
                        new CallFunction(() => 
                        {
                            m_rockyNeckBone.GetComponent<LockTransformRotation>().SetRotation(new Vector3(-30.0f, -90.0f, 0));
                            m_rocky.SetActive(true);
                            m_game2RockyPoseScrewDriver[2].SetActive(false);
                            m_game2ScrewDriver.transform.FindChild("ScrewdriverGeo").gameObject.SetActive(false);
                        }),
                        new PlayLTween
                        (
                            LeanTween.moveLocalX(m_rocky, m_rocky.transform.position.x - 0.6f, 0.1f).setEase(LeanTweenType.easeInOutQuad)
                        ),
                        new PlayLTween
                        (
                            LeanTween.rotateY(m_rocky, m_rocky.transform.rotation.y + 120.0f, 0.1f).setEase(LeanTweenType.easeInOutQuad)
                        ),
                        new Delay(1.0f),
                        new CallFunction(() => 
                        { 
                            m_rocky.GetComponent<Animator>().CrossFade("SelectedPup", 0.05f);
                        }),
                        new CallFunction(() => 
						{
							GameCompleted();
						})
                    )
                ));
	}
    
    /// <summary>
    /// Callback for LeanTween.value: keeps the arrow sprite white and sets only its alpha, so 0
    /// hides it and 1 shows it fully.
    /// </summary>
    private void SetArrowCircularAlpha(float val)
    {
        m_game2ArrowCircular.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, val);
    }
	
	/// <summary>
	/// Plays the special line as one chain step, then loads ResultsScene in the step after it.
	/// </summary>
	private void GameCompleted()
	{
		_disposer.add(_chain.run(
			new Sequence(
				new PlaySound(m_soundFx.GetClip(SCREW_SPECIAL), 1.0f, false),
				new CallFunction(() => 
				{
					LoadingScene.LoadScene("ResultsScene", false);
				})
			)
		));
	}
    
    // Circular Drag Sound FX
    public AudioSource m_whistleSource;
    /// <summary>
    /// Whistle pitch read in Awake and restored at each path end.
    /// </summary>
    protected float _initWhistlePitch;
    /// <summary>
    /// Kept so that EndPath3Trigger can dispose the input connections made in PlayTutorial2.
    /// </summary>
    protected SignalConnection _inputDownConnection;
    protected SignalConnection _inputUpConnection;
    /// <summary>
    /// Head angle of the current screw before its drag; ScribbleTrigger adds up to 360 degrees on
    /// top of it.
    /// </summary>
    protected float _screwInitialAngle;
    
    protected void HandleInputDown()
    {
    }

    /// <summary>
    /// Releasing input schedules StopWhistle, so the whistle stops 0.1 s later unless a Changed
    /// update cancels it first.
    /// </summary>
    protected void HandleInputUp()
    {
        StartCoroutine("StopWhistle");
    }

    protected IEnumerator StopWhistle()
    {
        // Wait a small delay and then stop
        yield return new WaitForSeconds(0.1f);
        m_whistleSource.Stop();
    }
}
