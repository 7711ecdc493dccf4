/*
 * Drives a two-part minigame that alternates between a reload step, where the player traces a
 * circular trail, and a shoot step, where taps on m_game2Tappable fire a tennis ball at the next
 * of m_game2Targets. Awake wires all signals and calls PlayIntro. The intro waits for the camera
 * animation, and play then cycles from BeginMechanic1 to Mechanic1Complete, BeginMechanic2,
 * OnTappedShot and Mechanic2Complete until every target is hidden, which calls GameCompleted.
 * _numTaps, counted in LaunchBall, decides when a shooting round ends and when Skye appears. Two
 * InactiveSignaler components, index 0 for reloading and index 1 for shooting, run only while
 * their step is active.
 */
using System;
using com.bravavel.util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.bravavel.ActionChain;

public class UpPupAndAwayGameController : MonoBehaviour
{
	/// <summary>
	/// Clip paths also serve as their keys in m_soundFx, used by both GetClip and PlaySoundFX.
	/// </summary>
	private const string END_GAME = "Chase/chase_69_7";
	private const string TUT1_VO1 = "Ryder/ryder_66_1";
	private const string RELOAD_AGAIN = "Chase/chase_67_4";
	private const string RELOAD_COMPLETE = "Chase/chase_67_8";
	private const string RELOAD_SHOOT_INTRO1 = "Chase/chase_67_9";
	private const string RELOAD_SHOOT_INTRO2 = "Chase/chase_67_10";
	private const string SHOOT_ENCOURAGE_1 = "Chase/chase_69_1";
	private const string SHOOT_ENCOURAGE_2 = "Chase/chase_69_2";
	private const string SHOOT_ENCOURAGE_3 = "Chase/chase_69_3";
	private const string SHOOT_ENCOURAGE_4 = "Chase/chase_69_4";
	private const string RELOAD_INACTIVITY = "Chase/chase_67_7";
	private const string SHOOT_INACTIVITY = "Chase/chase_69_6";
	private const string SKYE_INTRO = "Chase/chase_69_8";
	private const string SKYE_SHOOT = "Chase/chase_69_9";
	private const string SKYE_CATCH = "Skye/skye_69_10";
	
	public SoundFXPlayer m_soundFx;

	private Disposer _disposer;
	
	private ActionChain _chain;
	public UpPupAndAwayGameTutorial1 m_tutorial1;
	public UpPupAndAwayGameTutorial2 m_tutorial2;
	
	public GameObject[] m_game2Targets = new GameObject[8];
	public GameObject m_scribbler;
	public Image m_trailCircular;
	public GameObject m_chasePoseShoot;
	public GameObject m_chasePoseReload;
	public GameObject m_skyePose;
	public GameObject m_game2Tappable;
	public GameObject m_floatOrigin;
	public GameObject m_skyeBall;
	public GameObject m_chickaletta;

	/// <summary>
	/// Stays false until the first reload finishes; it gates the first-time and repeat-only steps
	/// in BeginMechanic1 and Mechanic1Complete.
	/// </summary>
	private bool _tutComplete;
	
	/// <summary>
	/// Holds Time.time of the last launch, set in LaunchBall; OnTappedShot compares against it to
	/// space out shots.
	/// </summary>
	private float _timeSinceLastTap;
	/// <summary>
	/// Counts balls launched, including the one sent at Skye.
	/// </summary>
	private int _numTaps;
	
	private int _curTargetIndex;
	
	private bool _skyeTapped;

