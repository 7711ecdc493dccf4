using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Issue 7: the hub (cutscene choice, idle prompts, map / back) and its rewards gallery.
public class HubSceneTests : GameTest
{
	/// The hub scene's objects a test drives or looks at.
	class Hub
	{
		public HubScene hub;
		public RewardsSubScene gallery;
		public RescueRewardSelector[] slots;
		public SoundFXPlayer sfx;
		public AudioSource ryder;
		public Button map, rewards, back, left, right, close;
		public ParticleSystem mapHighlight;
		public Material notEarned;
	}

	static Hub s_hub;

	/// The gallery's slots: earned, unearned, locked (never played) and an empty slot.
	static readonly RescueRewards[] Gallery = { RescueRewards.SuperSub, RescueRewards.IcySliders, RescueRewards.ZoominZuma, RescueRewards.None };

	public HubSceneTests()
	{
		// The hub's statics outlive a scene, as they do in one run of the game: start each test
		// as a fresh launch.
		HubScene.queuedExpeditionCutscene = WorldNameEnum.NONE;
		HubScene.comingFromTitle = false;
		HubScene.SetReverseOnNextLoad(false);
		NewLaunch();
		MapScene.introState = MapIntroEnum.LEVEL_COMPLETE;
		Host.RegisterScene("HubScene", () => s_hub = BuildHub());
		Host.RegisterScene("LoadingScene", Scenes.BuildLoading);
	}

