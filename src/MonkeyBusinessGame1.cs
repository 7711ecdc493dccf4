/*
 * Runs a two-lane runner minigame. HandleClick sets a flag that Update turns into a lane jump
 * toward the side of the screen that was clicked. Trigger signals wired in Awake drive the rest:
 * obstacle hits cost the reward and stun the pup, every second dodge may play encouragement, and
 * the end triggers stop input, force the right lane and run the outro into EndGame. Awake must run
 * before Play, which arms the inactivity prompt. _inactivityRunning and IsMainSoundPlaying keep
 * voice lines from overlapping.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;


public class MonkeyBusinessGame1 : PlayAndComplete
{
	////////////////////////////////////////////////////////////////
	// CONSTANTS
	////////////////////////////////////////////////////////////////

	private static string[] _encourageVO = new string[]{"Chase/chase_92_1", "Chase/chase_92_2"};
	private static string[] _obstacleHitVO = new string[]{"Chase/chase_92_4", "Chase/chase_92_5", "Chase/chase_92_6"};

	private const string _endLevelVO = "Chase/chase_92_8a";
	private const string _inactiveVO = "Chase/chase_92_7";




	////////////////////////////////////////////////////////////////
	// CACHE
	////////////////////////////////////////////////////////////////

	public GameObject m_pup;

	/// <summary>
	/// Half-width, in screen pixels, of a dead zone around the pup; clicks whose horizontal offset
	/// from the pup falls inside it are ignored.
	/// </summary>
	public int m_clickBuffer;
	public float m_leftLaneX;
	public float m_rightLaneX;

	public float m_rightLaneRotation = 90.0f, m_leftLaneRotation = 270.0f; 

	public Animator m_pupAnimator;
	public OnTriggerEnterEmitSignal m_endUserInputTrigger;
	public OnTriggerEnterEmitSignal m_forceRightLanePositionTrigger;
	public OnTriggerEnterEmitSignal m_finalAniTrigger;

	public SoundFXPlayer m_soundFx;

	public GameObject m_obstacleContainer;
	public GameObject m_encourageContainer;

	public TutorialHand m_tutorialHand;

	public AudioClip m_laneChangeSFX;
	public AudioSource m_walkingSFX;

	public GameObject m_clickButton;

	////////////////////////
	// SIGNALS
	////////////////////////
	
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal{get{return _endTutorialSignal;}}

	protected Transform _transform;
	protected Rigidbody _rigidBody;
	protected Disposer _disposer;
	protected ActionChain _chain;
	protected int m_numDodged;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _inactivityRunning;
	protected bool _airborne;
	/// <summary>
	/// Last lane direction chosen, -1 for left and 1 for right; it starts at -1, and
	/// ForceRightLanePosition reads it to decide whether a jump is still needed.
	/// </summary>
	protected int _moveDirection = -1;
	protected ForceMove _pupForceMove;
	/// <summary>
	/// Set when a grounded pup hits an obstacle, and stays set until EnableUserInput is called.
	/// </summary>
	protected bool _ignoreInput = false;
	protected bool _active = false;
	protected bool _handleClick;
	/// <summary>
	/// Cleared by any obstacle hit; EndGame grants the reward only while it is still true.
	/// </summary>
	protected bool _rewardEarned = true;



	private void Awake()
	{
		////////////////////////
		// Load clips
		////////////////////////

		m_soundFx.LoadAudioClipLocalizable(_endLevelVO, _endLevelVO);
		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO);

		for(int i = 0; i < _encourageVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_encourageVO[i], _encourageVO[i]);
		}

		for(int i = 0; i < _obstacleHitVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_obstacleHitVO[i], _obstacleHitVO[i]);
		}



		/////////////////////////
		// cache variables
		/////////////////////////
		_transform = m_pup.transform;
		_rigidBody = m_pup.GetComponent<Rigidbody>();


		/////////////////////////
		// set up disposer
		/////////////////////////
		_disposer = this.gameObject.GetComponent<Disposer>();
		
		if(!_disposer)
		{
			_disposer = this.gameObject.AddComponent<Disposer>();
		}

		_chain = this.gameObject.GetComponent<ActionChain>();

		if(!_chain)
		{
			_chain = this.gameObject.AddComponent<ActionChain>();
		}

		
		//=======================================
		// add listeners here
		//=======================================
		
		_disposer.add(m_endUserInputTrigger.OnTriggerSignal.connect(EndUserInput).once());
		_disposer.add(m_forceRightLanePositionTrigger.OnTriggerSignal.connect(ForceRightLanePosition).once());
		_disposer.add(m_finalAniTrigger.OnTriggerSignal.connect(PlayOutroAni).once());

		// Passing true includes inactive children, so obstacles that start disabled are wired too.
		OnTriggerEnterEmitSignal[] triggers = m_obstacleContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>(true);

		for(int i = 0; i < triggers.Length; i++)
		{
			_disposer.connect(triggers[i].OnTriggerExtraSignal, (HitObstacle));
		}

		triggers = m_encourageContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>(true);

		for(int i = 0; i < triggers.Length; i++)
		{
			_disposer.connect(triggers[i].OnTriggerSignal, SuccessfulDodge);
		}


		// Fetched, not added: an InactiveSignaler must already be on this object, because Play and
		// the handlers use it without a null check.
		_inactiveSignaler = this.gameObject.GetComponent<InactiveSignaler>();



		_pupForceMove = m_pup.GetComponent<ForceMove>();
	}//..	Awake	
	
	public override void Play()
	{
		// The connection is kept so that EndUserInput and EndGame can disconnect HandleInactivity.
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;

		m_walkingSFX.enabled = true;

		m_clickButton.SetActive(true);
	}//..	Play

	private void Update()
	{
		// Returning before the flag is cleared keeps a click made mid-jump or while stunned
		// pending, so it is handled on the first frame input is allowed again.
		if(_airborne || !_active || _ignoreInput) return;

		if(_handleClick)
		{
			_handleClick = false;

			Vector3 screenPosition1 = Camera.main.WorldToScreenPoint(_transform.position);
			// Horizontal offset of the mouse from the pup on screen. With the pup at x=400 and
			// m_clickBuffer 50, a click at x=430 (offset 30) is ignored and one at x=300 (offset
			// -100) jumps left.
			Vector3 screenPosition2 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z) - screenPosition1;
			
			if(screenPosition2.x < m_clickBuffer && screenPosition2.x > -m_clickBuffer)
				return;
			

			if(screenPosition2.x < 0.0f)
			{
				// No jump is made when the pup already sits exactly at the target lane's x.
				if(m_pup.transform.position.x != m_leftLaneX)
				{
					_moveDirection = -1;
					JumpLanes();
				}
			}
			else
			{
				if(m_pup.transform.position.x != m_rightLaneX)
				{
					_moveDirection = 1;
					JumpLanes();
				}
			}
		}
	}

	private void JumpLanes()
	{
		Debug.Log("MonkeyBusinessGame1::JumpLanes() ");

		_airborne = true;
		m_walkingSFX.enabled = false;
		m_soundFx.PlaySoundFXOneShot(m_laneChangeSFX, 1.0f);

		m_pupAnimator.SetTrigger("LaneChange");

		// Cancels every tween on the pup first, so a new jump replaces one in flight instead of
		// fighting it.
		LeanTween.cancel(m_pup);

		Vector3 eulers = _transform.eulerAngles;

		if(_moveDirection < 0)
		{
			// The move takes 0.5 s after a 0.05 s delay, and JumpLanesComplete then ends the
			// airborne state; the 0.3 s turn to face the lane starts at 0.1 s.
			LeanTween.moveLocalX(m_pup, m_leftLaneX, 0.5f).setEase(LeanTweenType.linear).setOnComplete(JumpLanesComplete).setDelay(0.05f);
			eulers.y = m_leftLaneRotation;
		}
		else
		{
			LeanTween.moveLocalX(m_pup,m_rightLaneX, 0.5f).setEase(LeanTweenType.linear).setOnComplete(JumpLanesComplete).setDelay(0.05f);
			eulers.y = m_rightLaneRotation;	
		}

		LeanTween.rotateLocal(m_pup, eulers, 0.3f).setDelay(0.1f);

	}//..	JumpLanes

	private void JumpLanesComplete()
	{
		_airborne = false;
		m_walkingSFX.enabled = true;
	}

	public float m_jumpTravelSpeed = 10.0f;

	protected void HitObstacle(Collider pupCollider, Collider obstacleCollider)
	{
		Debug.Log("Hit obsticle!!");

		_rewardEarned = false;

		_endTutorialSignal.emit();

		// The hit line plays only while the game is active, no inactivity prompt is running and no
		// main sound is playing, so voice lines do not overlap.
		if(_active && !_inactivityRunning && !m_soundFx.IsMainSoundPlaying())
		{
			m_soundFx.PlayRandomFX(_obstacleHitVO, true);
		}

		GameObject obstacle = obstacleCollider.gameObject;

		// Removing the trigger, collider and rigidbody stops this obstacle from firing again. Its
		// parent then spins 180 degrees over 0.5 s, at once if the pup was airborne, otherwise
		// after 0.7 s.
		Destroy(obstacle.GetComponent<OnTriggerEnterEmitSignal>());
		Destroy(obstacleCollider);
		Destroy(obstacle.GetComponent<Rigidbody>());
		LeanTween.rotateAround(obstacle.transform.parent.gameObject, Vector3.up, 180, 0.5f).setDelay(_airborne ? 0 : 0.7f);


		// Only a grounded hit plays the collision animation and locks input; an airborne hit just
		// interrupts the push.
		if(!_airborne)
		{
			m_pupAnimator.SetTrigger("Collision");
			_ignoreInput = true;
		}

		// The push is stopped and switched back on after 0.15 s when airborne or 1.0 s when
		// grounded.
		_pupForceMove.StopBody();
		_pupForceMove.enabled = false;
		
		LeanTween.delayedCall(_airborne ? 0.15f : 1.0f, delegate(){
						_pupForceMove.enabled = true;
					});
	}//..	HitObstacle

	
	public void EnableUserInput()
	{
		_ignoreInput = false;
	}

	protected void SuccessfulDodge(Collider collider)
	{
		m_numDodged++;

		// Every second dodge resets the count whether or not the line plays, so dodges 2, 4 and 6
		// are the candidates.
		if(m_numDodged == 2)
		{
			m_numDodged = 0;

			if(_active && !_inactivityRunning && !m_soundFx.IsMainSoundPlaying())
			{
				m_soundFx.PlayRandomFX(_encourageVO, true);
			}
		}

	}//..	END SuccessfulDodge

	
	private void EndUserInput(Collider collider)
	{
		Debug.Log("MonkeyBusinessGame1::EndUserInput() ");

		// Ends player control: Update stops reacting, the inactivity prompt is disarmed, and
		// stopAll cancels any prompt chain still running.
		_active = false;

		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();
		_chain.stopAll();
	}//..	END EndUserInput

	
	private void ForceRightLanePosition(Collider collider)
	{
		Debug.Log("MonkeyBusinessGame1::ForceRightLanePosition() ");

		// Runs even after input has ended, because only Update checks _active. If the last jump
		// went left, one more jump puts the pup in the right lane.
		if(_moveDirection<0)
		{
			_moveDirection = 1;
			JumpLanes();
		}
	}//..	END ForceRightLanePosition

	private void PlayOutroAni(Collider collider)
	{
		m_pupAnimator.Play("Reach_Top_Pillar");

		// Stops the pup where it is while the outro animation plays.
		_pupForceMove.enabled = false;
		_rigidBody.velocity = Vector3.zero;

		GetComponent<MonkeyBusinessTutorial1>().Stop();

		// The end voice line plays on the main source; in parallel, the walking sound stops at 0.5
		// s and EndGame is called at 1.3 s.
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_endLevelVO))
					, new Sequence(
						new Delay(0.5f)
						, new CallFunction(
							delegate(){
								m_walkingSFX.enabled = false;
							})
						)
					, new Sequence(
						new Delay(1.3f)
						, new CallFunction(EndGame)
						)
					)													
				)
			)
		);
	}//..	END PlayOutroAni

	public void EndGame()
	{
		// Disabling the component stops Update, so no further clicks are handled.
		this.enabled = false;

		m_clickButton.SetActive(false);

		GetComponent<MonkeyBusinessTutorial1>().Stop();

		// Guarded because _inactivitySignal is set only once Play has run.
		if(_inactivitySignal != null)
		{
			_inactiveSignaler.Running = false;
			_inactivitySignal.dispose();
		}

		if(_rewardEarned)
		{
			// The reward is given only when no obstacle was hit in this run.
			GlobalSettings.rewardEarnedState[RescueRewards.SpiderPup] = true;
		}

		Complete();
	}//..	EndGame


	protected void HandleInactivity(bool firstTime)
	{
		// Disarms the signaler and marks the prompt as running, which keeps hit and encourage
		// lines silent. Both are restored by the final step, after the voice line and the hand
		// hint.
		_inactiveSignaler.Running = false;
		_inactivityRunning = true;

		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO))
					, new CallFunction(
						delegate(){
							GetComponent<MonkeyBusinessTutorial1>().ShowHandGraphicSequence();
						})
				)
				, new CallFunction(
					delegate(){
						_inactiveSignaler.Running = true;
						_inactivityRunning = false;
					})
				)
			)
		);
	}//..	END HandleInactivity

	public void HandleClick()
	{
		// Only records the click; Update consumes it on the next frame it is allowed to act.
		_handleClick = true;
	}//..	END HandleClick
}//..	END MonkeyBusinessGame1