	/// <summary>
	/// Seconds left before Update mutes the scribble sound; ScribbleTrigger refills it to 0.1.
	/// </summary>
	private float _pitchTimeLeft;

	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable (END_GAME, END_GAME, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (TUT1_VO1, TUT1_VO1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (RELOAD_COMPLETE, RELOAD_COMPLETE, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (RELOAD_AGAIN, RELOAD_AGAIN, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable (RELOAD_SHOOT_INTRO1, RELOAD_SHOOT_INTRO1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (RELOAD_SHOOT_INTRO2, RELOAD_SHOOT_INTRO2, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable (SHOOT_ENCOURAGE_1, SHOOT_ENCOURAGE_1, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SHOOT_ENCOURAGE_2, SHOOT_ENCOURAGE_2, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SHOOT_ENCOURAGE_3, SHOOT_ENCOURAGE_3, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SHOOT_ENCOURAGE_4, SHOOT_ENCOURAGE_4, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable (SKYE_INTRO, SKYE_INTRO, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SKYE_SHOOT, SKYE_SHOOT, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SKYE_CATCH, SKYE_CATCH, 1.0f);
		
		m_soundFx.LoadAudioClipLocalizable (RELOAD_INACTIVITY, RELOAD_INACTIVITY, 1.0f);
		m_soundFx.LoadAudioClipLocalizable (SHOOT_INACTIVITY, SHOOT_INACTIVITY, 1.0f);
		
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();

		m_game2Tappable.GetComponent<RapidTapTracker>().tappedSignal.connect(OnTappedShot);
		m_skyePose.transform.FindChild("SkyeTappable").GetComponent<RapidTapTracker>().tappedSignal.connect(OnSkyeTapped, true);
		m_game2Tappable.GetComponent<BoxCollider2D>().enabled = false;
		m_skyePose.SetActive(false);
		
		transform.GetComponents<InactiveSignaler>()[0].InactiveSignal.connect(PlayInactivity1);
		transform.GetComponents<InactiveSignaler>()[1].InactiveSignal.connect(PlayInactivity2);
		
		// Both inactivity timers start stopped; each Begin method switches on the timer for its
		// step, and the matching Complete method switches it off.
		transform.GetComponents<InactiveSignaler>()[0].Running = false;
		transform.GetComponents<InactiveSignaler>()[1].Running = false;
		
		// Tracing stays off until BeginMechanic1 enables it, and ScribbleTrigger ignores signals
		// while the component is disabled.
		m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled = false;

		PlayIntro();
	}

	/// <summary>
	/// Only the first tap counts, guarded by _skyeTapped. It records the HighFlyingFetch reward and
	/// launches a ball 0.3 above Skye with no pop effect. It then runs the two Skye voice lines
	/// back to back, in parallel with an animation that slows Skye to 0.1 speed, shows m_skyeBall
	/// and restores speed after one second, and fades to the fly-away state two seconds later.
	/// </summary>
	public void OnSkyeTapped()
	{
		Debug.Log("SKYE WAS TAPPED");
		if(!_skyeTapped)
		{
			
			if(GlobalSettings.rewardEarnedState[RescueRewards.HighFlyingFetch] != true || 
			   GlobalSettings.rewardEarnedState[RescueRewards.HighFlyingFetch] == null)
			{
				GlobalSettings.rewardEarnedState[RescueRewards.HighFlyingFetch] = true;
			}

			
			
			_skyeTapped = true;
			LaunchBall(new Vector3(m_skyePose.transform.position.x, m_skyePose.transform.position.y + 0.3f, m_skyePose.transform.position.z), false);
			transform.GetComponent<AudioSource>().PlayDelayed(1.0f);
			_disposer.add(_chain.run(new Parallel(new Sequence(new PlaySound(m_soundFx.GetClip(SKYE_SHOOT), 1.0f),
			                                                   new PlaySound(m_soundFx.GetClip(SKYE_CATCH), 1.0f)),
			                                      new Sequence(new CallFunction(delegate()
			{
				m_skyePose.GetComponent<Animator>().speed = 0.1f;
			}),
			                                                   new Delay(1.0f), 
			                                                   new CallFunction(delegate (){
				m_skyeBall.SetActive(true);
				m_skyePose.GetComponent<Animator>().speed = 1;
			}), 
			                                                   new Delay(2.0f),
			                                                   new CallFunction(delegate() {
				m_skyePose.GetComponent<Animator>().CrossFade("UpPupAndAwaySkyeFlyAway", 0.2f);
			})))));
		}
	}

	/// <summary>
	/// A tap fires only if the tracker's timeSinceLastTap exceeds the last launch time plus 1.5 s.
	/// curIndex is copied before LaunchBall advances _curTargetIndex, so the callback one second
	/// later hides the target the ball was aimed at. That callback sinks m_floatOrigin by 0.425,
	/// plays a random encouragement line and counts hidden targets. When all targets are hidden, it
	/// disables tapping, lands the float and calls GameCompleted.
	/// </summary>
	public void OnTappedShot()
	{
		if(m_game2Tappable.GetComponent<RapidTapTracker>().timeSinceLastTap > _timeSinceLastTap + 1.5f)
		{
			Debug.Log ("TAPPED SHOT");
			int curIndex = _curTargetIndex;
			_disposer.add(_chain.run(new Sequence(new Delay(1.0f), 
			                                      new CallFunction(delegate {
				
				m_game2Targets[curIndex].GetComponent<SkinnedMeshRenderer>().enabled = false;
				LeanTween.moveLocalY(m_floatOrigin, m_floatOrigin.transform.localPosition.y - 0.425f, 1).setEase(LeanTweenType.easeOutElastic);
				
				// Random.Range with int bounds excludes the upper bound, so cases 0 to 3 cover
				// every result.
				switch(UnityEngine.Random.Range(0, 4))
				{
				case 0:
					m_soundFx.PlaySoundFX(SHOOT_ENCOURAGE_1);
					break;
				case 1:
					m_soundFx.PlaySoundFX(SHOOT_ENCOURAGE_2);
					break;
				case 2:
					m_soundFx.PlaySoundFX(SHOOT_ENCOURAGE_3);
					break;
				case 3:
					m_soundFx.PlaySoundFX(SHOOT_ENCOURAGE_4);
					break;
				}
				
				
				int numHit = 0;
				for(int i = 0; i < m_game2Targets.Length; i++)
				{
					if(!m_game2Targets[i].GetComponent<SkinnedMeshRenderer>().enabled)
					{
						numHit++;
					}
				}
				
				if(numHit == m_game2Targets.Length)
				{
					m_game2Tappable.GetComponent<BoxCollider2D>().enabled = false;
					m_floatOrigin.transform.FindChild("Float").GetComponent<Animator>().CrossFade("UpPupAndAwayFloatLand", 0.1f);
					GameCompleted();
				}
			}))));
			LaunchBall(NextTargetTransform());

			// A launch that brings _numTaps to a multiple of 3 other than 9 ends the round.
			// Example: launches 3 and 6 end rounds but 9 does not, so with eight targets the third
			// round runs until the last target is hidden.
			if(_numTaps != 9 && _numTaps % 3 == 0)
			{
				Mechanic2Complete();
			}
		}
	}

	/// <summary>
	/// Fires when the reload step sees no activity: it sets the signaler running again, then plays
	/// the reload reminder and the tutorial's inactive cue.
	/// </summary>
	private void PlayInactivity1(bool firstTime)
	{
		Debug.Log("Inactive 1 : " + firstTime);
		transform.GetComponents<InactiveSignaler>()[0].Running = true;
		
		m_soundFx.PlaySoundFX(RELOAD_INACTIVITY);
		m_tutorial1.PlayInactive();
	}
	
	private void PlayInactivity2(bool firstTime)
	{
		Debug.Log("Inactive 2 : " + firstTime);
		transform.GetComponents<InactiveSignaler>()[1].Running = true;
		m_soundFx.PlaySoundFX(SHOOT_INACTIVITY);
		m_tutorial2.PlayInactive();
	}

	/// <summary>
	/// Spawns a projectile at a fixed launch point and sends it at target. Because _numTaps and
	/// _timeSinceLastTap are updated here, every launch, Skye's included, counts toward round ends
	/// and shot spacing.
	/// </summary>
	private void LaunchBall(Vector3 target, bool popEffect = true)
	{

		m_chasePoseShoot.transform.GetComponent<AudioSource>().Play();
		GameObject launchedTennisBall = Instantiate(Resources.Load<GameObject>("TennisBall_Projectile"), new Vector3(-5.58f, 5.974f, -1.883f), Quaternion.identity) as GameObject;
		launchedTennisBall.GetComponent<TennisBallProjectile>().Launch(target, popEffect);
		_numTaps++;
		_timeSinceLastTap = Time.time;
	
		
		m_chasePoseShoot.transform.FindChild("ChaseLauncher").GetComponent<Animator>().CrossFade("Launcher_Fire", 0.1f);
	}

	/// <summary>
	/// Returns the current target's position and advances the index. Once the index has passed the
	/// end, it resets to 0 and returns the first target without advancing.
	/// </summary>
	public Vector3 NextTargetTransform()
	{
		if(_curTargetIndex < m_game2Targets.Length)
		{
			Vector3 vec = m_game2Targets[_curTargetIndex].transform.position;
			_curTargetIndex++;
			
			return vec;
		}
		else
		{
			_curTargetIndex = 0;
			return m_game2Targets[_curTargetIndex].transform.position;
		}
	}

	void SetArrowCircularAlpha(float val)
	{
		m_trailCircular.color = new Color(1, 1, 1, val);
	}
	
	/// <summary>
	/// once() limits the subscription to a single camera animation completion, which starts
	/// PlayIntro2.
	/// </summary>
	void PlayIntro()
	{
		_disposer.add(Camera.main.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(PlayIntro2).once());
	}
	
	void PlayIntro2()
	{
		// Runs three tracks in parallel: the intro voice line, the launcher deploy followed a
		// second later by its base, and IntroComplete at 0.5 s, which does not wait for the other
		// tracks.
		_disposer.add(_chain.run(new Parallel(new PlaySound(m_soundFx.GetClip(TUT1_VO1), 1.0f),
		                                      new Sequence(new CallFunction(delegate {
			m_chasePoseReload.transform.FindChild("ChaseLauncher").GetComponent<Animator>().CrossFade("Launcher_Deploy", 0.1f);
		}),
		                                                   new Delay(1), 
		                                                   new CallFunction(delegate {
			m_chasePoseReload.transform.FindChild("ChaseLauncher").transform.FindChild("Launcher_Base").gameObject.SetActive(true);
		})), 
		                                      new Sequence(new Delay(0.5f),
		                                                   new CallFunction(IntroComplete)))));
	}

	void IntroComplete()
	{
		Debug.Log("INTRO COMPLETE");
		PlayTutorial1();
	}
	
	void PlayTutorial1()
	{
		m_tutorial1.Play();
		m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled = true;
		// Both signals are connected through the Disposer, and the component is then disabled
		// again, so tracing is ignored until BeginMechanic1 re-enables it 1.75 s later.
		_disposer.connect(m_scribbler.GetComponent<SignalOnTriggerScribble>().OnTriggerSignal, Mechanic1Complete);
		_disposer.connect(m_scribbler.GetComponent<SignalOnTriggerScribble>().OnScribbleSignal, ScribbleTrigger);
		m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled = false;
		BeginMechanic1();
	}
	
	/// <summary>
	/// Each scribble signal unmutes the sound for 0.1 s and maps pcnt to pitch; for example, pcnt
	/// 0.4 gives 0.4 × 2.5 + 1.5 = 2.5.
	/// </summary>
	public void ScribbleTrigger(float pcnt)
	{
		if(m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled)
		{
			_pitchTimeLeft = 0.1f;
			m_scribbler.GetComponent<AudioSource>().mute = false;
			m_scribbler.GetComponent<AudioSource>().pitch = pcnt * 2.5f + 1.5f;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts the 0.1 s window down and then mutes, so the sound plays only while scribble
		// signals keep arriving.
		if(_pitchTimeLeft > 0)
		{
			_pitchTimeLeft -= Time.deltaTime;
		}
		else
		{
			m_scribbler.GetComponent<AudioSource>().mute = true;
		}
	}
	
	/// <summary>
	/// Starts a reload round. Repeat rounds, once _tutComplete is set, redeploy the launcher,
	/// restore the scribble volume that Mechanic1Complete zeroed, and play the reload-again line.
	/// In parallel, the trail fades in over one second, and tracing is enabled 1.75 s after the
	/// start.
	/// </summary>
	void BeginMechanic1()
	{
		transform.GetComponents<InactiveSignaler>()[0].Running = true;
		
		if(_tutComplete)
		{
			m_chasePoseReload.transform.FindChild("ChaseLauncher").GetComponent<Animator>().CrossFade("Launcher_Deploy", 0.1f);
		}
		
		Debug.Log("UpPupAndAwayGameController::BeginMechanic1() ");
		_disposer.add(_chain.run(new Parallel(new Sequence(new Delay(0.75f), 
		                                       new CallFunction(delegate {
			
			if(_tutComplete)
			{
				m_scribbler.GetComponent<AudioSource>().volume = 1f;
				m_chasePoseReload.transform.FindChild("ChaseLauncher").transform.FindChild("Launcher_Base").gameObject.SetActive(true);
			}
			
		}), new Delay(1), 
		                                                  new CallFunction(delegate {
			m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled = true;
		})), new Sequence(new PlayLTween(LeanTween.value(m_trailCircular.gameObject, SetArrowCircularAlpha, 0, 1, 1)), 
		                  new Delay(0.1f), 
		                  new CallFunction(delegate {
			if(_tutComplete)
			{
				m_soundFx.PlaySoundFX(RELOAD_AGAIN);
			}
		})))));
		
	}
	
	/// <summary>
	/// Ends a reload round: it mutes the scribble, stops the reload timer, fades out the trail,
	/// plays the reload animation and line, and moves the camera to the shooting view. Shooting
	/// starts 0.5 s later. Skye appears when exactly six balls have been launched, and tutorial 2
	/// plays only after the first reload.
	/// </summary>
	void Mechanic1Complete()
	{
		
		m_scribbler.GetComponent<AudioSource>().volume = 0;
		transform.GetComponents<InactiveSignaler>()[0].Running = false;
		Debug.Log("CmonCaliGameController::Mechanic1Complete() ");
		_disposer.add(_chain.run(new Sequence(new CallFunction(delegate {
			LeanTween.value(m_trailCircular.gameObject, SetArrowCircularAlpha, 1, 0, 1);
			m_chasePoseReload.transform.FindChild("ChaseLauncher").GetComponent<Animator>().CrossFade("Launcher_Reload", 0.1f);
			m_chasePoseReload.transform.GetComponent<AudioSource>().Play();
		}), new PlaySound(m_soundFx.GetClip(RELOAD_COMPLETE)),
		                                      new CallFunction(delegate {
			Camera.main.GetComponent<Animator>().CrossFade("UpPupAndAwayCameraTransitionChaseShoot", 0.1f);
		}),
		                                      new Delay(0.5f), 
		                                      new CallFunction(delegate {
			
			if(_numTaps == 6)
			{
				m_skyePose.SetActive(true);
				m_skyePose.GetComponent<Animator>().Play("UpPupAndAwaySkyeTransitionIn");
				m_skyePose.transform.GetComponent<AudioSource>().Play();
			}
			
			m_chasePoseShoot.transform.FindChild("ChaseLauncher").GetComponent<Animator>().Play("Launcher_Reload_Idle");
			if(!_tutComplete)
			{
				_tutComplete = true;
				m_tutorial2.Play();
			}
			
			BeginMechanic2();
		}))));
	}
	
	void BeginMechanic2()
	{
		Debug.Log("UpPupAndAwayGameController::BeginMechanic2() ");
		transform.GetComponents<InactiveSignaler>()[1].Running = true;
		
		// Six launches is the same check Mechanic1Complete uses to show Skye, so the Skye intro
		// replaces the usual random line.
		if(_numTaps == 6)
		{
			m_soundFx.PlaySoundFX(SKYE_INTRO);
		}
		else
		{
			switch(UnityEngine.Random.Range(0, 2))
			{
			case 0:
				m_soundFx.PlaySoundFX(RELOAD_SHOOT_INTRO1);
				break;
			case 1:
				m_soundFx.PlaySoundFX(RELOAD_SHOOT_INTRO2);
				break;
			}
		}
		
		
		m_game2Tappable.GetComponent<BoxCollider2D>().enabled = true;
	}
	
	/// <summary>
	/// Closes a shooting round: it disables tapping, then after one second plays the chick jump and
	/// moves the camera to the reload view. After a further 0.5 s it redeploys the launcher and
	/// starts the next reload round.
	/// </summary>
	void Mechanic2Complete()
	{
		transform.GetComponents<InactiveSignaler>()[1].Running = false;
		m_game2Tappable.GetComponent<BoxCollider2D>().enabled = false;
		Debug.Log("UpPupAndAwayGameController::Mechanic2Complete() ");
		_disposer.add(_chain.run(new Sequence(new CallFunction(delegate {
		}),
		                                      new Delay(1.0f),
		                                      new CallFunction(delegate {
			m_chickaletta.GetComponent<Animator>().CrossFade("Chick_Jump_up", 0.1f);
			
			Camera.main.GetComponent<Animator>().CrossFade("UpPupAndAwayCameraTransitionChaseReload", 0.1f);
		}),
		                                                    new Delay(0.5f), 
		                                      new CallFunction(delegate {
			m_chasePoseReload.transform.FindChild("ChaseLauncher").GetComponent<Animator>().Play("Launcher_Deploy");
			BeginMechanic1();
		}))));
	}
	
	/// <summary>
	/// Waits 1.25 s, plays the end line, waits 0.75 s more, then loads the results scene.
	/// </summary>
	void GameCompleted()
	{
		_disposer.add(_chain.run(new Sequence(new Delay(1.25f),
		                                      new PlaySound(m_soundFx.GetClip(END_GAME)),
		                                      new Delay(0.75f),
		                                      new CallFunction(delegate {
			LoadingScene.LoadScene("ResultsScene");
		}))));
	}
	
	
}
