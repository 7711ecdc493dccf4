/*
 * Runs the zipline finale. A successful line draw fires the zipline, plays a chain of voice lines
 * and completes the game, while a failed draw plays a hint. Awake loads voice clips and gets or
 * adds the shared Disposer and ActionChain; Play then arms the inactivity prompt and the line-draw
 * signals. The public JumpAndZip and ShowCamera3 drive the outro timeline: JumpAndZip schedules
 * SwitchToScene2, which schedules NecklaceThrown, which schedules NecklaceLanded, each through
 * LeanTween.delayedCall.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class MonkeyBusinessGame2 : PlayAndComplete
{
	////////////////////////////////////////////////////////////////
	// CONSTANTS
	////////////////////////////////////////////////////////////////

	public CameraPathAnimator m_outroCameraPath1;
	public CameraPathAnimator m_outroCameraPath2;

	public RaycastLineDraw m_lineDrawSetup;

	public Camera m_cameraScene1;
	public Camera m_cameraScene2;
	public Camera m_cameraScene3;

	public Animator m_templeSceneAnimator;

	public SoundFXPlayer m_soundFx;

	public AudioClip m_launchSFX;
	public AudioClip m_attachedSFX;
	public AudioClip m_mandyJumpSFX;
	public AudioClip m_mandyThrowNecklaceSFX;
	public AudioClip m_necklaceLandOnIdolSFX;

	public AudioSource m_ziplineAudioSource;

	public ParticleSystem m_successParticles;
	public ParticleSystem m_necklaceParticles;

	public GameObject m_tutorialArrow;

	/// <summary>
	/// Index 0 plays when the zipline fires, and indexes 1 to 4 play in order in ZiplineAttached.
	/// </summary>
	private string[] _endGameVO = new string[]{"Chase/chase_94_1", "Chase/chase_94_3","Chase/chase_94_4","Chase/chase_94_5","Chase/chase_94_7"};
	private static string[] _outsideTheLineVO = new string[]{"Chase/chase_94_6b"};

	private const string _inactiveVO = "Chase/chase_94_6";


	////////////////////////
	// SIGNALS
	////////////////////////
	
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal{get{return _endTutorialSignal;}}
	

	
	////////////////////////////////////////////////////////////////
	// CACHE
	////////////////////////////////////////////////////////////////
	
	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _inactivityRunning;
	protected bool _active;
	protected bool _rewardEarned = true;


	private void Awake()
	{
		////////////////////////
		// Load clips
		////////////////////////

		for(int i = 0; i < _endGameVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_endGameVO[i], _endGameVO[i]);
		}

		for(int i = 0; i < _outsideTheLineVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_outsideTheLineVO[i], _outsideTheLineVO[i]);
		}

		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO);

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

		//set up props and fx
		m_necklaceParticles.gameObject.SetActive(false);

		// Must already be on this object, because Play and the handlers use it without a null
		// check.
		_inactiveSignaler = this.gameObject.GetComponent<InactiveSignaler>();
	}//..	Awake	
	
	public override void Play()
	{
		Debug.Log("GAME 1 START");

		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;

		m_lineDrawSetup.gameObject.SetActive(true);
		_disposer.connect(m_lineDrawSetup.lineDrawSuccessSignal, ShootZipline);
		_disposer.connect(m_lineDrawSetup.lineDrawFailureSignal, OutsideTheLines);
	}//..	Play

	protected void ShootZipline()
	{
		_endTutorialSignal.emit();

		// The draw succeeded, so the inactivity prompt is disarmed, and stopAll cancels any prompt
		// chain still running before the arrow fade starts.
		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();

		GetComponent<MonkeyBusinessTutorial2>().Stop();

		_chain.stopAll();

		_disposer.add(_chain.run(
			new Sequence(
				new CanvasGroupAlphaTo(m_tutorialArrow, 0.0f, 0.25f)
			)
		));

		m_soundFx.PlaySoundFX(_endGameVO[0], false);

		//remove line draw mechanic
		GameObject.Destroy(m_lineDrawSetup);

		//launch zipline of screen
		m_soundFx.PlaySoundFXOneShot(m_launchSFX);
		m_templeSceneAnimator.SetTrigger("ZiplineFire");

		// The attach effects follow 0.5 s after the fire trigger.
		LeanTween.delayedCall(0.5f, ZiplineAttached);
	}//..	END ShootZipline

	protected void ZiplineAttached()
	{
		m_successParticles.Play();
		m_soundFx.PlaySoundFXOneShot(m_attachedSFX);

		// A 0.4 s pause, the four remaining voice lines one after another, a 0.5 s pause, then
		// EndGame.
		_disposer.add(_chain.run(
			new Sequence(				
				new Delay(0.4f)
				, new PlaySound(m_soundFx.GetClip(_endGameVO[1]))
				, new PlaySound(m_soundFx.GetClip(_endGameVO[2]))	
				, new PlaySound(m_soundFx.GetClip(_endGameVO[3]))
				, new PlaySound(m_soundFx.GetClip(_endGameVO[4]))
				, new Delay(0.5f)
				, new CallFunction(EndGame)
			)
		));
	}//..	END ZiplineAttached

	public void JumpAndZip()
	{
		m_ziplineAudioSource.Play();

		// Volume rises from 0 to 1 over 1 s, starting 1.1 s in. Timeline from this call:
		// SwitchToScene2 at 3.5 s, NecklaceThrown at 4.5 s, landing sound at 4.8 s, and the volume
		// fading to 0 from 5.0 s to 5.6 s.
		LeanTween.value(m_ziplineAudioSource.gameObject, 0.0f, 1.0f, 1).setDelay(1.1f).setOnUpdate(
			delegate(float val){
				m_ziplineAudioSource.volume = val;
			});

		LeanTween.delayedCall(3.5f, SwitchToScene2);
	}//..	END JumpAndZip


	protected void SwitchToScene2()
	{
		m_soundFx.PlaySoundFXOneShot(m_mandyJumpSFX);
		m_outroCameraPath1.gameObject.SetActive(true);

		m_outroCameraPath1.Play();

		m_cameraScene2.gameObject.SetActive(true);
		m_cameraScene1.gameObject.SetActive(false);

		LeanTween.delayedCall(1f, NecklaceThrown);
	}//..	END SwitchToScene2

	public void ShowCamera3()
	{
		// Hands over from the first camera path to the second and swaps the scene 2 camera for the
		// scene 3 camera.
		m_outroCameraPath1.Stop();
		m_outroCameraPath2.Play();

		m_cameraScene3.gameObject.SetActive(true);
		m_cameraScene2.gameObject.SetActive(false);

		m_necklaceParticles.gameObject.SetActive(true);
	}//..	END ShowCamera3

	protected void NecklaceThrown()
	{
		// The fade starts 0.5 s in and lasts 0.6 s, so the landing sound at 0.3 s plays before the
		// zipline volume drops.
		LeanTween.value(m_ziplineAudioSource.gameObject, 1.0f, 0.0f, 0.6f).setDelay(0.5f).setOnUpdate(
			delegate(float val){
				m_ziplineAudioSource.volume = val;
			});
						
		LeanTween.delayedCall(0.3f, NecklaceLanded);
	}//..	END NecklaceThrown

	protected void NecklaceLanded()
	{
		m_soundFx.PlaySoundFXOneShot(m_necklaceLandOnIdolSFX);
	}//..	END NecklaceLanded

	protected void PlayOutro()
	{

	}//..	END PlayOutro

	protected void EndGame()
	{
		// Stops any running chain before reporting completion.
		_chain.stopAll();
		Complete();
	}//..	END EndGame
	
	protected void OutsideTheLines()
	{
		_endTutorialSignal.emit();

		// The hint is suppressed while the inactivity prompt runs, so the two lines do not
		// overlap.
		if(!_inactivityRunning)
		{
			m_soundFx.PlayRandomFX(_outsideTheLineVO, true);
		}
	}//..	END OutsideTheLines

	
	protected void HandleInactivity(bool firstTime)
	{
		// Pauses the signaler and marks the prompt as running until the voice line and the hand
		// hint have finished, then re-arms both.
		_inactiveSignaler.Running = false;
		_inactivityRunning = true;

		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO))
					, new CallFunction(
						delegate(){
							GetComponent<MonkeyBusinessTutorial2>().ShowHandGraphicSequence();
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
}//..	END MonkeyBusinessGame2
