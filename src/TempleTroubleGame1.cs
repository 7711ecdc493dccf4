/*
 * A tilt-to-drive mini-game in which the accelerometer's x value pushes a dozer along the current
 * row, moving that row's rocks with it. Hitting the row's edge collider sinks two floor tiles,
 * plays an encouragement line and turns the dozer onto the next row, which runs the opposite way.
 * After three rows, the dozer moves to its position for the next game, plays the happy animation
 * and completes. Play starts looped engine and rock audio and enables driving only after two
 * seconds. Idle detection listens to the accelerometer instead of touch and shows a tilt hint.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class TempleTroubleGame1 : PlayAndComplete
{
	/// <summary>
	/// Rock rows, edge colliders and encouragement lines are indexed by row, so each needs at least
	/// 3 entries. Floor tiles are indexed as row and row+3, so they need 6.
	/// </summary>
	protected int _numRows = 3;
	protected int _currentRow;
	protected bool _drivingRight;

	public AudioClip m_rockClearSFX;
	public AudioClip m_dozerEngineSFX;
	public AudioClip m_dozerStartSFX;
	public AudioClip m_dozerStopSFX;

	public SoundFXPlayer m_soundFx;
	
	public GameObject	m_dozer;
	public Animator		m_rubbleAnimator;

	public GameObject[]			m_rockRows;
	public OnTriggerEnterEmitSignal[]	m_edgeColliders;
	public float[]				m_rowZCoordinates;
	public GameObject			m_dozerPositionForGame2;
	
	public float				m_dozerDrivingSpeed = 0.05f;

	public GameObject[]			m_floorTiles;
	public AudioClip			m_tileScrape;
	public ParticleSystem		m_dirtParticles;
	
	private string[]		_rubbleEncourageVO = new string[] { "Rubble/rubble_106_5", "Rubble/rubble_106_6", "Rubble/rubble_106_9" };
	private string			_inactiveVO = "Rubble/rubble_106_8";

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected ActionChain _nonInterruptibleChain;
	protected Signal _endTutorialSignal = new Signal();
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _active;
	protected bool _previouslyMoving;
	protected JitterEffect[]	_rockJitterScripts;
	
	protected AudioSource		_dozerSFXAudioSource;
	protected AudioSource		_rocksSFXAudioSource;
	
	public Signal EndTutorialSignal
	{
		get { return _endTutorialSignal; }
	}

	private void Awake()
	{
		for (int i = 0; i < _rubbleEncourageVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_rubbleEncourageVO[i], _rubbleEncourageVO[i], 1f);
		}

		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO, 1f);
		
		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) { _disposer = gameObject.AddComponent<Disposer>();}
		
		_chain = gameObject.GetComponent<ActionChain>();
		if (!_chain) { _chain = gameObject.AddComponent<ActionChain>();}

		// A separate chain keeps EndGame's stopAll on _chain from cutting the tile animations
		// short.
		_nonInterruptibleChain = gameObject.AddComponent<ActionChain>();

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		_inactiveSignaler.m_listenForTouch = false;
		_inactiveSignaler.m_listenForAccelerometer = true;
	}

	public override void Play()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);

		_currentRow = 0;

		m_soundFx.PlaySoundFXOneShot(m_dozerStartSFX, 0.5f);
		_dozerSFXAudioSource = gameObject.AddComponent<AudioSource>();
		_dozerSFXAudioSource.clip = m_dozerEngineSFX;
		_dozerSFXAudioSource.loop = true;
		_dozerSFXAudioSource.volume = 0.5f;
		// delay emulates the dozer start SFX
		LeanTween.delayedCall(0.3f, _dozerSFXAudioSource.Play);

		_rocksSFXAudioSource = gameObject.AddComponent<AudioSource>();
		_rocksSFXAudioSource.clip = m_rockClearSFX;
		_rocksSFXAudioSource.loop = true;
		// The rock loop starts silent; EnableRockMovement raises it to 0.3 while rocks are being
		// pushed.
		_rocksSFXAudioSource.volume = 0.0f;
		_rocksSFXAudioSource.Play();
		
		// delay for tutorial animation
		LeanTween.delayedCall(2f, EnableDriving);
	}

	private void EnableDriving()
	{
		_active = true;
		_inactiveSignaler.Running = true;
		_dozerSFXAudioSource.volume = 0.5f;
		_rockJitterScripts = m_rockRows[_currentRow].GetComponentsInChildren<JitterEffect>();
		// Rows 0 and 2 drive right and row 1 drives left. The speed is negative on right rows, so
		// 0.05 becomes -0.05 on row 0 and 0.05 on row 1.
		_drivingRight = _currentRow % 2 == 0;
		m_dozerDrivingSpeed = Mathf.Abs(m_dozerDrivingSpeed) * (_drivingRight ? -1f : 1f);

		// once() ends each row a single time even if the edge collider fires again.
		_disposer.add(m_edgeColliders[_currentRow].OnTriggerSignal.connect(EdgeReached).once());
	}

	public void EdgeReached(Collider collider)
	{
		_active = false;
		_inactiveSignaler.Running = false;

		EnableRockMovement(false);
		_dozerSFXAudioSource.volume = 1f;

		// This local copy is needed because _currentRow is incremented below before the delayed
		// tile step runs.
		int targetRow = _currentRow;
		
		_disposer.add(
			_nonInterruptibleChain.run(
				new Sequence(
					new CallFunction(()=> {
						m_soundFx.PlaySoundFXOneShot(m_tileScrape, 1f);
						// Right rows sink tile row first and tile row+3 second; left rows reverse
						// this, so row 1 sinks tile 4 and then tile 1.
						LeanTween.moveLocalY(m_floorTiles[_drivingRight ? targetRow : targetRow+_numRows], 0.06f, 0.5f);
					})
				,
					new Delay(0.3f),
				
					new CallFunction(()=>
					{
						m_soundFx.PlaySoundFXOneShot(m_tileScrape, 1f);
						LeanTween.moveLocalY(m_floorTiles[_drivingRight ? targetRow+_numRows : targetRow], 0.06f, 0.5f);
					})
				)
			)
		);
		
		GetComponent<TempleTroubleTutorial1>().Stop(false);
		
		m_soundFx.PlaySoundFX(_rubbleEncourageVO[_currentRow], false, 1f, true);
		
		_currentRow ++;
		if (_currentRow < _numRows)
		{
			DriveDozerToNextRow();
		}
		else
		{
			PlayOutro();
		}
	}

	private void DriveDozerToNextRow()
	{
		LeanTween.moveX(m_dozer, m_dozer.transform.position.x + (_drivingRight ? 0.5f : -0.5f), 0.5f).setEase(LeanTweenType.easeInOutQuad);
		LeanTween.moveLocalZ(m_dozer, m_rowZCoordinates[_currentRow], 1.5f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.4f);
		LeanTween.rotateAround(m_dozer, Vector3.down, _drivingRight ? -180 : 180, 1.5f).setEase(LeanTweenType.linear).setDelay(0.4f).setOnComplete(EnableDriving);
	}

	private void Update()
	{
		if (!_active) { return; }
		
		Vector3 rawForce = Input.acceleration;

		if (GlobalSettings.isPaused._)
		{
			rawForce = Vector3.zero;
		}


		// Only a tilt beyond 0.3 toward the driving direction moves anything; row 0 needs x above
		// 0.3. Otherwise the rock effects switch off once and the frame ends. While paused, the
		// force is zeroed, so this branch holds the dozer still.
		if ((_drivingRight && rawForce.x <= 0.3f) || ((!_drivingRight && rawForce.x >= -0.3f)))
		{
			if (_previouslyMoving)
			{
				EnableRockMovement(false);
			}
			return;
		}
		else
		{
			if (!_previouslyMoving)
			{
				EnableRockMovement(true);
			}
		}
		
		if (rawForce.x >= -0.3f && rawForce.x <= 0.3f) { return; }

		// move the dozer - driving direction is relative to the dozer
		m_dozer.transform.Translate(0,0,rawForce.x * m_dozerDrivingSpeed);
		
		// move the rocks - driving direction is relative to the dozer
		m_rockRows[_currentRow].transform.Translate(rawForce.x * m_dozerDrivingSpeed * (_drivingRight ? 1 : -1), 0, 0);
	}
	
	protected void EnableRockMovement(bool isEnabled)
	{
		_previouslyMoving = isEnabled;
		// While pushing, the engine plays at 1 and the rocks at 0.3; when idle, they drop to 0.5
		// and 0.
		_dozerSFXAudioSource.volume = isEnabled ? 1f : 0.5f;
		_rocksSFXAudioSource.volume = isEnabled ? 0.3f : 0f;
		for (int i = 0; i < _rockJitterScripts.Length; i++)
		{
			_rockJitterScripts[i].enabled = isEnabled;
		}

		m_dirtParticles.enableEmission = isEnabled;
	}
	
	protected void PlayOutro()
	{
		_inactiveSignaler.Running = false;
		
		LeanTween.move(m_dozer, m_dozerPositionForGame2.transform.position, 1.5f);
		LeanTween.rotate(m_dozer, m_dozerPositionForGame2.transform.eulerAngles, 1.5f);
		
		// The 1.6 s wait lets the 1.5 s move and rotate tweens finish before Happy runs.
		LeanTween.delayedCall(1.6f, Happy);
	}

	protected void Happy()
	{
		LeanTween.delayedCall(0.1f, _dozerSFXAudioSource.Stop);
		m_soundFx.PlaySoundFXOneShot(m_dozerStopSFX, 0.5f);
		
		m_rubbleAnimator.SetTrigger("Happy");

		LeanTween.delayedCall(0.5f, EndGame);
	}
	
	protected void EndGame()
	{
		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();
		_chain.stopAll();
		
		Complete();
	}

	protected void HandleInactivity(bool firstTime)
	{
		// The idle timer is off during the hint and the final step restarts it. The tilt graphic
		// is told the current row's direction.
		_inactiveSignaler.Running = false;

		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO)),
					new CallFunction(() =>
					{
						GetComponent<TempleTroubleTutorial1>().ShowTiltGraphic(_drivingRight);
					}))
				,
				new CallFunction(()=> 
				{
					_inactiveSignaler.Running = true;
				})
			)
			)
		);
	}
}
