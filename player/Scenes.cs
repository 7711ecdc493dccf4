// The scenes the player can build: each creates the scene's objects and wires their fields as the
// scene file would, inside Host.Build, so Awake runs after the wiring.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("TitleScene", () => BuildTitle());
		Host.RegisterScene("LoadingScene", BuildLoading);
	}

	/// The title scene: Ryder's greeting, the play button and the transition to the hub.
	public static TitleScene BuildTitle()
	{
		var sfx = new GameObject("SoundFX");
		sfx.AddComponent<AudioSource>();
		SoundFXPlayer soundFX = sfx.AddComponent<SoundFXPlayer>();

		var ryder = new GameObject("Ryder");
		AudioSource ryderAudio = ryder.AddComponent<AudioSource>();
		var ryderModel = new GameObject("RyderModel");
		ryderModel.transform.SetParent(ryder.transform);
		ryderModel.AddComponent<Animator>();

		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		var play = new GameObject("Play", typeof(RectTransform));
		play.transform.SetParent(canvas.transform);
		Button button = play.AddComponent<Button>();
		ImageBounce bounce = play.AddComponent<ImageBounce>();
		bounce.m_target = (RectTransform)play.transform;

		var privacy = new GameObject("PrivacyMenu");
		privacy.SetActive(false);

		DelayComplete transition = new GameObject("Transition").AddComponent<DelayComplete>();
		transition.m_delay = 1f;
		DelayComplete transitionComplete = new GameObject("TransitionComplete").AddComponent<DelayComplete>();
		transitionComplete.m_delay = 1.5f;

		// The start-up services: build settings read from TelteRexInfo, then promotion, attribution
		// and analytics started on their stand-ins.
		new GameObject("TelteRex", typeof(UpsightInitializer), typeof(MATSampleScript), typeof(DeltaDNAInitializer),
			typeof(OmnitureInitializer), typeof(CrashlyticsInitializer), typeof(TelteRex));

		var root = new GameObject("TitleScene");
		InactiveSignaler inactive = root.AddComponent<InactiveSignaler>();
		inactive.m_listenForTouch = true;
		TitleScene title = root.AddComponent<TitleScene>();
		title.m_playButton = play;
		title.m_soundFX = soundFX;
		title.m_ryder = ryder;
		title.m_ryderAudioSource = ryderAudio;
		title.m_privacyMenu = privacy;
		title.m_transition = transition;
		title.m_transitionComplete = transitionComplete;
		title.m_buttonPressAudioClip = Resources.Load<AudioClip>("Audio/ButtonPress");
		title.m_disableToDisableOnPlay = new GameObject[] { privacy };
		button.onClick.AddListener(title.PlayButtonClickedHandler);
		return title;
	}

	/// The loading scene: its optional frame, and LoadingScene loading the target.
	public static void BuildLoading()
	{
		var frame = new GameObject("Frame");
		LoadingScene loading = new GameObject("LoadingScene").AddComponent<LoadingScene>();
		loading.m_frame = frame;
	}
}
