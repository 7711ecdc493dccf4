/*
 * Drives the hub scene through a test host and checks it mostly by the voice lines it plays. The
 * constructor resets the hub's statics and registers builders for the hub and loading scenes.
 * BuildHub wires every object that the hub, the rewards gallery and the three cutscenes reference.
 * Each test loads the hub, steps frames with Listen and compares the clips that start against the
 * expected lines. State carried across loads within one test, such as MapScene.introState and
 * GlobalSettings, is part of what the tests check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The hub (cutscene choice, idle prompts, map / back) and its rewards gallery.
public class HubSceneTests : GameTest
{
	/// The hub scene's objects a test drives or looks at.
	class Hub
	{
		public HubScene hub;
		public RewardsSubScene gallery;
		public RescueRewardSelector[] slots;
		public SoundFXPlayer sfx;
		/// <summary>
		/// Ryder's voice source, shared by the hub and all cutscenes; most expected line lists are
		/// read from it.
		/// </summary>
		public AudioSource ryder;
		public Button map, rewards, back, left, right, close;
		public ParticleSystem mapHighlight;
		/// <summary>
		/// The material unearned and locked slots receive; the gallery test compares slot images
		/// against it by reference.
		/// </summary>
		public Material notEarned;
	}

	/// <summary>
	/// Replaced by the registered builder each time HubScene loads, so read it again after every
	/// load rather than keep its old objects.
	/// </summary>
	static Hub s_hub;

	/// The gallery's slots: earned, unearned, locked (never played) and an empty slot.
	static readonly RescueRewards[] Gallery = { RescueRewards.SuperSub, RescueRewards.IcySliders, RescueRewards.ZoominZuma, RescueRewards.None };

	/// <summary>
	/// xUnit makes a new instance per test, so this reset runs before each test.
	/// </summary>
	public HubSceneTests()
	{
		// The hub's statics outlive a scene, as they do in one run of the game: start each test
		// as a fresh launch.
		HubScene.queuedExpeditionCutscene = WorldNameEnum.NONE;
		HubScene.comingFromTitle = false;
		HubScene.SetReverseOnNextLoad(false);
		// Marks the intro as not yet played in this run.
		NewLaunch(false);
		// Starts the map intro state at LEVEL_COMPLETE so the tests can see the hub change it to
		// FIRST_TIME, NON_EXPEDITION or EXPEDITION_QUIT.
		MapScene.introState = MapIntroEnum.LEVEL_COMPLETE;
		// The builder's result is kept in s_hub, the only way the tests reach the loaded hub's
		// objects.
		Host.RegisterScene("HubScene", () => s_hub = BuildHub());
		Host.RegisterScene("LoadingScene", Scenes.BuildLoading);
	}

	/// A new launch of the game (false) or a later visit in the same one (true).
	static void NewLaunch(bool introPlayedThisRun)
	{
		// The flag is a private static, so it is set by reflection; if it is renamed, GetField
		// returns null and SetValue throws a NullReferenceException.
		typeof(HubScene).GetField("_bPlayedTutorial", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, introPlayedThisRun);
	}

	static Hub BuildHub()
	{
		var h = new Hub();
		var cam = new GameObject("Main Camera");
		// The tag lets Camera.main find this camera; the first test reads it that way to follow
		// the fly-out.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var sfxGo = new GameObject("SoundFX");
		AudioSource main = sfxGo.AddComponent<AudioSource>();
		h.sfx = sfxGo.AddComponent<SoundFXPlayer>();
		// The player's own source carries reward lines, page lines and other effects that Listen
		// checks.
		h.sfx.m_audioSource = main;
		var ryder = new GameObject("Ryder");
		h.ryder = ryder.AddComponent<AudioSource>();
		// One animator serves the hub and all three cutscenes.
		Animator ryderAnimator = ryder.AddComponent<Animator>();

		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		// Every UI object gets a RectTransform at creation, so the RectTransform casts below hold.
		Func<string, Transform, GameObject> ui = (n, parent) => {
			var go = new GameObject(n, typeof(RectTransform));
			go.transform.SetParent(parent);
			return go;
		};
		Func<string, Transform, Button> button = (n, parent) => {
			Button b = ui(n, parent).AddComponent<Button>();
			// Each button pulses itself; the gallery tutorials take the arrows' pulses from these.
			b.gameObject.AddComponent<ImagePulse>().m_target = (RectTransform)b.transform;
			return b;
		};
		h.map = button("MapButton", canvas.transform);
		h.rewards = button("RewardsButton", canvas.transform);
		// Rewards and Back start hidden; the first test checks that the intro shows both.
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
		// A shader-less material is enough, since it is only compared by reference.
		h.notEarned = new Material((Shader)null);
		// One slot per Gallery entry, including the empty None slot.
		h.slots = new RescueRewardSelector[Gallery.Length];
		// None is skipped, so the empty slot has no definition; clip paths are built from the enum
		// name, e.g. SuperSub gives "Ryder/SuperSub_earned".
		RescueReward[] definitions = Gallery.Where(r => r != RescueRewards.None).Select(r => new RescueReward {
			Reward = r, m_earnedAudioClip = "Ryder/" + r + "_earned", m_notEarnedAudioClip = "Ryder/" + r + "_notEarned",
		}).ToArray();
		for (int i = 0; i < h.slots.Length; i++) {
			Button slotButton = button("Slot" + i, frame.transform);
			RescueRewardSelector slot = h.slots[i] = slotButton.gameObject.AddComponent<RescueRewardSelector>();
			// Here index i lines up with Gallery[i], which the gallery test's per-slot checks
			// depend on.
			slot.m_globalRewardIndex = i;
			slot.m_image = slotButton.gameObject.AddComponent<Image>();
			slot.m_earnedStretchImage = ui("Earned", slot.transform).AddComponent<Image>();
			slot.m_unearnedStretchImage = ui("Unearned", slot.transform).AddComponent<Image>();
			slot.m_notEarnedMaterial = h.notEarned;
			slot.m_rewards = definitions;
			slot.m_soundFXPlayer = h.sfx;
			slotButton.onClick.AddListener(slot.PlayVoiceOver);
		}
		// The gallery has its own idle signaler, separate from the hub's.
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
		// Five sections: the four world pages and the final page that the gallery test pages
		// through.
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
		// The camera's end height of 20 is what the first test checks with y > 19 before the map
		// loads.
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
		// The Rewards button opens the gallery directly, not through HubScene.
		h.rewards.onClick.AddListener(g.Open);
		return h;
	}

	/// Runs the frames of the given time and returns the voice lines heard on the sources, in order.
	static List<string> Listen(float seconds, params AudioSource[] sources)
	{
		var heard = new List<string>();
		var last = new AudioClip[sources.Length];
		// The frame count assumes 30 frames per second and rounds up: 9 s gives 270 frames and 2.5
		// s gives 75.
		for (int f = Mathf.CeilToInt(seconds * 30); f > 0; f--) {
			Host.Frame(Dt);
			for (int i = 0; i < sources.Length; i++) {
				// A destroyed source is false as a UnityEngine.Object and counts as silent.
				AudioClip clip = sources[i] && sources[i].isPlaying ? sources[i].clip : null;
				// A line is recorded only when the playing clip differs from the last frame's, so
				// a held clip counts once. Because last starts empty, a clip already playing when
				// Listen starts is recorded too. The English/ prefix is stripped to give names
				// like "Ryder/ryder_3_1".
				if (clip != null && clip != last[i]) heard.Add(clip.name.Replace("English/", ""));
				last[i] = clip;
			}
		}
		return heard;
	}

	static void LoadHub()
	{
		Application.LoadLevel("HubScene");
		// One frame lets the load take effect before s_hub is read.
		Host.Frame(Dt);
	}

	[Fact]
	public void HubPlaysTheIntroOnceThenTheRelaunchOrSubsequentLinesAndTheMapButtonFliesToTheMap()
	{
		// First-ever visit, from the title: the full intro, then the Map button.
		HubScene.comingFromTitle = true;
		LoadHub();
		Assert.Equal(new[] { "Ryder/ryder_2_1", "Ryder/ryder_2_3", "Ryder/ryder_2_4", "Ryder/ryder_2_5", "Ryder/ryder_2_6" },
			Listen(9f, s_hub.ryder));
		// The full intro ends with Rewards and Back shown.
		Assert.True(s_hub.rewards.gameObject.activeSelf && s_hub.back.gameObject.activeSelf);
		Assert.Equal(MapIntroEnum.FIRST_TIME, MapScene.introState);
		Camera camera = Camera.main;
		Assert.True(s_hub.map.Click());
		Assert.False(s_hub.back.gameObject.activeSelf);
		// At 2.9 s the camera is past y 19 and only the hub is loaded; by 3.4 s the loading scene
		// and the map have followed.
		Host.Run(2.9f);
		Assert.Equal(new[] { "HubScene" }, Host.LoadedScenes);
		Assert.True(camera.transform.position.y > 19f);
		Host.Run(0.5f);
		Assert.Equal(new[] { "HubScene", "LoadingScene", "MapScene" }, Host.LoadedScenes);

		// The intro is saved as played.
		GlobalSettings.Reset();
		// The in-memory settings are cleared first, so the false flag must come from the file.
		GlobalSettings.ReadFromFile();
		Assert.False(GlobalSettings.firstHubSceneEver);

		// Back from the map, same run: the camera flies in, then the short lines.
		HubScene.SetReverseOnNextLoad(true);
		// The return goes through the loading scene, as from the map; after 0.2 s the hub is the
		// last scene loaded.
		LoadingScene.LoadScene("HubScene");
		Host.Run(0.2f);
		Assert.Equal("HubScene", Host.LoadedScenes.Last());
		Assert.Equal(new[] { "Ryder/ryder_3_1", "Ryder/ryder_3_2" }, Listen(8f, s_hub.ryder));
		Assert.Equal(MapIntroEnum.NON_EXPEDITION, MapScene.introState);

		// A later launch from the title: the relaunch lines.
		NewLaunch(false);
		HubScene.comingFromTitle = true;
		LoadHub();
		// With the flag unset for the new run but the save marking the intro as seen, the relaunch
		// mixes the 3_x and 4_x lines.
		Assert.Equal(new[] { "Ryder/ryder_3_1", "Ryder/ryder_4_2", "Ryder/ryder_3_2", "Ryder/ryder_4_4" }, Listen(9f, s_hub.ryder));
		Assert.Equal(MapIntroEnum.FIRST_TIME, MapScene.introState);
		// Each test ends by checking that the host caught no exceptions.
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AQueuedWorldCompleteLinePlaysFirstAndGoesOnToTheMap()
	{
		HubScene.queuedExpeditionCutscene = WorldNameEnum.TUNDRA;
		LoadHub();
		// Both Ryder's source and the sound player's source are heard, in the order their lines
		// start.
		Assert.Equal(new[] { "Ryder/ryder_11_6", "Ryder/ryder_2_7" }, Listen(5f, s_hub.ryder, s_hub.sfx.m_audioSource));
		Assert.False(s_hub.rewards.gameObject.activeSelf);
		Assert.Equal(new[] { "HubScene", "LoadingScene", "MapScene" }, Host.LoadedScenes);
		Assert.Equal(MapIntroEnum.EXPEDITION_QUIT, MapScene.introState);
		// The queued world is cleared once its line has played.
		Assert.Equal(WorldNameEnum.NONE, HubScene.queuedExpeditionCutscene);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Any one of these may be chosen, so the tests use Contains rather than exact lists.
	/// </summary>
	static readonly string[] MapLines = { "Ryder/ryder_2_6", "Ryder/ryder_5_1" };
	static readonly string[] Aroos = { "Chase/chase_3_3", "Everest/everest_3_4", "Marshall/marshall_3_5", "Rocky/rocky_3_6", "Rubble/rubble_3_3", "Skye/skye_3_4", "Zuma/zuma_3_5" };

	[Fact]
	public void IdlePromptsAlternateMapAndRewardsHintsAndBackGoesToTheTitle()
	{
		NewLaunch(true);
		LoadHub();
		AudioSource main = s_hub.sfx.m_audioSource;
		// The short lines, then after 10 s idle the map hint with a pup's aroo.
		List<string> heard = Listen(16f, s_hub.ryder, main);
		Assert.Equal(new[] { "Ryder/ryder_3_1", "Ryder/ryder_3_2" }, heard.Take(2));
		// Sixteen seconds yield five lines: the two short lines, one unchecked line, then a map
		// line and an aroo at indices 3 and 4.
		Assert.Equal(5, heard.Count);
		Assert.Contains(heard[3], MapLines);
		Assert.Contains(heard[4], Aroos);

		// The rewards turn, with no reward yet: the map line again, without the aroo.
		heard = Listen(22f, s_hub.ryder, main);
		// While nothing is earned, the rewards turn falls back to a single map line.
		Assert.Single(heard);
		Assert.Contains(heard[0], MapLines);

		// Once a reward is held the rewards turn prompts the rewards button.
		GlobalSettings.rewardEarnedState[RescueRewards.SuperSub] = true;
		heard = Listen(22f, s_hub.ryder, main);
		// Two lines, a map line first; the second is not checked.
		Assert.Equal(2, heard.Count);
		Assert.Contains(heard[0], MapLines);
		// The next turn gives only the rewards-button prompt.
		Assert.Equal(new[] { "Ryder/ryder_5_5" }, Listen(22f, s_hub.ryder, main));

		Assert.True(s_hub.back.Click());
		Host.Run(0.5f);
		// Back leaves through the loading scene to the title.
		Assert.Equal(new[] { "HubScene", "LoadingScene", "TitleScene" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	/// Taps a gallery arrow and returns the page's voice line once the page has moved.
	static string Page(Button arrow)
	{
		Assert.True(arrow.Click());
		// A second tap straight away is refused while the page moves, and the 1.1 s wait must hold
		// exactly one line.
		Assert.False(arrow.Click());
		return Listen(1.1f, s_hub.sfx.m_audioSource).Single();
	}

	[Fact]
	public void GalleryShowsEarnedUnearnedAndLockedRewardsWithTheirLinesAndPagesThroughTheWorlds()
	{
		GlobalSettings.rewardEarnedState[RescueRewards.SuperSub] = true;
		GlobalSettings.rewardEarnedState[RescueRewards.IcySliders] = false;
		LoadHub();
		Host.Run(0.5f);
		Assert.True(s_hub.rewards.Click());
		// The frame's way in hides the hub's buttons.
		Host.Send(s_hub.gallery.gameObject, "DisableCanvasButtons");
		Assert.False(s_hub.back.gameObject.activeSelf || s_hub.rewards.gameObject.activeSelf);
		// The intro is cut off; the loading view shows until the rewards are filled in, then the
		// tutorial starts.
		Assert.True(s_hub.gallery.m_loadingViewContainer.activeSelf);
		Assert.False(s_hub.slots[0].gameObject.activeSelf);
		// Only the 82_3 line plays while the gallery fills in.
		Assert.Equal(new[] { "Ryder/ryder_82_3" }, Listen(2.5f, s_hub.ryder));
		Assert.False(s_hub.gallery.m_loadingViewContainer.activeSelf);
		RescueRewardSelector[] slots = s_hub.slots;
		Assert.All(slots, s => Assert.True(s.gameObject.activeSelf));
		// True is earned and false unearned; null covers both the never-played ZoominZuma slot and
		// the empty slot.
		Assert.Equal(new bool?[] { true, false, null, null }, slots.Select(s => s.CurrentRewardEarned));
		Assert.Equal(new[] { true, false, false }, slots.Take(3).Select(s => s.m_earnedStretchImage.enabled));
		Assert.Equal(new[] { false, true, true }, slots.Take(3).Select(s => s.m_unearnedStretchImage.enabled));
		Assert.Equal(new[] { false, false, true }, slots.Take(3).Select(s => s.m_image.material == s_hub.notEarned));
		// Alpha 0.75 dims the locked slot and 0 hides the empty one.
		Assert.Equal(new[] { 1f, 1f, 0.75f, 0f }, slots.Select(s => s.m_image.color.a));

		// Each slot's line; a tap also cuts the tutorial short and the idle hints take over.
		AudioSource main = s_hub.sfx.m_audioSource;
		var lines = new List<string>();
		foreach (int i in new[] { 0, 1, 2 }) {
			Assert.True(slots[i].GetComponent<Button>().Click());
			lines.AddRange(Listen(0.2f, main));
		}
		// The locked slot gives the general 82_9 line, not a per-reward clip.
		Assert.Equal(new[] { "Ryder/SuperSub_earned", "Ryder/IcySliders_notEarned", "Ryder/ryder_82_9" }, lines);
		List<string> later = Listen(11f, s_hub.ryder, main);
		Assert.DoesNotContain("Ryder/ryder_82_4", later);
		Assert.Contains(later.Last(), new[] { "Ryder/ryder_82_5", "Ryder/ryder_82_6", "Ryder/ryder_82_8" });

		// Four world pages and the final page, wrapping round both ways.
		Host.Run(1.5f);
		// With five sections, five right taps come back round to the starting page.
		Assert.Equal(new[] { "Ryder/ryder_10_6", "Ryder/ryder_10_5", "Ryder/ryder_10_7", "Ryder/ryder_84_1_alt", "Ryder/ryder_10_4" },
			new[] { s_hub.right, s_hub.right, s_hub.right, s_hub.right, s_hub.right }.Select(Page));
		GlobalSettings.rewardEarnedState[RescueRewards.AllComplete] = true;
		// Once AllComplete is set, the final page says 84_3 instead of 84_1_alt; the first left
		// tap wraps to it and the second reaches the 10_7 page.
		Assert.Equal(new[] { "Ryder/ryder_84_3", "Ryder/ryder_10_7" }, new[] { s_hub.left, s_hub.left }.Select(Page));

		// Escape closes the gallery, not the hub (and once closed, the hub); when the frame has gone out, the buttons are back.
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.Equal(new[] { "HubScene" }, Host.LoadedScenes);
		Assert.True(s_hub.gallery.m_frameAnimator.GetCurrentAnimatorStateInfo(0).IsName("RewardsFrameTransitionOut"));
		// Arrow taps are refused once the gallery is closed.
		Assert.False(s_hub.right.Click());
		// Brings the hub buttons back so Rewards can be tapped again.
		Host.Send(s_hub.gallery.gameObject, "EnableCanvasButtons");

		// Reopened: the tutorial only welcomes back; closed before the rewards are filled in, it
		// never starts.
		Assert.True(s_hub.rewards.Click());
		// Reopening plays only the 82_10 welcome-back line.
		Assert.Equal(new[] { "Ryder/ryder_82_10" }, Listen(2.5f, s_hub.ryder));
		Assert.True(s_hub.close.Click());
		Host.Send(s_hub.gallery.gameObject, "EnableCanvasButtons");
		Assert.True(s_hub.rewards.Click());
		Host.Run(0.5f);
		// Closing after only 0.5 s means Ryder says nothing in the next 2.5 s.
		Assert.True(s_hub.close.Click());
		Assert.Empty(Listen(2.5f, s_hub.ryder));

		Input.PressKey(KeyCode.Escape);
		// With the gallery closed, the second Escape leaves the hub for the title.
		Host.Run(0.5f);
		Assert.Equal(new[] { "HubScene", "LoadingScene", "TitleScene" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}
}
