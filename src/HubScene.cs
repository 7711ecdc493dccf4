/*
 * Runs the hub menu scene. On start it picks one voiced cutscene: a queued expedition line, the
 * first-run or relaunch intro, or the repeat intro. On a return from the map it first flies the
 * camera and m_ryder back in from their end poses. It then hands control to an idle signaller
 * whose ticks alternate map and rewards prompts. Voice lines and prompts run as ActionChain
 * sequences whose handles go to a Disposer, and they are cut short when the rewards panel opens or
 * a button is pressed. Static fields carry state across scene loads: the queued expedition,
 * whether the intro ran, and whether to reverse the camera.
 */
using UnityEngine;
using GAF.Assets;
using GAF.Core;
using GAF.Movieclips;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class HubScene : MonoBehaviour 
{
	public GameObject m_camera;

	public GameObject m_mapButton;
	public GameObject m_rewardsButton;
	public GameObject m_backButton;

	/// <summary>
	/// Duration of the camera tween in both directions; FlyInCamera times m_ryder's slide so it
	/// ends together with this tween.
	/// </summary>
	public float m_animationTime = 3.0f;
	/// <summary>
	/// Pose the camera tweens to when leaving for the map and starts from when flying back in; also
	/// drawn as a yellow gizmo.
	/// </summary>
	public Vector3 m_endCameraPosition;
	public Vector3 m_endCameraRotation;

	public SoundFXPlayer m_soundFx;
	public AudioSource m_ryderAudioSource;

	public TutorialHand m_tutorialHand;

	public GameObject m_ryder;
	/// <summary>
	/// Pose m_ryder slides to when leaving for the map, drawn as a green gizmo.
	/// </summary>
	public Vector3 m_endRyderPosition;
	public Vector3 m_endRyderRotation;
	public float m_ryderSlideTime = 1.0f;

	public PriorityMarkSpinner m_priorityMark;

	public RewardsSubScene m_rewardsSubScene;

	public IntroCutscene m_introCutscene;
	public IntroCutsceneRelaunch m_introCutsceneRelaunch;
	public SubsequentCutscene m_subsequentCutscene;
	public PlayAndComplete m_titleScreenIntro;
	public LookAtTransform[] m_lookAtTransforms;
	public Projector[] m_blobShadows;
	public Transform m_lookTarget;

	public Animator m_ryderAnimator;

	public Material m_transitionMaterial;

	public AudioClip m_buttonPressAudioClip;

	private const string MAP_TAP = "Ryder/ryder_2_7";
	/// <summary>
	/// Indexed by the integer value of queuedExpeditionCutscene, so any queued value must fall in
	/// 0..3 or the lookup throws.
	/// </summary>
	private static string[] expeditionVO = { "Ryder/ryder_11_7", "Ryder/ryder_11_5", "Ryder/ryder_11_6", "Ryder/ryder_11_8" };
	private static string[] INACTIVE_MAP = { "Ryder/ryder_2_6", "Ryder/ryder_5_1" };
	private const string INACTIVE_REWARD = "Ryder/ryder_5_5";
	/// <summary>
	/// One of these clips is picked at random after each map idle prompt.
	/// </summary>
	private static string[] AAROO = { "Chase/chase_3_3", "Everest/everest_3_4", "Marshall/marshall_3_5", "Rocky/rocky_3_6", "Rubble/rubble_3_3", "Skye/skye_3_4", "Zuma/zuma_3_5" };

	public InactiveSignaler m_inactiveSignaller;
	public Transform m_arrowTarget;
	public ParticleSystem m_mapParticleHighlight;

	/// <summary>
	/// PlayScenes treats any negative integer value as nothing queued; CompleteScenes resets it to
	/// NONE after the line plays.
	/// </summary>
	public static WorldNameEnum queuedExpeditionCutscene = WorldNameEnum.NONE;

	/// <summary>
	/// Static, so it lasts across scene loads: once the intro has played, later visits play the
	/// subsequent cutscene instead.
	/// </summary>
	private static bool _bPlayedTutorial = false;
	public static bool comingFromTitle = false;
	/// <summary>
	/// Set through SetReverseOnNextLoad and cleared by the next Start, which then flies the camera
	/// in from the map pose.
	/// </summary>
	private static bool _reverseCameraOnNextLoad = false;

	/// <summary>
	/// Connection to the current cutscene's CompletedSignal, disposed in CompleteScenes so a later
	/// completion cannot call it again.
	/// </summary>
	private SignalConnection _completedSignalConnection;
	protected PlayAndComplete _curIntroPlaying;

	protected Disposer _disposer;

	protected ActionChain _chain;

	/// <summary>
	/// Counts idle signals; odd counts choose the map prompt, even counts the rewards prompt.
	/// </summary>
	protected int _numInactivity = 0;

	protected bool _rewardsOpen;

	void Awake()
	{
		m_transitionMaterial.SetFloat("_Cutoff", 1.0f);

		// Preloads each idle and map-tap voice clip, keyed by its own path, so GetClip can find it
		// later; expedition lines are loaded only when one is queued.
		m_soundFx.LoadAudioClipLocalizable(MAP_TAP, MAP_TAP, 1.0f);
		for (int cnt = 0; cnt < INACTIVE_MAP.Length; cnt++) {
			m_soundFx.LoadAudioClipLocalizable(INACTIVE_MAP[cnt], INACTIVE_MAP[cnt], 1.0f);
		}
		m_soundFx.LoadAudioClipLocalizable(INACTIVE_REWARD, INACTIVE_REWARD, 1.0f);
		for (int cnt = 0; cnt < AAROO.Length; cnt++) {
			m_soundFx.LoadAudioClipLocalizable(AAROO[cnt], AAROO[cnt], 1.0f);
		}

		// Reuses an existing Disposer or ActionChain on this object and adds one only if absent.
		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) {
			_disposer = gameObject.AddComponent<Disposer>();
		}

		_chain = gameObject.GetComponent<ActionChain>();
		if (!_chain) {
			_chain = gameObject.AddComponent<ActionChain>();
		}

		// Idle ticks drive the prompts, and rewards open/close toggle _rewardsOpen and the
		// signaller; the Disposer holds these connections.
		_disposer.connect<bool>(m_inactiveSignaller.InactiveSignal, HandleInactiveSignal);
		_disposer.connect(m_rewardsSubScene.OpenedSignal, RewardsOpened);
		_disposer.connect(m_rewardsSubScene.ClosedSignal, RewardsClosed);

		// When not arriving from the title screen, look-at components snap to m_lookTarget without
		// smoothing, and blob shadow projectors get a far clip of 3.
		if (!comingFromTitle) {
			for (int cnt = 0; cnt < m_lookAtTransforms.Length; cnt++) {
				m_lookAtTransforms[cnt].m_smooth = false;
				m_lookAtTransforms[cnt].Target = m_lookTarget;
			}
			for (int cnt = 0; cnt < m_blobShadows.Length; cnt++) {
				m_blobShadows[cnt].farClipPlane = 3.0f;
			}
		}
	}

	void Start () 
	{
		Upsight.sendContentRequest("hub_screen", false, true, null);

		// Three entry paths: a return from the map flies the camera in and plays the cutscene when
		// that tween completes; an arrival from the title plays the title intro alongside the
		// cutscene; otherwise the cutscene plays at once. Each path clears its static flag.
		if (_reverseCameraOnNextLoad) {
			_reverseCameraOnNextLoad = false;
			FlyInCamera(PlayScenes);
		} else {
			if (comingFromTitle) {
				comingFromTitle = false;
				m_titleScreenIntro.Play();
				PlayScenes();
			} else {
				PlayScenes();
			}
		}

		// The back button appears 0.1 s after start.
		LeanTween.delayedCall(0.1f, EnableBackButton);
	}

	void Update()
	{
		// Escape closes the rewards panel if it is open, otherwise loads TitleScene without the
		// loading frame.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (_rewardsOpen) {
				m_rewardsSubScene.Close();
			} else {
				LoadingScene.LoadScene("TitleScene");
			}
		}
	}

	void EnableBackButton()
	{
		m_backButton.SetActive(true);
	}

	void PlayScenes()
	{
		// Priority order: a queued expedition line first, then the subsequent cutscene once the
		// intro has played, else the intro.
		if ((int)queuedExpeditionCutscene > -1) {
			PlayQueuedExpeditionCutscene();
		} else {
			if (_bPlayedTutorial) {
				PlaySubsequentCutScene();
			} else {
				PlayIntroCutScene();
			}
		}
	}

	void PlayQueuedExpeditionCutscene()
	{
		// Rewards are hidden because CompleteScenes moves straight on to the map once this line
		// ends.
		m_rewardsButton.SetActive(false);

		// Tells MapScene which intro to show when it loads.
		MapScene.introState = MapIntroEnum.PP_EXPEDITION_QUIT;

		string audio = expeditionVO[(int)queuedExpeditionCutscene];
		m_soundFx.LoadAudioClipLocalizable(audio, audio, 1.0f);

		// Sets the talking flag, plays the clip on m_ryder's audio source, clears the flag, then
		// completes; the run handle goes to the Disposer.
		_disposer.add(_chain.run(
			new Sequence(
				new CallFunction(
					() => {
						m_ryderAnimator.SetBool("Talking", true);
					}
				),
				new PlaySound(
					m_ryderAudioSource,
					m_soundFx.GetClip(audio)
				),
				new CallFunction(
					() => {
						m_ryderAnimator.SetBool("Talking", false);
					}
				),
				new CallFunction(CompleteScenes)
			))
		);
	}

	void PlayIntroCutScene()
	{
		MapScene.introState = MapIntroEnum.FIRST_TIME;
		// Set before playing, so a later return to the hub during this run plays the subsequent
		// cutscene.
		_bPlayedTutorial = true;
		if (GlobalSettings.firstHubSceneEver) {
			// Saved with the next scene load, so later launches play the relaunch cutscene.
			GlobalSettings.firstHubSceneEver = false;
			_completedSignalConnection = m_introCutscene.CompletedSignal.connect(CompleteScenes,false);
			_curIntroPlaying = m_introCutscene;
			m_introCutscene.Play();
		} else {
			_completedSignalConnection = m_introCutsceneRelaunch.CompletedSignal.connect(CompleteScenes,false);
			_curIntroPlaying = m_introCutsceneRelaunch;
			m_introCutsceneRelaunch.Play();
		}
	}

	void PlaySubsequentCutScene()
	{
		MapScene.introState = MapIntroEnum.PP_NON_EXPEDITION;
		_completedSignalConnection = m_subsequentCutscene.CompletedSignal.connect(CompleteScenes, false);
		_curIntroPlaying = m_subsequentCutscene;
		m_subsequentCutscene.Play();
	}

	void CompleteScenes()
	{
		// The expedition path never sets this connection, because its completion comes through the
		// chain instead.
		if (_completedSignalConnection != null) {
			_completedSignalConnection.dispose();
			_completedSignalConnection = null;
		}
		// After an expedition line, the queue is cleared and the map transition starts as if the
		// map were tapped; otherwise idle prompts begin.
		if ((int)queuedExpeditionCutscene > -1) {
			queuedExpeditionCutscene = WorldNameEnum.NONE;
			MapButtonClickedHandler();
		} else {
			m_inactiveSignaller.Running = true;
		}
	}

	void RewardsOpened()
	{
		// Idle prompts pause while the panel is open and resume in RewardsClosed.
		m_inactiveSignaller.Running = false;
		// Any idle prompt or intro still playing is cut off so its voice does not talk over the
		// rewards panel.
		_chain.stopAll();
		StopIntroChainActions();
		_rewardsOpen = true;
	}

	void RewardsClosed()
	{
		m_inactiveSignaller.Running = true;
		_rewardsOpen = false;
	}

	void EnableInteraction()
	{
		m_mapButton.GetComponent<UnityEngine.UI.Button>().enabled=true;
		m_rewardsButton.GetComponent<UnityEngine.UI.Button>().enabled=true;
	}

	void DisableInteraction()
	{
		m_mapButton.GetComponent<UnityEngine.UI.Button>().enabled=false;
		m_rewardsButton.GetComponent<UnityEngine.UI.Button>().enabled=false;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(m_endCameraPosition,0.1f);

		Gizmos.color = Color.green;
		Gizmos.DrawSphere(m_endRyderPosition,0.1f);
	}

	public void BackButtonClickedHandler()
	{
		// Cuts the cutscene and voices, locks the buttons, and loads TitleScene with the frame
		// shown.
		StopIntroChainActions();
		DisableInteraction();
		LoadingScene.LoadScene("TitleScene", true);
	}

	public void MapButtonClickedHandler()
	{
		// Idle prompts and running chains stop, the cutscene and its audio are cut, and the
		// buttons lock before the tap line plays and the camera flies out; MoveAniComplete loads
		// MapScene when the camera move ends.
		m_soundFx.PlaySoundFXOneShot(m_buttonPressAudioClip, 1f);
		m_inactiveSignaller.Running = false;
		_chain.stopAll();
		m_priorityMark.EnableSpin();
		StopIntroChainActions();
		DisableInteraction();

		m_soundFx.PlaySoundFX(MAP_TAP,false,1.0f);
		m_backButton.SetActive( false );
		m_rewardsButton.SetActive( false );
		FlyOutCamera( MoveAniComplete );
	}

	void FlyOutCamera( System.Action onComplete )
	{
		// m_ryder slides over m_ryderSlideTime while the camera takes m_animationTime; only the
		// camera move reports completion, so with the defaults (1 s and 3 s) onComplete fires
		// after 3 s.
		LeanTween.move( m_ryder, m_endRyderPosition, m_ryderSlideTime ).setEase( LeanTweenType.easeInOutSine );
		LeanTween.rotate( m_ryder, m_endRyderRotation, m_ryderSlideTime ).setEase( LeanTweenType.easeInOutSine );

		LeanTween.move( m_camera, m_endCameraPosition, m_animationTime ).setEase( LeanTweenType.easeInOutSine )
			.setOnComplete( onComplete );
		LeanTween.rotate( m_camera, m_endCameraRotation, m_animationTime ).setEase( LeanTweenType.easeInOutSine );
	}

	void FlyInCamera( System.Action onComplete )
	{
		// Move Home
		Vector3 endRyderPosition = m_ryder.transform.position;
		// The current scene poses are remembered as targets, then both objects jump to the
		// map-side end poses and tween back.
		Vector3 endRyderRotation = m_ryder.transform.rotation.eulerAngles;

		m_ryder.transform.position = m_endRyderPosition;
		m_ryder.transform.rotation = Quaternion.Euler( m_endRyderRotation );

		// Go back
		LeanTween.move( m_ryder, endRyderPosition, m_ryderSlideTime ).setDelay( m_animationTime - m_ryderSlideTime );
		// m_ryder waits m_animationTime - m_ryderSlideTime so its slide ends with the camera: with
		// 3 s and 1 s it starts at 2 s and ends at 3 s.
		LeanTween.rotate( m_ryder, endRyderRotation, m_ryderSlideTime ).setEase( LeanTweenType.easeInOutSine )
			.setDelay( m_animationTime - m_ryderSlideTime );

		// Move Home
		Vector3 endCameraPosition = m_camera.transform.position;
		Vector3 endCameraRotation = m_camera.transform.rotation.eulerAngles;

		// The camera snaps to the map pose and tweens back over m_animationTime; onComplete fires
		// when its position tween ends.
		m_camera.transform.position = m_endCameraPosition;
		m_camera.transform.rotation = Quaternion.Euler( m_endCameraRotation );

		// Go back
		LeanTween.move( m_camera, endCameraPosition, m_animationTime ).setEase( LeanTweenType.easeInOutSine )
			.setOnComplete( onComplete );
		LeanTween.rotate( m_camera, endCameraRotation, m_animationTime ).setEase( LeanTweenType.easeInOutSine );
	}

	void MoveAniComplete()
	{
		// Loads MapScene through LoadingScene with the frame shown.
		LoadingScene.LoadScene("MapScene", true);
	}

	public static void SetReverseOnNextLoad(bool value = true)
	{
		// Read and cleared by the next HubScene Start.
		_reverseCameraOnNextLoad = value;
	}

	private void StopIntroChainActions()
	{
		// Stops the current cutscene if there is one, then silences both audio sources and hides
		// the tutorial hand, so it also works when nothing is playing.
		if (_curIntroPlaying) {
			_curIntroPlaying.Stop(false);
			_curIntroPlaying = null;
		}
		m_soundFx.m_audioSource.Stop();
		m_ryderAudioSource.Stop();
		m_tutorialHand.gameObject.SetActive(false);
	}

	protected void HandleInactiveSignal(bool first)
	{
		_numInactivity++;

		// The first tick (count 1) gives a map prompt, the second a rewards prompt, the third a
		// map prompt again, and so on.
		bool isMap = _numInactivity % 2 == 1;

		Sequence seq = null;

		// Even ticks fall back to the map prompt when GlobalSettings.HasReward() is false, but
		// only odd ticks add the howl.
		if (isMap || !GlobalSettings.HasReward()) {
			SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(),
				m_arrowTarget.position,
				null
			);
			// The voice line and the particle highlight start together.
			seq = new Sequence(
				new Parallel(
					new PlaySound(
						m_ryderAudioSource,
						m_soundFx.GetClip(INACTIVE_MAP[Random.Range(0, INACTIVE_MAP.Length)])
					),
					new CallFunction(
						()=>{
							m_mapParticleHighlight.Play();
						}
					)
				)
			);
		} else {
			// Ryder_5_5
			seq = new Sequence(
				new Parallel(
					new PlaySound(
						m_ryderAudioSource,
						m_soundFx.GetClip(INACTIVE_REWARD)
					),
					new CallFunction(
						m_rewardsButton.GetComponent<ImagePulse>().Pulse
					)
				)
			);
		}

		if (isMap) {
			// Play aroo on alternate inactive state, if map inactive state was selected
			seq.add(
				new PlaySound(
					m_soundFx.m_audioSource,
					m_soundFx.GetClip(AAROO[Random.Range(0, AAROO.Length)])
				)
			);
		}

		// Re-enables the idle signaller as the last step, once the voice and any howl have
		// finished.
		seq.add(
			new CallFunction(
				() => {
					m_inactiveSignaller.Running = true;
				}
			)
		);

		// The handle to the running chain goes to the Disposer.
		_disposer.add(_chain.run(seq));
	}
}