	static void NewLaunch()
	{
		typeof(HubScene).GetField("_bPlayedTutorial", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	static Hub BuildHub()
	{
		var h = new Hub();
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var sfxGo = new GameObject("SoundFX");
		AudioSource main = sfxGo.AddComponent<AudioSource>();
		h.sfx = sfxGo.AddComponent<SoundFXPlayer>();
		h.sfx.m_audioSource = main;
		var ryder = new GameObject("Ryder");
		h.ryder = ryder.AddComponent<AudioSource>();
		Animator ryderAnimator = ryder.AddComponent<Animator>();

		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		Func<string, Transform, GameObject> ui = (n, parent) => {
			var go = new GameObject(n, typeof(RectTransform));
			go.transform.SetParent(parent);
			return go;
		};
		Func<string, Transform, Button> button = (n, parent) => {
			Button b = ui(n, parent).AddComponent<Button>();
			b.gameObject.AddComponent<ImagePulse>().m_target = (RectTransform)b.transform;
			return b;
		};
		h.map = button("MapButton", canvas.transform);
		h.rewards = button("RewardsButton", canvas.transform);
		h.rewards.gameObject.SetActive(false);
		h.back = button("BackButton", canvas.transform);
		h.back.gameObject.SetActive(false);
		TutorialHand hand = ui("TutorialHand", canvas.transform).AddComponent<TutorialHand>();
		hand.m_target = (RectTransform)hand.transform;
		h.mapHighlight = new GameObject("MapHighlight").AddComponent<ParticleSystem>();
		var idle = new GameObject("HubIdle").AddComponent<InactiveSignaler>();
		idle.m_listenForTouch = true;

		// The rewards gallery: its frame animator, arrows, close button, pages and slots.
		GameObject frame = ui("RewardsSubScene", canvas.transform);
		frame.AddComponent<Animator>();
		h.gallery = frame.AddComponent<RewardsSubScene>();
		h.left = button("Left", frame.transform);
		h.right = button("Right", frame.transform);
		h.close = button("Close", frame.transform);
		h.notEarned = new Material((Shader)null);
		h.slots = new RescueRewardSelector[Gallery.Length];
		RescueReward[] definitions = Gallery.Where(r => r != RescueRewards.None).Select(r => new RescueReward {
			Reward = r, m_earnedAudioClip = "Ryder/" + r + "_earned", m_notEarnedAudioClip = "Ryder/" + r + "_notEarned",
		}).ToArray();
		for (int i = 0; i < h.slots.Length; i++) {
			Button slotButton = button("Slot" + i, frame.transform);
			RescueRewardSelector slot = h.slots[i] = slotButton.gameObject.AddComponent<RescueRewardSelector>();
			slot.m_globalRewardIndex = i;
			slot.m_image = slotButton.gameObject.AddComponent<Image>();
			slot.m_earnedStretchImage = ui("Earned", slot.transform).AddComponent<Image>();
			slot.m_unearnedStretchImage = ui("Unearned", slot.transform).AddComponent<Image>();
			slot.m_notEarnedMaterial = h.notEarned;
			slot.m_rewards = definitions;
			slot.m_soundFXPlayer = h.sfx;
			slotButton.onClick.AddListener(slot.PlayVoiceOver);
		}
		var galleryIdle = frame.AddComponent<InactiveSignaler>();
		galleryIdle.m_listenForTouch = true;
		RewardsSubSceneTutorial tutorial = new GameObject("RewardsTutorial").AddComponent<RewardsSubSceneTutorial>();
		tutorial.m_soundFx = h.sfx;
		tutorial.m_RyderSource = h.ryder;
		tutorial.m_tutorialHand = hand;
		tutorial.m_rewardsSubScene = h.gallery;
		tutorial.m_leftArrow = h.left.GetComponent<ImagePulse>();
		tutorial.m_rightArrow = h.right.GetComponent<ImagePulse>();
		tutorial.m_rescueRewardSelectors = h.slots;
		RewardsSubSceneInactiveTutorial inactive = new GameObject("RewardsInactiveTutorial").AddComponent<RewardsSubSceneInactiveTutorial>();
		inactive.m_soundFx = h.sfx;
		inactive.m_tutorialHand = hand;
		inactive.m_rewardsSubScene = h.gallery;
		inactive.m_leftArrow = tutorial.m_leftArrow;
		inactive.m_rightArrow = tutorial.m_rightArrow;
		inactive.m_closeButton = h.close.gameObject;
		inactive.m_rescueRewardSelectors = h.slots;
		RewardsSubScene g = h.gallery;
		g.m_frameAnimator = frame.GetComponent<Animator>();
		g.m_rewardsButton = h.rewards.gameObject;
		g.m_backButton = h.back.gameObject;
		g.m_leftButton = h.left;
		g.m_rightButton = h.right;
		g.m_closeButton = h.close;
		g.m_loadingViewContainer = ui("Loading", frame.transform);
		g.m_areaHeaders = new[] { ui("FarmHeader", frame.transform) };
		g.m_rescueRewardSelectors = h.slots;
		g.m_rewardsContainer = (RectTransform)frame.transform;
		g.m_tutorial = tutorial;
		g.m_inactiveTutorial = inactive;
		g.m_soundFX = h.sfx;
		g.m_inactiveSignaller = galleryIdle;
		g.m_numberOfSections = 5;
		frame.AddComponent<SetActiveRewardsOnStart>().m_rewards = Gallery;
		h.left.onClick.AddListener(g.LeftButtonClicked);
		h.right.onClick.AddListener(g.RightButtonClicked);
		h.close.onClick.AddListener(g.Close);

		// The three cutscenes.
		IntroCutscene intro = new GameObject("IntroCutscene").AddComponent<IntroCutscene>();
		intro.m_pups = new Animator[0];
		intro.m_soundFx = h.sfx;
		intro.m_ryderAudioSource = h.ryder;
		intro.m_rewardsBtn = h.rewards.gameObject;
		intro.m_tutorialHand = hand;
		intro.m_ryderAnimator = ryderAnimator;
		intro.m_mapParticleHighlight = h.mapHighlight;
		intro.m_RewardSubScene = frame;
		IntroCutsceneRelaunch relaunch = new GameObject("IntroCutsceneRelaunch").AddComponent<IntroCutsceneRelaunch>();
		relaunch.m_soundFx = h.sfx;
		relaunch.m_ryderAudioSource = h.ryder;
		relaunch.m_rewardsBtn = h.rewards.gameObject;
		relaunch.m_ryderAnimator = ryderAnimator;
		relaunch.m_mapParticleHighlight = h.mapHighlight;
		relaunch.m_RewardSubScene = frame;
		SubsequentCutscene subsequent = new GameObject("SubsequentCutscene").AddComponent<SubsequentCutscene>();
		subsequent.m_soundFx = h.sfx;
		subsequent.m_ryderAudioSource = h.ryder;
		subsequent.m_ryderAnimator = ryderAnimator;
		subsequent.m_rewardsSubScene = g;
		subsequent.m_mapParticleHighlight = h.mapHighlight;
		subsequent.m_rewardsBtn = h.rewards.gameObject;
		DelayComplete titleIntro = new GameObject("TitleScreenIntro").AddComponent<DelayComplete>();

		HubScene hub = h.hub = new GameObject("HubScene").AddComponent<HubScene>();
		hub.m_camera = cam;
		hub.m_mapButton = h.map.gameObject;
		hub.m_rewardsButton = h.rewards.gameObject;
		hub.m_backButton = h.back.gameObject;
		hub.m_endCameraPosition = new Vector3(0, 20, -10);
		hub.m_soundFx = h.sfx;
		hub.m_ryderAudioSource = h.ryder;
		hub.m_tutorialHand = hand;
		hub.m_ryder = ryder;
		hub.m_priorityMark = new GameObject("PriorityMark").AddComponent<PriorityMarkSpinner>();
		hub.m_rewardsSubScene = g;
		hub.m_introCutscene = intro;
		hub.m_introCutsceneRelaunch = relaunch;
		hub.m_subsequentCutscene = subsequent;
		hub.m_titleScreenIntro = titleIntro;
		hub.m_lookAtTransforms = new LookAtTransform[0];
		hub.m_blobShadows = new Projector[0];
		hub.m_lookTarget = cam.transform;
		hub.m_ryderAnimator = ryderAnimator;
		hub.m_transitionMaterial = new Material((Shader)null);
		hub.m_buttonPressAudioClip = Resources.Load<AudioClip>("Audio/ButtonPress");
		hub.m_inactiveSignaller = idle;
		hub.m_arrowTarget = h.mapHighlight.transform;
		hub.m_mapParticleHighlight = h.mapHighlight;
		h.map.onClick.AddListener(hub.MapButtonClickedHandler);
		h.back.onClick.AddListener(hub.BackButtonClickedHandler);
		h.rewards.onClick.AddListener(g.Open);
		return h;
	}

	/// Runs the frames of the given time and returns the voice lines heard on the sources, in order.
	static List<string> Listen(float seconds, params AudioSource[] sources)
	{
		var heard = new List<string>();
		var last = new AudioClip[sources.Length];
		for (int f = Mathf.CeilToInt(seconds * 30); f > 0; f--) {
			Host.Frame(1f / 30f);
			for (int i = 0; i < sources.Length; i++) {
				AudioClip clip = sources[i] && sources[i].isPlaying ? sources[i].clip : null;
				if (clip != null && clip != last[i]) heard.Add(clip.name.Replace("English/", ""));
				last[i] = clip;
			}
		}
		return heard;
	}

	static void LoadHub()
	{
		Application.LoadLevel("HubScene");
		Host.Frame(1f / 30f);
	}

	[Fact]
	public void HubPlaysTheIntroOnceThenTheRelaunchOrSubsequentLinesAndTheMapButtonFliesToTheMap()
	{
		// First-ever visit, from the title: the full intro, then the Map button.
		HubScene.comingFromTitle = true;
		LoadHub();
		Assert.Equal(new[] { "Ryder/ryder_2_1", "Ryder/ryder_2_3", "Ryder/ryder_2_4", "Ryder/ryder_2_5", "Ryder/ryder_2_6" },
			Listen(9f, s_hub.ryder));
		Assert.True(s_hub.rewards.gameObject.activeSelf && s_hub.back.gameObject.activeSelf);
		Assert.Equal(MapIntroEnum.FIRST_TIME, MapScene.introState);
		Camera camera = Camera.main;
		Assert.True(s_hub.map.Click());
		Assert.False(s_hub.back.gameObject.activeSelf);
		Host.Run(2.9f);
		Assert.Equal(new[] { "HubScene" }, Host.LoadedScenes);
		Assert.True(camera.transform.position.y > 19f);
		Host.Run(0.5f);
		Assert.Equal(new[] { "HubScene", "LoadingScene", "MapScene" }, Host.LoadedScenes);

		// The intro is saved as played.
		GlobalSettings.Reset();
		GlobalSettings.ReadFromFile();
		Assert.False(GlobalSettings.firstHubSceneEver);

		// Back from the map, same run: the camera flies in, then the short lines.
		HubScene.SetReverseOnNextLoad(true);
		LoadingScene.LoadScene("HubScene");
		List<string> heard = Listen(8f, s_hub.ryder);
		Assert.Equal(new[] { "Ryder/ryder_3_1", "Ryder/ryder_3_2" }, heard);
		Assert.Equal(MapIntroEnum.NON_EXPEDITION, MapScene.introState);

		// A later launch from the title: the relaunch lines.
		NewLaunch();
		HubScene.comingFromTitle = true;
		LoadHub();
		Assert.Equal(new[] { "Ryder/ryder_3_1", "Ryder/ryder_4_2", "Ryder/ryder_3_2", "Ryder/ryder_4_4" }, Listen(9f, s_hub.ryder));
		Assert.Equal(MapIntroEnum.FIRST_TIME, MapScene.introState);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AQueuedWorldCompleteLinePlaysFirstAndGoesOnToTheMap()
	{
		HubScene.queuedExpeditionCutscene = WorldNameEnum.TUNDRA;
		LoadHub();
		Assert.Equal(new[] { "Ryder/ryder_11_6", "Ryder/ryder_2_7" }, Listen(5f, s_hub.ryder, s_hub.sfx.m_audioSource));
		Assert.False(s_hub.rewards.gameObject.activeSelf);
		Assert.Equal(new[] { "HubScene", "LoadingScene", "MapScene" }, Host.LoadedScenes);
		Assert.Equal(MapIntroEnum.EXPEDITION_QUIT, MapScene.introState);
		Assert.Equal(WorldNameEnum.NONE, HubScene.queuedExpeditionCutscene);
		Assert.Empty(Host.Exceptions);
	}
}
