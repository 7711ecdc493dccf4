/*
 * Runs a helicopter game in which the player scribbles over a collider to spin the propeller. Each
 * scribble update turns the propeller, plays blade sounds and smoke puffs at progress steps, and
 * plays a voice line and stops the tutorial once progress passes half. The scribble trigger starts
 * liftoff through PropellerSpinComplete. That method spins the rotor up and moves the helicopter
 * up, and HelicopterLiftoffComplete then calls EndGame, which calls Complete. _active keeps
 * liftoff from running twice and silences inactivity prompts after liftoff starts.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PrimatePursuitGame1 : PlayAndComplete
{
	public AudioClip m_copterBladeSFX;
	public AudioClip m_copterStartupSFX;
	public SoundFXPlayer m_soundFx;

	public GameObject m_scribbleCollider;
	public GameObject m_propeller;
	public GameObject m_helicopter;
	public GameObject m_cameraGame1;
	public GameObject m_cameraGame2;
	public ParticleSystem m_skyeTakeOffParticles;

	/// <summary>
	/// Counts progress since the last blade sound; it is reset to zero each time the sound fires.
	/// </summary>
	private float _scribblePercentForSFX;
	private float _prevScribblePercentComplete;
	protected bool _mechanicUnderstood;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _active;
	/// <summary>
	/// Entry 0 plays when the mechanic is understood, and entries 1 and 2 play at liftoff.
	/// </summary>
	private string[] _endGameVO = {"Skye/skye_102_2", "Skye/skye_102_4", "Skye/skye_102_5"};
	private string _inactiveVO = "Skye/skye_102_3";

	protected bool _rewardEarned = true;

	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal { get{ return _endTutorialSignal; } }
	
	private void Awake()
	{
		for(int clipIndx = 0; clipIndx < _endGameVO.Length; ++clipIndx)
		{
			m_soundFx.LoadAudioClipLocalizable(_endGameVO[clipIndx], _endGameVO[clipIndx], 1f);
		}
		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO, 1f);
		
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
			_disposer = gameObject.AddComponent<Disposer>();

		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
			_chain = gameObject.AddComponent<ActionChain>();

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}

	public override void Play()
	{
		Debug.Log("GAME 1 START");
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;

		m_scribbleCollider.GetComponent<SignalOnTriggerScribble>().enabled = true;
		_disposer.connect(m_scribbleCollider.GetComponent<SignalOnTriggerScribble>().OnScribbleSignal, ScribbleUpdateHandler);
		// Connected with once(), and _active is also checked, so liftoff starts only one time.
		_disposer.add(m_scribbleCollider.GetComponent<SignalOnTriggerScribble>().OnTriggerSignal.connect(PropellerSpinComplete).once());
	}

	private void ScribbleUpdateHandler(float scribblePercentComplete)
	{
		Transform parentTrans = m_propeller.transform;
		
		// Each update turns the propeller by 360 degrees times the frame time, which is one turn
		// per second of continuous scribbling.
		parentTrans.localEulerAngles = new Vector3(parentTrans.localEulerAngles.x, parentTrans.localEulerAngles.y + Time.deltaTime * 360f, parentTrans.localEulerAngles.z );

		//Take off SFX
		if(_scribblePercentForSFX >= 0.2f)
		{
			_scribblePercentForSFX = 0f;
			m_soundFx.PlaySoundFXOneShot(m_copterBladeSFX, 0.7f);

			//Play puff cloud of smoke from engine
			m_skyeTakeOffParticles.Play();
		}
		else
		{
			_scribblePercentForSFX += (scribblePercentComplete - _prevScribblePercentComplete);
		}

		//VO if spun past 50%
		if(scribblePercentComplete > .5f && !_mechanicUnderstood)
		{
			MechanicUnderstood();
		}

		_prevScribblePercentComplete = scribblePercentComplete;
	}

	private void MechanicUnderstood()
	{
		_mechanicUnderstood = true;
		GetComponent<PrimatePursuitTutorial1>().Stop();

		m_soundFx.PlaySoundFX(_endGameVO[0], false, 1f, true);
	}

	private void PropellerSpinComplete()
	{
		if(!_active)
			return;
		
		_active = false;
		_inactiveSignaler.Running = false;
		GetComponent<PrimatePursuitTutorial1>().Stop();

		m_scribbleCollider.GetComponent<SignalOnTriggerScribble>().enabled = false;
		m_scribbleCollider.SetActive(false);

		m_soundFx.PlaySoundFXOneShot(m_copterStartupSFX, 0.7f);
		m_soundFx.PlaySoundFX(_endGameVO[1], true);
		m_soundFx.PlaySoundFX(_endGameVO[2], true);

		//Blend into hover
		m_helicopter.GetComponentInChildren<Animator>().SetTrigger("Hover");

		//Spin motor up to high speed (and stay there)
		LeanTween.rotateY(m_propeller, 360 * 30f, 7f).setEase(LeanTweenType.easeInQuad);
		
		// The climb to y = 1.6 starts after 3.5s and takes 2.7s, so EndGame runs about 6.2s after
		// liftoff begins.
		LeanTween.move(m_helicopter, new Vector3(m_helicopter.transform.position.x, 1.6f, m_helicopter.transform.position.z), 2.7f).setEase(LeanTweenType.easeInQuad).setDelay(3.5f).setOnComplete(HelicopterLiftoffComplete);

		m_skyeTakeOffParticles.emissionRate = 21;
		m_skyeTakeOffParticles.loop = true;
		m_skyeTakeOffParticles.Play();
	}

	private void HelicopterLiftoffComplete()
	{
		EndGame();
	}
	
	protected void EndGame()
	{
		// This destroys the ParticleSystem component, not its GameObject.
		GameObject.Destroy(m_skyeTakeOffParticles);

		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();

		_chain.stopAll();
		
		Complete();
	}
	
	protected void HandleInactivity(bool firstTime)
	{
		Debug.Log("PrimatePursuitGame1::HandleInactivity() ");
		// After liftoff starts, inactivity produces no prompt.
		if(!_active)
			return;

		// The signaler is stopped while the prompt and hand graphic play, then started again once
		// the sequence finishes.
		_inactiveSignaler.Running = false;
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO)),
					new CallFunction(()=>{	GetComponent<PrimatePursuitTutorial1>().ShowHandGraphicSequence(); })
				),
				new CallFunction(()=>{
					_inactiveSignaler.Running = true;
				})
			)
		));
	}
}
