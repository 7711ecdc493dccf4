using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Game 1 drags the claw onto Chickaletta; once the arm retracts, the camera animation carries play
/// into game 2.
/// </summary>
public class SeaChickenGameController : MonoBehaviour
{
    private const string CLAW_ATTACHED_VO = "Zuma/zuma_19_6";
    private const string END_GAME_VO = "Zuma/zuma_20_1_ALT";
    
    public float				m_forceAnimTime = 5f;
	public SelectAndDrag		m_game1InputController;
	public RetractableArm		m_retractableArm;
	public GameObject[]			m_part1GameObjects;
	public Animator				m_chickaletta;
	public GameObject			m_part2Zuma;
	public Animation			m_cameraTransition;
	public GameObject			m_ambientWaterParticles;
	public LevelManager			m_levelManager;
	public Camera				m_camera;
	public SeaChickenGameTutorial1	m_tutorial1;
	public SeaChickenGameTutorial2	m_tutorial2;
	public SoundFXPlayer		m_soundFx;
	public ForceMove			m_forceMove;

	public PlayAndComplete		m_inactiveTutorial1;
	public PlayAndComplete		m_inactiveTutorial2;

	public SeaChickenTransitionFish 		m_transitionFish;

	public InactiveSignaler		m_inactivitySignaler;

	public DepthOfFieldOpaque	m_depthOfField;


	private com.bravavel.util.Disposer	_disposer;
	private com.bravavel.ActionChain.ActionChain	_chain;

	private bool				_inGame2;

	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(CLAW_ATTACHED_VO,CLAW_ATTACHED_VO,1F);
		m_soundFx.LoadAudioClipLocalizable(END_GAME_VO,END_GAME_VO,1F);

		// Components are always added here, never looked up, so the object must not already carry
		// a Disposer or ActionChain.
		_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();

		// listen for inactivity

		_disposer.connect( m_inactivitySignaler.InactiveSignal, HandleInactivity );

		_disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted );
		_disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted );

		// get rid of this
		Destroy(m_depthOfField);
	}

	IEnumerator Start()
	{
		// Game 1 input is switched on only after this one-frame wait.
		yield return null; // waiting for the LevelManager to run()...

		m_game1InputController.enabled = true;

		PlayTutorial1();
	}
	
	private void PlayTutorial1()
	{
		// The arm signals are listened to from here, since the claw can attach while tutorial 1
		// still plays. BeginGame1 runs when tutorial 1 completes; only once, as the claw attaching
		// completes tutorial 1 again (CompleteEarly).
		_disposer.connect(m_retractableArm.clawAttachedSignal, ClawAttached);
		_disposer.connect(m_retractableArm.retractedSignal, TransitionToGame2);
		_disposer.add( m_tutorial1.CompletedSignal.connect( BeginGame1 ).once() );
		m_tutorial1.Play();
	}
	
	private void BeginGame1()
	{
		m_game1InputController.enabled = true;
	}

	public void ClawAttached()
	{
		m_soundFx.PlaySoundFX(CLAW_ATTACHED_VO, false, 1f, true);
		m_chickaletta.SetTrigger("fly");
	}

	/// <summary>
	/// Pausing the inactivity signaler (tutorial 2 resumes it) and setting _inGame2 makes later idle
	/// hints use the game 2 tutorial.
	/// </summary>
	private void TransitionToGame2()
	{
		m_inactivitySignaler.Running = false;
		_inGame2 = true;

		m_cameraTransition.Play();
		m_transitionFish.Play();
		
		// The animation's trigger event starts game 2 part way through; its completion event
		// latches the camera.
		_disposer.connect( m_cameraTransition.GetComponent<GenericAnimationComplete>().aniTriggerSignal, BeginGame2 );
		_disposer.connect( m_cameraTransition.GetComponent<GenericAnimationComplete>().aniCompleteSignal, LatchCamera );
	}

	private void BeginGame2()
	{
		m_part2Zuma.SetActive(true);
		
		DepthOfFieldOpaque depthOfField = m_camera.GetComponent<DepthOfFieldOpaque>();
		if(depthOfField != null)
		{
			depthOfField.focalTransform = m_part2Zuma.transform;
		}

		// delay to allow the first part to exit the frame
		LeanTween.delayedCall(1,HideMechanic1Objects);

		_disposer.connect(m_levelManager.VictorySignal, GameCompleted);
	}

	private void HideMechanic1Objects()
	{
		// hide all part1 game objects
		for(int i=0; i<m_part1GameObjects.Length; i++)
		{
			m_part1GameObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// Stops the camera animation and hands control to the follower and tilt movement.
	/// </summary>
	private void LatchCamera()
	{
		m_cameraTransition.Stop();
		m_ambientWaterParticles.transform.parent = m_part2Zuma.transform;

		// lock us into the direction we're currently moving
		gameObject.transform.rotation = Quaternion.identity;

		m_camera.GetComponent<SimpleFollower>().enabled = true;

		// Caps the forward speed at 3 for game 2.
		m_forceMove.m_maximumVelocity = 3;

		PlayTutorial2();
		m_part2Zuma.GetComponent<TiltMove>().enabled = true;
	}

	private void PlayTutorial2()
	{
		// This is wired to tutorial 1's signal, not tutorial 2's, so completing tutorial 2 does
		// not start game 2 from here.
		_disposer.connect( m_tutorial1.CompletedSignal, BeginGame2 );
		m_tutorial2.Play();
	}

	private void GameCompleted()
	{
		// Stops idle hints once the level is won.
		m_inactivitySignaler.Running = false;

		m_camera.GetComponent<SimpleFollower>().enabled = false;

		if(m_forceMove != null)
		{
			StartCoroutine(SlowForceMoveCoroutine());
		}

		// delay...
		_disposer.add( _chain.run( new com.bravavel.ActionChain.Sequence (
		   	new com.bravavel.ActionChain.PlaySound( m_soundFx.GetClip( END_GAME_VO ), 1, false ),
	   		new com.bravavel.ActionChain.CallFunction(()=>{ LoadingScene.LoadScene( "ResultsScene", false ); }))));
	}

	/// <summary>
	/// Ramps m_force from its start value to 0 over m_forceAnimTime seconds; with 5 seconds, it is
	/// at half force after 2.5 seconds.
	/// </summary>
	IEnumerator SlowForceMoveCoroutine()
	{
		float startTime = Time.time;
		float endTime = startTime + m_forceAnimTime;
		float startingForce = m_forceMove.m_force;

		// delay a frame because the game doesn't stop instantly and we get weird force values
		yield return null;

		// The loop ends once the lerp reaches 0, when elapsed time reaches m_forceAnimTime.
		while(m_forceMove.m_force > 0)
		{
			// change the force
			m_forceMove.m_force = Mathf.Lerp(startingForce, 0, (Time.time - startTime) / (endTime - startTime));
			Debug.Log(m_forceMove.m_force);

			yield return null;
		}
	}

	private void HandleInactivity(bool firstTime)
	{
		if( !_inGame2 )
		{
			m_inactiveTutorial1.Play();
		}
		else
		{
			m_inactiveTutorial2.Play();
		}
	}

	/// <summary>
	/// Restarts inactivity tracking after an idle hint finishes.
	/// </summary>
	private void InactiveCompleted()
	{
		m_inactivitySignaler.Running = true;
	}
}
