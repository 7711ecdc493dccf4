/*
 * Runs a two-lane runner in which each click steers the pup toward the side of the screen it lands
 * on, while triggers along the course report fish, seaweed, dodges and the finish. Awake wires
 * every trigger through the disposer, and Play starts the inactivity timer and enables click
 * input. HandleClick only raises a flag, which FixedUpdate consumes to set move and turn
 * directions. FixedUpdate then moves the pup through its Rigidbody and turns it each physics step
 * until it reaches a lane. _inactivityRunning mutes hit and dodge lines while HandleInactivity's
 * hint plays, and EndGame stops that chain, plays the closing line and grants the reward only if
 * no seaweed was hit.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class UnsinkTheCapnGame1 : PlayAndComplete {
	private static string[] ENCOURAGE = { "Zuma/zuma_14_1",
													 		"Zuma/zuma_14_2",
													 		"Zuma/zuma_14_3",
													 		"Zuma/zuma_14_4"
													 		};
		
	private static string[] FISH = { "Zuma/zuma_14_5",
													 		"Zuma/zuma_14_8"
													 		};
													 
	/// <summary>
	/// World-space distance below the pup at which the tutorial hand is placed.
	/// </summary>
	private const float VERT_DIST_FROM_PUP = 1f;
	private const string SEA_WEED = "Zuma/zuma_14_6";
	private const string END_LEVEL = "Zuma/zuma_14_9";
	private const string INACTIVITY = "Ryder/ryder_13_8";
	
	/// <summary>
	/// Yaw limits in degrees; FixedUpdate clamps the pup's turn to this range.
	/// </summary>
	public float m_minRotation = 90f;
	public float m_maxRotation = 270f;
	public float m_MovementSpeed = 3f;
	/// <summary>
	/// Distance from a lane's x at which the per-step turn is cancelled and the yaw is tweened to a
	/// limit ahead of arrival.
	/// </summary>
	public float m_turnBuffer = 0.2f;
	
	public GameObject m_pup;
	/// <summary>
	/// Half-width, in screen pixels, of a dead zone around the pup; clicks inside it are ignored.
	/// </summary>
	public int m_clickBuffer = 0;
	public float m_leftLaneX = 0;
	public float m_rightLaneX = 0;
	public Animator m_pupAnimator;
	public OnTriggerEnterEmitSignal m_endTrigger;
	public SoundFXPlayer m_soundFx;
	public GameObject m_game1Container;
	public GameObject m_fishContainer;
	public GameObject m_seaweedContainer;
	public GameObject m_encourageContainer;
	public TutorialHand m_tutorialHand;
	public GameObject m_clickListener;
	
	protected Transform _transform;
	protected Rigidbody _rigidBody;
	protected int _moveDirection = 0;
	protected int _rotateDirection = 0;
	protected Disposer _disposer;
	protected ActionChain _chain;
	/// <summary>
	/// Counts encourage triggers passed and is reset to 0 when it reaches 2.
	/// </summary>
	protected int m_numDodged = 0;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	/// <summary>
	/// True while the inactivity hint plays; the hit and dodge handlers skip their voice lines
	/// while it is set.
	/// </summary>
	protected bool _inactivityRunning = false;

	protected bool _active = false;		
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal
	{
		get{
			return _endTutorialSignal;
		}
	}
	
	protected ForceMove _pupForceMove;
	
	protected bool _rewardEarned = true;
	
	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(END_LEVEL, END_LEVEL, 1);
		m_soundFx.LoadAudioClipLocalizable(SEA_WEED, SEA_WEED, 1);
		m_soundFx.LoadAudioClipLocalizable(INACTIVITY, INACTIVITY, 1);
		
		for(int i = 0; i < ENCOURAGE.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(ENCOURAGE[i], ENCOURAGE[i], 1);
		}
		
		for(int i = 0; i < FISH.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(FISH[i], FISH[i], 1);
		}
		
		// Caches the pup's Transform and Rigidbody so FixedUpdate can read its position and move
		// it by physics.
		_transform = m_pup.transform;
		_rigidBody = m_pup.GetComponent<Rigidbody>();
	
		_disposer = gameObject.GetComponent<Disposer>();	
		if(!_disposer) _disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain) _chain = gameObject.AddComponent<ActionChain>();
	
		// Every trigger connection goes through the disposer, which ties its lifetime to the
		// disposer.
		_disposer.connect(m_endTrigger.OnTriggerSignal, EndGame);
		
		OnTriggerEnterEmitSignal[] signals;
	
		signals = m_seaweedContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>();
		for (int i = 0; i < signals.Length; i++) 
		{
			_disposer.connect(signals[i].OnTriggerSignal, HitSeaweed);
		}
		
		signals = m_fishContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>();
		for (int i = 0; i < signals.Length; i++) 
		{
			_disposer.connect(signals[i].OnTriggerSignal, HitFish);
		}
		
		signals = m_encourageContainer.GetComponentsInChildren<OnTriggerEnterEmitSignal>();
		for (int i = 0; i < signals.Length; i++) 
		{
			_disposer.connect(signals[i].OnTriggerSignal, SuccessfulDodge);
		}
		
		// InactiveSignaler is fetched, not added, so it must already be on this object.
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		
		_pupForceMove = m_pup.GetComponent<ForceMove>();
	}
	
	public override void Play ()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_inactiveSignaler.Running = true;
		_active = true;
		
		m_clickListener.SetActive(true);
	}
	
	private void FixedUpdate() 
	{
		// Click input is applied here once per physics step, so several clicks between two steps
		// collapse into one.
		if (_handleClick) 
		{
			_handleClick = false;
			
			// The click's horizontal offset from the pup on screen decides direction: with
			// m_clickBuffer at 50, an offset of -30 is ignored and -80 steers left.
			Vector3 posOnScreen = Camera.main.WorldToScreenPoint(_transform.position);
			Vector3 moveDir = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z) - posOnScreen;
			
			if(moveDir.x < m_clickBuffer && moveDir.x > -m_clickBuffer)
				return;
			else if(moveDir.x < 0)
			{
				// No move starts if the pup already sits exactly on the target lane's x.
				if (m_pup.transform.position.x != m_leftLaneX) 
				{
					_rotateDirection = 1;
					_moveDirection = -1;
					m_pupAnimator.SetTrigger("LaneChange");
				}
			} 
			else 
			{
				if (m_pup.transform.position.x != m_rightLaneX) 
				{
					_rotateDirection = -1;
					_moveDirection = 1;
					m_pupAnimator.SetTrigger("LaneChange");
				}
			}
		}
		
		if (_moveDirection != 0) 
		{
			Vector3 destination = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z);
			// Steps by speed times frame time, which is the fixed step inside FixedUpdate; at
			// speed 3 and a 0.02 s step, the pup moves 0.06 units per step.
			destination.x += _moveDirection * Time.deltaTime * m_MovementSpeed;
			
			// Within m_turnBuffer of a lane, the yaw is tweened over 0.25 s to the limit for that
			// side.
			if(destination.x < m_leftLaneX+m_turnBuffer)
			{	
				Vector3 angle = _transform.eulerAngles;
				angle.y = m_minRotation;
				LeanTween.rotateLocal(_transform.gameObject, angle, 0.25f);
				_rotateDirection = 0;
			}
			else if(destination.x > m_rightLaneX-m_turnBuffer)
			{
				Vector3 angle = _transform.eulerAngles;
				angle.y = m_maxRotation;
				LeanTween.rotateLocal(_transform.gameObject, angle, 0.25f);
				_rotateDirection = 0;
			}
			// Clamps the pup to the lane and ends the move, so it cannot overshoot.
			if (destination.x <= m_leftLaneX) 
			{
				destination.x = m_leftLaneX;
				_moveDirection = 0;
			} 
			else if(destination.x > m_rightLaneX) 
			{
				destination.x = m_rightLaneX;
				_moveDirection = 0;
			}
			
			_rigidBody.MovePosition(destination);
						
		}
		
		if (_rotateDirection != 0) 
		{
			Vector3 destination = _transform.eulerAngles;
			// Turns at 360 degrees per second and stops at m_minRotation or m_maxRotation.
			destination.y += 360f * Time.deltaTime * _rotateDirection;
			
			if (destination.y < m_minRotation) 
			{
				destination.y = m_minRotation;
				_rotateDirection = 0;
			} 
			else if (destination.y > m_maxRotation) 
			{
				destination.y = m_maxRotation;
				_rotateDirection = 0;
			}

			_transform.eulerAngles = destination;
		}
	}
	
	protected void HitSeaweed(Collider collider)
	{
		// Any seaweed hit forfeits the reward and ends the tutorial.
		_rewardEarned = false;
		
		_endTutorialSignal.emit();
		
		if(_active && !_inactivityRunning)
			m_soundFx.PlaySoundFX(SEA_WEED, true, 1f, true);
		
		// ForceMove stops the pup's body on both seaweed and fish hits.
		_pupForceMove.StopBody();
	}
	
	protected void HitFish(Collider collider)
	{
		_endTutorialSignal.emit();
		
		if(_active && !_inactivityRunning)
			m_soundFx.PlayRandomFX(FISH, true, 1f, true);
		
		_pupForceMove.StopBody();
	}
	
	public void EndGame(Collider collider)
	{
		_inactiveSignaler.Running = false;
		// Inactivity and clicks are stopped first, and stopAll cancels a running hint so it does
		// not overlap the end line.
		_inactivitySignal.dispose();
		
		m_clickListener.SetActive(false);
		
		_chain.stopAll();
		// Complete, hiding the container and disabling this component, which stops FixedUpdate,
		// all wait until the end line has played.
		_disposer.add(_chain.run(
			new Sequence(
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END_LEVEL)),
				new CallFunction(()=>{
									Complete();
									m_game1Container.SetActive(false);
									enabled = false;
									}))));
		// The reward flag is written at once, before the end line finishes.
		if(_rewardEarned)
			GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma] = true;
	}

		
	protected void SuccessfulDodge(Collider collider)
	{
		m_numDodged++;
		if(m_numDodged == 2)	// count how many times zuma passed an encourage container, once its 2 start a vo
		{
			// The counter resets even when the line is skipped during a hint, so the next chance
			// comes two triggers later.
			m_numDodged = 0;
			
			if(!_inactivityRunning)
				m_soundFx.PlayRandomFX(ENCOURAGE, true, 1f, true);
		}
	}
	
	protected void HandleInactivity(bool firstTime)
	{		
		// Mutes hit and dodge voice lines until the hint chain finishes.
		_inactivityRunning = true;
		
		RectTransform rect = m_tutorialHand.gameObject.GetComponent<RectTransform>();
		
		// The hand first shows below the pup at the right lane's x, converted to viewport space
		// for its RectTransform.
		Vector3 tutHandPos = m_pup.transform.position;
		tutHandPos.x = m_rightLaneX;
		tutHandPos.y -= VERT_DIST_FROM_PUP;
		
		SpaceTransform.WorldToViewport(rect, tutHandPos);
		
		// The voice line and the hand demo run in parallel; only after both end is the mute flag
		// cleared and the timer restarted.
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVITY)),
					new Sequence(
						new CallFunction(()=>{m_tutorialHand.Show();}),
						new Delay(m_tutorialHand.fadeDuration),
						new CallFunction(m_tutorialHand.MouseDown),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(m_tutorialHand.MouseUp),
						new Delay(m_tutorialHand.clickDuration + 0.5f),
						new CallFunction(()=>{
							// Recomputed from where the pup is at this moment, so the second click
							// shows at the left lane below the pup's current position.
							tutHandPos = m_pup.transform.position;
							tutHandPos.x = m_leftLaneX;
							tutHandPos.y -= VERT_DIST_FROM_PUP;
				
							SpaceTransform.WorldToViewport(rect, tutHandPos);
						}),
						new CallFunction(m_tutorialHand.MouseDown),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(m_tutorialHand.MouseUp),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(m_tutorialHand.Hide),
						new Delay(m_tutorialHand.fadeDuration)
					)
				),
				new CallFunction(()=>{_inactivityRunning = false; _inactiveSignaler.Running = true;})
			)
		));
	}
	
	protected bool _handleClick = false;
	public void HandleClick()
	{
		// Only flags the click; FixedUpdate reads the pointer position and applies the move.
		_handleClick = true;
	}
}
