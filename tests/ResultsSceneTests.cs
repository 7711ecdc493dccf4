/*
 * End-to-end tests of the results screen. The constructor resets shared static intro state and
 * registers scene builders with Host, so loading "ResultsScene" runs BuildResults and rebuilds the
 * wired objects into the fields. Each test sets GlobalSettings first, then calls EndGame. It
 * asserts the progress and reward changes made while the scene loads, then drives audio, feeding
 * and input through Host and Input. The final test loads the scene twice, so the fields always
 * refer to the most recent build.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The results screen, reached as a game ends: LoadingScene.LoadScene("ResultsScene").
public class ResultsSceneTests : GameTest
{
	/// <summary>
	/// Assigned by BuildResults each time the scene loads, so after a second EndGame these point at
	/// the newest objects, not the first ones.
	/// </summary>
	ResultsScene _results;
	SoundFXPlayer _sfx;
	Camera _camera;
	GameObject _treat, _pups;
	/// <summary>
	/// Created once per test instance and handed to the tutorial as its award chime; Played matches
	/// on the clip name, so "Chime" is the text the tests search for.
	/// </summary>
	AudioClip _chime = AudioClip.Create("Chime", 0.5f);

	/// <summary>
	/// xUnit builds a new instance for every test, so these static resets and registrations run
	/// before each one and no test sees another's intro state or queued cutscene.
	/// </summary>
	public ResultsSceneTests()
	{
		// Starting from FIRST_TIME makes the later FROM_RESULTS assertion meaningful, because only
		// the results scene can have changed it.
		MapScene.introState = MapIntroEnum.FIRST_TIME;
		HubScene.queuedExpeditionCutscene = WorldNameEnum.NONE;
		Host.RegisterScene("LoadingScene", Scenes.BuildLoading);
		// LoadingScene.LoadScene("ResultsScene") ends up in BuildResults, which is why EndGame
		// needs no other setup.
		Host.RegisterScene("ResultsScene", BuildResults);
	}

	/// The scene's objects, wired as the scene file does. Prefabs sit under an inactive holder, so
	/// like assets they are not part of the scene.
	void BuildResults()
	{
		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		// A default camera looks along +z, so from z = -10 it sees the objects placed at z = 0,
		// and OnScreen projects them onto the screen.
		cameraObject.transform.position = new Vector3(0, 0, -10);
		_camera = cameraObject.AddComponent<Camera>();
		var sfxObject = new GameObject("SoundFX");
		sfxObject.AddComponent<AudioSource>();
		_sfx = sfxObject.AddComponent<SoundFXPlayer>();
		var assets = new GameObject("Assets");
		assets.SetActive(false);
		var root = new GameObject("ResultsScene");
		// One InactiveSignaler is shared by the eating component and by ResultsScene; the third
		// test expects it to stop running once the treat is eaten.
		InactiveSignaler inactive = root.AddComponent<InactiveSignaler>();
		inactive.m_listenForTouch = true;

		// One pup prefab per Pup value, in enum order: a model with its Animator, the eat-end signal.
		GameObject[] pupPrefabs = Enum.GetNames(typeof(Pup)).Select(n => {
			// Each prefab is named after its Pup value, so the spawned copy is named, for example,
			// "Chase(Clone)", which the first test strips and compares.
			var pup = new GameObject(n);
			pup.transform.SetParent(assets.transform);
			new GameObject("Model").transform.SetParent(pup.transform);
			// The Animator sits on child "Model"; the tests reach it through
			// GetComponentInChildren and check its "Eat" trigger.
			pup.transform.GetChild(0).gameObject.AddComponent<Animator>();
			pup.AddComponent<GenericAnimationComplete>();
			pup.AddComponent<EmitSignalOnMecanimTag>();
			pup.AddComponent<LookAtTransform>();
			return pup;
		}).ToArray();
		var selectors = new PupModelSelector[2];
		// Two slots at x = -1 and x = +1 (i * 2 - 1), y = 1. "Sparkles" becomes child 0, so the
		// first test expects the spawned pup model at child index 1.
		for (int i = 0; i < 2; i++) {
			var slot = new GameObject("PupSlot" + i);
			slot.transform.position = new Vector3(i * 2 - 1, 1, 0);
			var particles = new GameObject("Sparkles");
			particles.transform.SetParent(slot.transform);
			selectors[i] = slot.AddComponent<PupModelSelector>();
			selectors[i].m_pupPrefabs = pupPrefabs;
			selectors[i].m_globalPupIndex = i;
			selectors[i].m_particleSystem = particles.AddComponent<ParticleSystem>();
		}

		// The treat, dragged over a drag surface (layer 4) by SelectAndDrag.
		_treat = new GameObject("Treat");
		// The treat starts 3 units below the pups' mouth at (0, 1, 0), the distance FeedThePups
		// drags it across.
		_treat.transform.position = new Vector3(0, -2, 0);
		Collider treatCollider = _treat.AddComponent<BoxCollider>();
		Treat treat = _treat.AddComponent<Treat>();
		ParticleSystem burst = new GameObject("Burst").AddComponent<ParticleSystem>();
		burst.transform.SetParent(_treat.transform);
		burst.loop = false;
		// The non-looping burst lasts 0.5 s. The first test's 1.5 s wait lets it finish while the
		// map still stays unloaded until the pups' eat animations signal.
		burst.duration = burst.startLifetime = 0.5f;
		treat.m_consumeParticleSystem = new[] { burst };
		treat.m_renderers = new Renderer[] { _treat.AddComponent<MeshRenderer>() };
		treat.m_particleSystems = new ParticleSystem[0];
		SelectAndDrag drag = _treat.AddComponent<SelectAndDrag>();
		drag.m_camera = _camera;
		drag.target = treatCollider;
		// 1 << 4 = 16 selects only layer 4, the drag surface's layer, so the drag ray lands on the
		// 20 x 20 surface and not on the treat or the mouth.
		drag.m_layerMask = 1 << 4;
		var surface = new GameObject("DragSurface") { layer = 4 };
		surface.AddComponent<BoxCollider>().size = new Vector3(20, 20, 0.1f);

		_pups = new GameObject("PupsMouth");
		_pups.transform.position = new Vector3(0, 1, 0);
		// A 4-unit-wide box centred at x = 0 spans x = -2 to 2, which covers both pup slots at x =
		// -1 and x = 1.
		_pups.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
		ConsumeTreatOnCollision eat = _pups.AddComponent<ConsumeTreatOnCollision>();
		eat.m_selectAndDrag = drag;
		eat.m_pupModelSelectors = selectors;
		eat.m_playSoundOnConsume = true;
		eat.m_consumeAudioClip = AudioClip.Create("Crunch", 0.3f);
		// The second test sets this to null after the scene starts, to check that eating still
		// works with no sound player.
		eat.m_soundFXPlayer = _sfx;
		eat.m_inactiveSignaller = inactive;

		// The reward row: a selector prefab that knows every reward.
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		var cell = new GameObject("RewardSelector", typeof(RectTransform));
		cell.transform.SetParent(assets.transform);
		RescueRewardSelector cellSelector = cell.AddComponent<RescueRewardSelector>();
		cellSelector.m_image = cell.AddComponent<Image>();
		cell.AddComponent<Button>();
		cell.AddComponent<ImagePulse>().m_target = (RectTransform)cell.transform;
		cellSelector.m_unearnedStretchImage = new GameObject("Unearned", typeof(RectTransform)).AddComponent<Image>();
		cellSelector.m_earnedStretchImage = new GameObject("Earned", typeof(RectTransform)).AddComponent<Image>();
		cellSelector.m_unearnedStretchImage.transform.SetParent(cell.transform);
		cellSelector.m_earnedStretchImage.transform.SetParent(cell.transform);
		// One entry per RescueRewards value, with clip paths built from the name; for MasterDigger
		// these are "Ryder/MasterDigger_yes" and "Ryder/MasterDigger_no". The first test expects a
		// single selector for its single active reward.
		cellSelector.m_rewards = Enum.GetValues(typeof(RescueRewards)).Cast<RescueRewards>().Select(r => new RescueReward {
			Reward = r, m_earnedAudioClip = "Ryder/" + r + "_yes", m_notEarnedAudioClip = "Ryder/" + r + "_no" }).ToArray();
		var row = new GameObject("Rewards", typeof(RectTransform));
		row.transform.SetParent(canvas.transform);
		RescueRewardsController rewards = row.AddComponent<RescueRewardsController>();
		rewards.m_prefab = cellSelector;
		rewards.m_soundFXPlayer = _sfx;

		var hand = new GameObject("Hand", typeof(RectTransform));
		hand.transform.SetParent(canvas.transform);
		TutorialHand tutorialHand = hand.AddComponent<TutorialHand>();
		tutorialHand.m_target = (RectTransform)hand.transform;
		// The third test polls this CanvasGroup's alpha to detect when the idle drag demonstration
		// is showing.
		tutorialHand.m_canvasGroup = hand.AddComponent<CanvasGroup>();
		// Both tutorials share the hand, the drag path from treat to mouth, and the SelectAndDrag.
		ResultsTutorial tutorial = new GameObject("Tutorial").AddComponent<ResultsTutorial>();
		tutorial.m_soundFXPlayer = _sfx;
		tutorial.m_tutorialHand = tutorialHand;
		tutorial.m_dragStartPosition = _treat.transform;
		tutorial.m_dragEndPosition = _pups.transform;
		tutorial.m_selectAndDrag = drag;
		tutorial.m_awardChime = _chime;
		ResultsInactiveTutorial inactiveTutorial = new GameObject("InactiveTutorial").AddComponent<ResultsInactiveTutorial>();
		inactiveTutorial.m_soundFXPlayer = _sfx;
		inactiveTutorial.m_tutorialHand = tutorialHand;
		inactiveTutorial.m_dragStartPosition = _treat.transform;
		inactiveTutorial.m_dragEndPosition = _pups.transform;
		inactiveTutorial.m_selectAndDrag = drag;

		// ResultsScene is added only after every object and reference it uses has been created.
		_results = root.AddComponent<ResultsScene>();
		_results.m_treat = treat;
		_results.m_pupSelectors = selectors;
		_results.m_resultsTutorial = tutorial;
		_results.m_rewardController = rewards;
		_results.m_soundFXPlayer = _sfx;
		// The tests expect MultiBone active with two pups and SingleBone active with one.
		_results.m_singleBone = new GameObject("SingleBone");
		_results.m_multiBone = new GameObject("MultiBone");
		_results.m_inactiveTutorial = inactiveTutorial;
		_results.m_inactivitySignaler = inactive;
	}

	void EndGame()
	{
		// The load goes through LoadingScene first; the first test expects LoadedScenes to begin
		// "LoadingScene", "ResultsScene".
		LoadingScene.LoadScene("ResultsScene");
		// 0.2 s is enough for the load to complete and for ResultsScene to apply its progress and
		// reward updates, which the tests assert right away.
		Host.Run(0.2f);
	}

	/// <summary>
	/// Searches every AudioSource under the sound player and counts only clips still playing now;
	/// it matches substrings, so "Chase/chase_80_" matches any Chase clip whose name contains that
	/// prefix.
	/// </summary>
	bool Played(string clip) { return _sfx.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name.Contains(clip)); }

	/// <summary>
	/// WorldToScreenPoint returns a Vector3; the implicit conversion drops its depth.
	/// </summary>
	Vector2 OnScreen(Vector3 world) { return _camera.WorldToScreenPoint(world); }

	/// Drags the treat by touch over the pups, where physics reports the treat's collision; the
	/// touch begins in frames of the given rate.
	void FeedThePups(float fps = 30f)
	{
		// The touch begins over the treat's screen position. Only this first 0.1 s runs at the
		// given frame step; the second run uses the default.
		Input.SetTouches(new Touch(0, OnScreen(_treat.transform.position), TouchPhase.Began));
		Host.Run(0.1f, 1f / fps);
		Input.SetTouches(new Touch(0, OnScreen(_pups.transform.position), TouchPhase.Moved));
		Host.Run(0.1f);
		// The drag must have brought the treat within 0.2 units of the mouth before the collision
		// is sent.
		Assert.True(Vector3.Distance(_treat.transform.position, _pups.transform.position) < 0.2f);
		// The collision is delivered by hand with the treat's collider, so the eating response
		// does not depend on a real contact.
		Host.Send(_pups, "OnCollisionEnter", new Collision(_treat.GetComponent<Collider>()));
		// Calling with no touches ends the drag, so later frames see no finger down.
		Input.SetTouches();
	}

	/// <summary>
	/// Two pups and one earned reward: the test checks progress saved at load, the chime, both pups
	/// eating, and the load sequence to the map.
	/// </summary>
	[Fact]
	public void WonLevelIsStarredUnlocksTheNextAndFeedingEveryPupLoadsTheMapFromResults()
	{
		GlobalSettings.curLevel = LevelNameEnum.MikeBeaver_3;
		GlobalSettings.activeRewards = new[] { RescueRewards.MasterDigger };
		GlobalSettings.rewardEarnedState[RescueRewards.MasterDigger] = true;
		GlobalSettings.activePups = new[] { Pup.Chase, Pup.Zuma };
		EndGame();
		// Checked straight after loading, before any interaction, so these values come from the
		// scene's own start-up.
		Assert.Equal(new[] { 4, 2, 1, 0, 0 }, GlobalSettings.levelStates.Take(5));
		Assert.Equal(WorldNameEnum.NONE, HubScene.queuedExpeditionCutscene);
		Assert.Equal(new[] { "Chase", "Zuma" }, _results.m_pupSelectors.Select(s => s.transform.GetChild(1).name.Replace("(Clone)", "")));
		Assert.True(_results.m_multiBone.activeSelf);
		Assert.Equal(true, _results.m_rewardController.rewardSelectors.Single().CurrentRewardEarned);

		// Intro line, then the chime congratulates the new reward.
		Host.Run(1.2f);
		Assert.True(Played("Chime"));
		// The congratulated flag is nullable. It becomes true only once the chime has played for
		// an earned reward.
		Assert.Equal(true, GlobalSettings.rewardCongratulatedState[RescueRewards.MasterDigger]);

		// Drag the treat onto the pups: each pup eats and says its line.
		FeedThePups();
		// Each pup's line is matched by prefix while it is still playing.
		Assert.True(Played("Chase/chase_80_") && Played("Zuma/zuma_80_"));
		Animator[] pupAnimators = _results.m_pupSelectors.Select(s => s.GetComponentInChildren<Animator>()).ToArray();
		Assert.All(pupAnimators, a => Assert.True(a.IsTriggerSet("Eat")));

		// The treat's burst ends, then each pup's eat animation ends: on to the map.
		Host.Run(1.5f);
		// After 1.5 s the treat's burst is over, but the map must not load while the pups' eat
		// animations are still running.
		Assert.DoesNotContain("MapScene", Host.LoadedScenes);
		// Puts each animator at the end of an "Eat" state tagged "EmitSignal", which the pup
		// prefab's EmitSignalOnMecanimTag reacts to.
		foreach (Animator a in pupAnimators) a.SetState("Eat", "EmitSignal", 1f);
		Host.Run(0.5f);
		// Results then goes back through LoadingScene to the map, four loads in all.
		Assert.Equal(new[] { "LoadingScene", "ResultsScene", "LoadingScene", "MapScene" }, Host.LoadedScenes);
		Assert.Equal(MapIntroEnum.FROM_RESULTS, MapScene.introState);
		// Host.Exceptions gathers exceptions thrown by components during the run; none may have
		// occurred.
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// The touch's first frame falls between physics steps and the sound player is removed, yet the
	/// pup must still get its "Eat" trigger.
	/// </summary>
	[Fact]
	public void TreatTouchedInAFrameWithNoPhysicsStepIsPickedUpAndEatenWithNoSoundPlayer()
	{
		GlobalSettings.activeRewards = new[] { RescueRewards.MasterDigger };
		GlobalSettings.activePups = new[] { Pup.Chase };
		EndGame();
		Host.Run(1.2f);
		// Cleared at runtime after the scene has started, so the consume path runs with a null
		// sound player.
		_pups.GetComponent<ConsumeTreatOnCollision>().m_soundFXPlayer = null;
		// at 250 frames a second the touch's first frame runs no physics step (50 a second)
		FeedThePups(250f);
		Assert.True(_results.m_pupSelectors[0].GetComponentInChildren<Animator>().IsTriggerSet("Eat"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LastLevelOfAWorldGrantsTheWorldRewardQueuesItsLineAndEscapeLoadsTheHub()
	{
		// Twenty level entries; the test expects entry 9 to become 3 because the level's reward
		// was missed.
		GlobalSettings.levelStates = new[] { 4, 3, 4, 4, 4, 4, 3, 4, 3, 2, 2, 2, 0, 0, 0, 0, 0, 0, 0, 0 };
		GlobalSettings.curWorld = WorldNameEnum.BAY;
		GlobalSettings.curLevel = LevelNameEnum.RalphBee_1;
		GlobalSettings.activeRewards = new[] { RescueRewards.ToyingAround };
		GlobalSettings.activePups = new[] { Pup.Skye };
		// After loading, the unset reward must be written as false, not left null.
		EndGame();
		// The reward the game left unset counts as missed: no stars.
		Assert.Equal(false, GlobalSettings.rewardEarnedState[RescueRewards.ToyingAround]);
		Assert.Equal(3, GlobalSettings.levelStates[9]);
		Assert.Equal(true, GlobalSettings.rewardEarnedState[RescueRewards.BayComplete]);
		// The world reward is appended after the level's own reward; compare the last test, where
		// AllComplete goes in front.
		Assert.Equal(new[] { RescueRewards.ToyingAround, RescueRewards.BayComplete }, GlobalSettings.activeRewards);
		Assert.Equal(WorldNameEnum.BAY, HubScene.queuedExpeditionCutscene);
		// Finishing the world moves curWorld on to TUNDRA while the BAY cutscene is queued for the
		// hub.
		Assert.Equal(WorldNameEnum.TUNDRA, GlobalSettings.curWorld);
		// One pup: one model, the single bone, the empty slot's sparkles hidden.
		Assert.True(_results.m_singleBone.activeSelf && !_results.m_multiBone.activeSelf);
		// The second slot has no pup, so CurrentPup is null and its sparkles are switched off.
		Assert.Null(_results.m_pupSelectors[1].CurrentPup);
		Assert.False(_results.m_pupSelectors[1].m_particleSystem.gameObject.activeSelf);

		Host.Run(1.2f);
		Assert.True(Played("Chime"));
		Assert.Equal(true, GlobalSettings.rewardCongratulatedState[RescueRewards.BayComplete]);
		// The missed reward is never congratulated, so its flag stays null.
		Assert.Null(GlobalSettings.rewardCongratulatedState[RescueRewards.ToyingAround]);

		// Idle after the tutorial: the drag demonstration for one pup. Feeding cuts it short, and
		// no idle prompt comes back after the treat is eaten.
		CanvasGroup hand = _results.m_resultsTutorial.m_tutorialHand.m_canvasGroup;
		// After 10 s, frames run at 30 per second for up to 600 frames (20 s) until the hand fades
		// in past half opacity.
		Host.Run(10f);
		for (int i = 0; i < 600 && hand.alpha < 0.5f; i++) Host.Frame(1f / 30f);
		Assert.True(Played("ryder_80_11"));
		FeedThePups();
		Host.Run(4f);
		// Once the treat is eaten the inactivity signaler is stopped, so no idle prompt can
		// return.
		Assert.False(_results.m_inactivitySignaler.Running);

		// With a world cutscene queued, Escape is expected to lead to HubScene.
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.2f);
		Assert.Equal("HubScene", Host.LoadedScenes.Last());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LastWorldAddsAllCompleteAndAReplayGrantsAndCongratulatesNothingAgain()
	{
		// Nineteen 3s followed by a 2: twenty entries, with the last level at index 19 not yet at
		// full stars.
		GlobalSettings.levelStates = Enumerable.Repeat(3, 19).Concat(new[] { 2 }).ToArray();
		GlobalSettings.curWorld = WorldNameEnum.JUNGLE;
		// Index 19 is the last level, which the test expects to reach 4 and to add AllComplete at
		// the front and JungleComplete at the end.
		GlobalSettings.curLevel = (LevelNameEnum)19;
		GlobalSettings.activeRewards = new[] { RescueRewards.MysteryEgg };
		GlobalSettings.rewardEarnedState[RescueRewards.MysteryEgg] = true;
		GlobalSettings.activePups = new[] { Pup.Zuma, Pup.Chase };
		EndGame();
		Assert.Equal(4, GlobalSettings.levelStates[19]);
		Assert.Equal(new[] { RescueRewards.AllComplete, RescueRewards.MysteryEgg, RescueRewards.JungleComplete }, GlobalSettings.activeRewards);
		Assert.Equal(true, GlobalSettings.rewardEarnedState[RescueRewards.AllComplete]);
		// With no later world, curWorld stays JUNGLE.
		Assert.Equal(WorldNameEnum.JUNGLE, GlobalSettings.curWorld);
		Host.Run(2f);

		// Replay: the world was already done, so no world reward, the map is next, and the
		// reward already congratulated gets no chime.
		GlobalSettings.activeRewards = new[] { RescueRewards.MysteryEgg };
		// Loads a fresh results scene; the earned and congratulated flags for MysteryEgg remain
		// from the first play.
		EndGame();
		Assert.Equal(new[] { RescueRewards.MysteryEgg }, GlobalSettings.activeRewards);
		Assert.Equal(WorldNameEnum.NONE, HubScene.queuedExpeditionCutscene);
		Host.Run(1.2f);
		// A reward already congratulated gets no chime; Ryder's line ending "_14" plays instead.
		Assert.False(Played("Chime"));
		Assert.True(Played("ryder_80_14"));
		Assert.Empty(Host.Exceptions);
	}
}
