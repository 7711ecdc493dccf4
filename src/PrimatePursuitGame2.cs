/*
 * Runs a tilt-driven chase round. Awake preloads the voice clips, gets or adds the Disposer and
 * ActionChain, and sets up accelerometer-only inactivity. Play then wires obstacle collisions, the
 * banana trigger, the victory signal and inactivity prompts. Any obstacle hit forfeits the reward
 * and plays the next collision line unless one is already sounding. Victory strips camera control,
 * recentres the rig and runs the closing lines; EndGame then stores the reward if it was still
 * earned and completes.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PrimatePursuitGame2 : PlayAndComplete {

	/// <summary>
	/// Each path is passed as both arguments to LoadAudioClipLocalizable and later given to
	/// GetClip, so it also serves as the clip's key.
	/// </summary>
	private string[] _endGameVO = new [] { "Skye/skye_104_12", "Skye/skye_104_13" };
	private string[] _collisionVO = new [] { "Skye/skye_104_5", "Skye/skye_104_6", "Skye/skye_104_7" };
	private string _bananaVO = "Skye/skye_104_11";
	private string _inactiveVO = "Skye/skye_104_10";

	public GAF.Core.GAFMovieClip m_bananaSplatAni;

	public AudioClip m_mandyCelebrateSFX;
	public AudioClip m_bananaThrowSFX;
	public AudioClip m_bananaSplatSFX;

	public GameObject m_cameraRig;
	public GameObject m_banana;

	public GameObject m_helicopterWindshield;

	public LevelManager m_levelManager;

	public GameObject m_mandyGameObject;
	private Animator _mandyAnimator;

	public OnTriggerEnterEmitSignal m_bananaTrigger;

	public SoundFXPlayer m_soundFx;

	/// <summary>
	/// The index is advanced before use, so the first collision plays entry 1: (0 + 1) % 3 = 1.
	/// </summary>
	private int _currentCollisionVOIndex = 0;
	private bool _isCollisionVOPlaying = false;

	private GameObject[] _obstacles;

	protected Disposer _disposer;
	protected ActionChain _chain;

	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;

	/// <summary>
	/// Set by Play and cleared by PlayOutro. It decides whether an inactivity prompt re-arms the
	/// signaler when it finishes.
	/// </summary>
	protected bool _active = false;

	/// <summary>
	/// Starts true and is cleared by any obstacle hit. EndGame grants the reward only if it is
	/// still true.
	/// </summary>
	protected bool _rewardEarned = true;

	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal { get { return _endTutorialSignal; } }

	void Awake() {

		for (int i = 0; i < _endGameVO.Length; i++) {
			m_soundFx.LoadAudioClipLocalizable(_endGameVO[i], _endGameVO[i]);
		}

		for (int i = 0; i < _collisionVO.Length; i++) {
			m_soundFx.LoadAudioClipLocalizable(_collisionVO[i], _collisionVO[i]);
		}

		m_soundFx.LoadAudioClipLocalizable(_bananaVO, _bananaVO);

		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO);

		// Get-or-add shares an existing component on this object instead of adding a second one.
		_disposer = gameObject.GetComponent<Disposer>();
		if ( !_disposer ) {
			_disposer = gameObject.AddComponent<Disposer>();
		}

		_chain = gameObject.GetComponent<ActionChain>();
		if ( !_chain ) {
			_chain = gameObject.AddComponent<ActionChain>();
		}


		_mandyAnimator = m_mandyGameObject.GetComponentInChildren<Animator>();

		// An InactiveSignaler must already be on this object. Only accelerometer input counts as
		// activity here.
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		_inactiveSignaler.m_listenForTouch = false;
		_inactiveSignaler.m_listenForAccelerometer = true;
	}

	public override void Play() {


		Debug.Log ("GAME 2 START");

		// Connected on each Play and disposed in EndGame.
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect( HandleInactivity );

		_active = true;
		// Every object tagged Obstacle must carry an OnCollisionEnterEmitSignal, or the
		// GetComponent call below returns null.
		_obstacles = GameObject.FindGameObjectsWithTag( "Obstacle" );

		foreach (GameObject obstacle in _obstacles) {
			_disposer.connect<Collision>( obstacle.GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal, ObstacleHit );

		}

		_disposer.add( m_bananaTrigger.OnTriggerSignal.connect(BananaTriggerHandler).once() );
		
		_disposer.add( m_levelManager.VictorySignal.connect(PlayOutro).once() );
	}

	protected void ObstacleHit(Collision collision) {
		_rewardEarned = false;

		// A hit during a playing line or any main sound still forfeits the reward but starts no
		// new line.
		if ( _isCollisionVOPlaying || m_soundFx.IsMainSoundPlaying() ) {
			return;
		}

		_isCollisionVOPlaying = true;
		_currentCollisionVOIndex = ( _currentCollisionVOIndex + 1 ) % _collisionVO.Length;

		// The final callback reopens the gate once the line has finished.
		_disposer.add(_chain.run( new Sequence(
			new PlaySound( m_soundFx.GetClip(_collisionVO[_currentCollisionVOIndex]) ),
			new CallFunction( () => {_isCollisionVOPlaying = false;} )
		)) );
	}

	private void BananaTriggerHandler(Collider collider) {
		// Inactivity prompts pause during the throw; BananaSplatHandler resumes them.
		_inactiveSignaler.Running = false;

		m_soundFx.PlaySoundFXOneShot( m_bananaThrowSFX );

		// The voice line starts 0.4 s after the throw sound.
		LeanTween.delayedCall( 0.4f, PlayBananaVO );

		m_banana.SetActive(true);

		_disposer.add(m_banana.GetComponent<MoveObjectTowardObject>().targetReachedSignal.connect(BananaSplatHandler).once());
		// Spins the banana 2880 degrees, eight full turns, over 5 s around a tilted axis.
		LeanTween.rotateAround( m_banana, new Vector3(-1, 0.7f, 0.1f), 2880, 5 );
	}

	private void PlayBananaVO() {
		m_soundFx.PlaySoundFX( _bananaVO );
	}

	protected void BananaSplatHandler() {
		_inactiveSignaler.Running = true;

		// The stop handler is attached before the splat object is activated, so it is in place
		// when the clip runs.
		m_bananaSplatAni.on_stop_play += BananaSplatAniComplete;
		m_bananaSplatAni.gameObject.SetActive(true);
		// The spin tween is cancelled before the banana is destroyed so LeanTween stops driving
		// it.
		LeanTween.cancel(m_banana);
		Destroy( m_banana );

		m_soundFx.PlaySoundFXOneShot( m_bananaSplatSFX );
	}

	protected void BananaSplatAniComplete(GAFInternal.Core.IGAFMovieClip clip) {
		Destroy( m_bananaSplatAni.gameObject );
		m_mandyGameObject.SetActive(true);
	}

	protected void PlayOutro() {
		// Clearing _active stops a prompt that is already running from re-arming inactivity.
		_active = false;

		_inactiveSignaler.Running = false;
	
		// remove control!
		Destroy( m_cameraRig.GetComponent<ForceMove>() );
		Destroy( m_cameraRig.GetComponent<PrimatePursuitTiltMove>() );
		Destroy( m_cameraRig.GetComponent<AudioSource>() );

		// Eases the rig back to local X 0 over 2 s and levels its rotation over 1 s.
		LeanTween.moveLocalX( m_cameraRig, 0, 2 )
		.setEase( LeanTweenType.easeOutQuad );

		LeanTween.rotate( m_cameraRig, Vector3.zero, 1 );

		// play Mandy OUTRO
		_disposer.add(_chain.run(
			new Sequence(
				new Delay( 0.5f ),
				new PlaySound(m_soundFx.GetClip(_endGameVO[0])),
				new PlaySound(m_soundFx.GetClip(_endGameVO[1])),
				new CallFunction( EndGame )
			)
		));

		// The celebration sound starts at once, alongside the 0.5 s delay before the closing
		// lines.
		m_soundFx.PlaySoundFXOneShot( m_mandyCelebrateSFX );
	}

	protected void EndGame() {
		Debug.Log( "PrimatePursuitGame2::EndGame() " );

		_inactiveSignaler.Running = false;
		// Play must have run first, since _inactivitySignal is only set there.
		_inactivitySignal.dispose();

		// Stops any sequence still running, such as a pending collision line.
		_chain.stopAll();

		if (_rewardEarned) {
			GlobalSettings.rewardEarnedState[RescueRewards.SkyeFlying] = true;
		}

		Complete();
	}

	/// <summary>
	/// Inactivity is paused for the prompt and resumes only after the voice line and tilt graphic
	/// step finish, so prompts do not stack; not once the outro has begun.
	/// </summary>
	protected void HandleInactivity(bool firstTime) {
		_inactiveSignaler.Running = false;

		// ShowTiltGraphic runs in parallel with the prompt line and needs a
		// PrimatePursuitTutorial2 on this object.
		_disposer.add(_chain.run( 
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO)),
					new CallFunction( () => { this.GetComponent<PrimatePursuitTutorial2>().ShowTiltGraphic(); } )
				),
				new CallFunction( () => { if (_active) _inactiveSignaler.Running = true;} )
			)
		));
	}
}
