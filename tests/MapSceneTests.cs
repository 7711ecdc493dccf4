/*
 * Drives the map scene and the scenes around it through the test host. Each test builds a MapScene
 * hierarchy in code and starts it with a chosen intro state and level progress. It then asserts on
 * the playing voice clip, marker states, camera and section positions, badge parents, and the
 * order in which the host loads scenes. MakeMap wires every reference and StartMap builds it
 * inside Host.Build. BuildMissionLoading and BuildMissionIntro are registered as scene builders,
 * so LoadLevel calls made by the code under test create them. The static fields s_vehicle and
 * s_cutscene hand the objects from the latest build back to the tests. GlobalSettings and
 * MapScene.introState must be set before StartMap, because the map reads them as it starts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapSceneTests : GameTest
{
	/// MapScene as its scene file joins it: the map object (inactivity, camera pans, map logic), 20
	/// level markers under the selector controller in four sections, the zoom camera, the tutorials,
	/// the buttons, the badges and the Jungle purchase container (hidden).
	static MapScene MakeMap()
	{
		// The map and all four tutorials share this single player, and Playing reads its source to
		// tell which voice line is on.
		SoundFXPlayer fx = AddUi<SoundFXPlayer>("SoundFX");
		fx.m_audioSource = fx.gameObject.AddComponent<AudioSource>();
		// The MainCamera tag lets Camera.main find this object.
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		MoveToGameObject zoomer = cam.AddComponent<MoveToGameObject>();
		// SnapBackToStart is never added here, so this line relies on it arriving with one of the
		// components added above; GetComponent would otherwise give null and the assignment would
		// throw.
		cam.GetComponent<SnapBackToStart>().m_target = cam;

		LevelSelectorController levels = AddUi<LevelSelectorController>("Levels");
		levels.m_clickedAudioSource = levels.gameObject.AddComponent<AudioSource>();
		levels.m_level17LockedTrans = ChildUi("Lock17", null).transform;
		levels.m_level18LockedTrans = ChildUi("Lock18", null).transform;
		var sections = new List<Transform>();
		// Twenty markers are built, with a new section opened every fifth index. For example, i =
		// 7 goes into Section1 at x = 20, sits at local x = 3 * 2 = 6 (world x 26), is named
		// Level7 and gets m_level = (LevelNameEnum)7.
		for (int i = 0; i < 20; i++) {
			if (i % 5 == 0) {
				sections.Add(ChildUi("Section" + i / 5, levels.transform).transform);
				// Sections are 20 units apart and markers span local x 0 to 12, so no two sections
				// overlap.
				sections[i / 5].position = new Vector3(20 * (i / 5), 0, 0);
			}
			GameObject marker = ChildUi("Level" + i, sections[i / 5]);
			marker.transform.localPosition = new Vector3(3 * (i % 5), 0, 0);
			marker.AddComponent<BoxCollider>();
			// The level is cast straight from the loop index, so marker order equals enum order;
			// Marker(map, i) depends on this.
			marker.AddComponent<MapLevel>().m_level = (LevelNameEnum)i;
			LevelSelector selector = marker.AddComponent<LevelSelector>();
			selector.m_priority = ChildUi("Priority", marker.transform);
			// Flash is the first child of Priority, which the second test reaches through
			// GetChild(0) to check that the priority flash plays.
			AddUi<ParticleSystem>("Flash", selector.m_priority.transform);
			selector.m_reward = ChildUi("Reward", marker.transform);
			selector.m_body = ChildUi("Body", marker.transform);
			// The second test reads _Greyscale from materials[0] of this renderer, so every body
			// needs a material the marker code can set floats on.
			selector.m_body.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			selector.m_highlight = AddUi<ParticleSystem>("Highlight", marker.transform);
		}

		Transform canvas = AddUi<Canvas>("Canvas").transform;
		AudioSource ui = canvas.gameObject.AddComponent<AudioSource>();
		// Back, Left and Right form the zoomed-out set, and Play and ZoomOut the zoomed-in set, as
		// listed further below.
		Button back = AddUi<Button>("Back", canvas), left = AddUi<Button>("Left", canvas), right = AddUi<Button>("Right", canvas);
		// The left pulse sits on the button itself and the right pulse on a child of it; each
		// pulse targets its own rect transform.
		ImagePulse leftPulse = left.gameObject.AddComponent<ImagePulse>(), rightPulse = AddUi<ImagePulse>("Pulse", right.transform);
		leftPulse.m_target = (RectTransform)left.transform;
		rightPulse.m_target = (RectTransform)rightPulse.transform;
		Button play = AddUi<Button>("Play", canvas), zoomOut = AddUi<Button>("ZoomOut", canvas);
		// This CanvasGroup later becomes map.m_playButton, and the tests reach the Button back
		// through GetComponent on it.
		play.gameObject.AddComponent<CanvasGroup>();
		// Play and ZoomOut start hidden; the first test expects both to be active after a marker
		// tap.
		play.gameObject.SetActive(false);
		zoomOut.gameObject.SetActive(false);
		TutorialHand hand = AddUi<TutorialHand>("Hand", canvas);
		hand.m_target = (RectTransform)hand.transform;
		hand.m_canvasGroup = hand.gameObject.AddComponent<CanvasGroup>();
		MapBadgeController badges = AddUi<MapBadgeController>("Badges", canvas);
		badges.m_badgeGridContainer = ChildUi("Grid", badges.transform);
		badges.m_defaultBadgeContainer = ChildUi("Hidden", badges.transform);
		// Seven badges, named after MapBadgeEnum values 0 to 6, start under Hidden. The tests
		// detect a shown badge by its parent becoming Grid.
		badges.m_badges = Enumerable.Range(0, 7).Select(b => ChildUi(((MapBadgeEnum)b).ToString(), badges.m_defaultBadgeContainer.transform)).ToArray();

		IAPContainer iap = AddUi<IAPContainer>("IAPContainer", canvas);
		iap.m_lockCanvasGroup = AddUi<CanvasGroup>("Lock", iap.transform);
		iap.m_iapBannerCanvasGroup = AddUi<CanvasGroup>("Banner", iap.transform);
		AddUi<Text>("Price", iap.m_iapBannerCanvasGroup.transform);
		iap.m_parentAreaConfirm = AddUi<ParentsAreaConfirm>("ParentsArea", iap.transform);
		iap.m_parentAreaConfirm.gameObject.AddComponent<CanvasGroup>();
		iap.m_parentAreaConfirm.m_inputText = AddUi<Text>("Input", iap.m_parentAreaConfirm.transform);
		iap.m_parentAreaConfirm.m_expectedValuesText = AddUi<Text>("Expected", iap.m_parentAreaConfirm.transform);
		iap.m_restoreBtn = ChildUi("Restore", iap.transform);
		iap.m_iapProcessingScreen = ChildUi("Processing", iap.transform);
		iap.m_txtProcessing = AddUi<Text>("ProcessingText", iap.transform);
		// The purchase container is deactivated only after all of its parts are wired.
		iap.gameObject.SetActive(false);

		var root = new GameObject("MapScene");
		root.AddComponent<InactiveSignaler>().m_listenForTouch = true;
		// Pan must put its MapCameraMovement on root, because the tests read it with
		// map.GetComponent and the arrow buttons get its click handlers further below.
		MapCameraMovement pan = Pan(root, cam.transform, sections, left, right, ui);
		MapScene map = root.AddComponent<MapScene>();
		map.m_backButton = back; map.m_leftButton = left; map.m_rightButton = right;
		map.m_camera = cam.transform;
		map.m_cameraZoomer = zoomer;
		MapTutorialFirstTime first = AddUi<MapTutorialFirstTime>("FirstTime");
		first.m_soundFx = fx; first.m_leftArrow = leftPulse; first.m_rightArrow = rightPulse; first.m_tutorialHand = hand;
		map.m_firstTimeTutorial = first;
		(map.m_expeditionQuitTutorial = AddUi<MapTutorialExpeditionQuit>("ExpeditionQuit")).m_soundFx = fx;
		(map.m_nonExpeditionTutorial = AddUi<MapTutorialNonExpedition>("NonExpedition")).m_soundFx = fx;
		(map.m_levelCompleteTutorial = AddUi<MapTutorialLevelComplete>("LevelComplete")).m_soundFx = fx;
		map.m_soundFx = fx;
		map.m_levelSelectController = levels;
		map.m_tutorialHand = hand;
		map.m_zoomedOutObjects = new[] { back.gameObject, left.gameObject, right.gameObject };
		map.m_zoomedInObjects = new[] { play.gameObject, zoomOut.gameObject };
		map.m_badgeController = badges;
		map.m_uiAudioSource = ui;
		map.m_buttonPressedAudioClip = Resources.Load<AudioClip>("Audio/ButtonPress");
		map.m_playButton = play.GetComponent<CanvasGroup>();
		map.m_omnitureTracker = AddUi<S2OmnitureTracker>("Omniture");
		map.m_iapContainer = iap;
		map.m_IAPBanner = iap.m_iapBannerCanvasGroup.gameObject.AddComponent<IAPBanner>();
		map.m_ParentArea = iap.m_parentAreaConfirm;
		// Button listeners are added here in code, so invoking onClick in a test reaches the same
		// handlers a tap would.
		back.onClick.AddListener(map.BackButtonClickedHandler);
		left.onClick.AddListener(pan.LeftButtonClickedHandler);
		right.onClick.AddListener(pan.RightButtonClickedHandler);
		play.onClick.AddListener(map.PlayButtonClicked);
		zoomOut.onClick.AddListener(map.ZoomOutButtonClicked);
		return map;
	}

	/// <summary>
	/// BuildMissionLoading sets this field; RunMissionLoading and the quit test read it, so it
	/// always refers to the newest vehicle.
	/// </summary>
	static GameObject s_vehicle;

	/// MissionLoadingScene: its vehicle (starting off screen at x = 10) and its two sounds.
	static void BuildMissionLoading()
	{
		s_vehicle = new GameObject("Vehicle");
		// The vehicle starts at x = 10, so RunMissionLoading can see it cross the centre and
		// finish either side of it.
		s_vehicle.transform.position = new Vector3(10, 0, 0);
		var go = new GameObject("MissionLoadingScene");
		go.AddComponent<AudioSource>();
		// MissionLoadingScene gets two AudioSources on its own object before it is added.
		go.AddComponent<AudioSource>();
		MissionLoadingScene loading = go.AddComponent<MissionLoadingScene>();
		loading.m_target = s_vehicle;
		loading.m_movingAnimator = s_vehicle.AddComponent<Animator>();
	}

	/// <summary>
	/// The lambda captures map, so it is assigned when Host.Build runs MakeMap. The 0.1 s run that
	/// follows lets the first frames and start-up logic execute before the caller inspects
	/// anything.
	/// </summary>
	static MapScene StartMap()
	{
		MapScene map = null;
		Host.Build(() => map = MakeMap());
		Host.Run(0.1f);
		return map;
	}

	static LevelSelector Marker(MapScene map, int level)
	{
		// GetComponentsInChildren walks the hierarchy depth first: Section0's five markers, then
		// Section1's, and so on. Index i is therefore the marker built as Level i.
		return map.m_levelSelectController.GetComponentsInChildren<LevelSelector>()[level];
	}

	/// Runs MissionLoadingScene until it activates its target; the vehicle must have stopped at
	/// the centre on the way. Gives the vehicle's x just before the switch.
	static float RunMissionLoading()
	{
		float x = s_vehicle.transform.position.x;
		bool centred = false;
		int loaded = Host.LoadedScenes.Count;
		// Steps at most 150 frames, stopping as soon as the host's loaded-scene count grows. x is
		// read before each frame, so the value returned is the vehicle position in the last frame
		// before the switch.
		for (int i = 0; i < 150 && Host.LoadedScenes.Count == loaded; i++) {
			x = s_vehicle.transform.position.x;
			// The flag is sticky: one frame with |x| under 0.01 anywhere on the way is enough.
			centred |= Mathf.Abs(x) < 0.01f;
			Host.Frame(Dt);
		}
		Assert.True(centred);
		return x;
	}

	/// <summary>
	/// Returns null when nothing is playing, which makes any Assert.Contains on it fail instead of
	/// matching an old clip.
	/// </summary>
	static string Playing(MapScene map) { return map.m_soundFx.m_audioSource.isPlaying ? map.m_soundFx.m_audioSource.clip.name : null; }

	[Fact]
	public void ArrowThenLevelTapThenPlayLoadsTheLevelsGameThroughMissionLoading()
	{
		// Registering the builder lets the map's LoadLevel call create the loading scene when it
		// asks for it.
		Host.RegisterScene("MissionLoadingScene", BuildMissionLoading);
		MapScene.introState = MapIntroEnum.FIRST_TIME;
		MapScene map = StartMap();
		Assert.Contains("ryder_7_1", Playing(map));

		map.m_rightButton.onClick.Invoke();
		Assert.Equal(WorldNameEnum.BAY, GlobalSettings.curWorld);
		// Pressing the right arrow also saves the settings file under DataPath/SaveData, not only
		// the world change.
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData", "GameSettings.dat")));
		Host.Run(1.2f);
		// The precision argument 3 compares to three decimals, so residue from the camera ease-in
		// still passes.
		Assert.Equal(0f, map.m_camera.position.x, 3);

		LevelSelector seaChicken = Marker(map, 6);
		// Host.Send delivers OnMouseDown directly to the marker, the same entry point a click on
		// its collider would use.
		Host.Send(seaChicken.gameObject, "OnMouseDown");
		Assert.Same(seaChicken, map.m_levelSelectController.curSelected);
		Assert.True(map.m_zoomedInObjects.All(o => o.activeSelf));
		Assert.False(map.m_backButton.gameObject.activeSelf);
		Host.Run(0.5f);
		Assert.Contains("ryder_17_1", Playing(map));
		Host.Run(1f);
		// By 1.5 s after the tap, the Zuma badge has moved from Hidden into the grid.
		Assert.Same(map.m_badgeController.m_badgeGridContainer.transform, map.m_badgeController.m_badges[(int)MapBadgeEnum.Zuma].transform.parent);

		map.m_playButton.GetComponent<Button>().onClick.Invoke();
		Host.Run(0.5f);
		// The scene load is held back for at least 0.5 s after Play and happens within the
		// following second.
		Assert.Empty(Host.LoadedScenes);
		Host.Run(1f);
		Assert.Equal(new[] { "MissionLoadingScene" }, Host.LoadedScenes);
		Assert.Equal(LevelNameEnum.HappyChicken_1, GlobalSettings.curLevel);
		Assert.Equal(WorldNameEnum.BAY, GlobalSettings.curWorld);
		// Starting from x = 10, the vehicle must pass the centre and be between -10 and -9 in the
		// frame before the game scene loads.
		Assert.InRange(RunMissionLoading(), -10f, -9f);
		Assert.Equal(new[] { "MissionLoadingScene", "SeaChickenGameScene" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AfterAFinishedLevelMarkersShowTheirStatesAndTheUnlockedOneIsPromotedAndCalledOut()
	{
		// The Farm after two finished levels: reward earned, finished without it, new, just
		// unlocked by ResultsScene, locked.
		GlobalSettings.levelStates = new[] { 4, 3, 2, 1, 0, 2, 2, 0, 0, 0, 2, 2, 0, 0, 0, 0, 0, 0, 0, 0 };
		// FROM_RESULTS is the intro taken after a finished level; with these states it expects
		// voice line ryder_10_1.
		MapScene.introState = MapIntroEnum.FROM_RESULTS;
		MapScene map = StartMap();
		LevelSelector[] m = Enumerable.Range(0, 5).Select(i => Marker(map, i)).ToArray();
		Assert.True(m[0].m_reward.activeSelf);
		Assert.False(m[1].m_reward.activeSelf);
		Assert.Equal(0f, m[1].m_body.GetComponent<Renderer>().materials[0].GetFloat("_Greyscale"));
		Assert.Equal(1f, m[4].m_body.GetComponent<Renderer>().materials[0].GetFloat("_Greyscale"));
		// Both m[2] and m[3] end at state 2, and the expected priority is m[2], the lower index.
		Assert.Same(m[2], map.m_levelSelectController.priorityLevel);
		Assert.True(m[2].m_priority.activeSelf);
		// Startup rewrites the just-unlocked value 1 to 2, both in GlobalSettings and on the
		// marker.
		Assert.Equal(2, GlobalSettings.levelStates[3]);
		Assert.Equal(2, m[3].state);
		Assert.Contains("ryder_10_1", Playing(map));

		// Marker 4 has state 0, so the tap must leave the selection empty.
		Host.Send(m[4].gameObject, "OnMouseDown");
		Assert.Null(map.m_levelSelectController.curSelected);

		// The level-complete lines, then the alarm; left idle, Ryder calls out the new level.
		Host.Run(2.5f);
		Assert.True(m[2].m_priority.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
		// The highlight check comes 13.5 s after the tap, with no input in between.
		Host.Run(11f);
		Assert.True(m[3].m_highlight.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WithNoNewLevelLeftThePriorityFallsOnTheJungleAndTheMapStillWorks()
	{
		// Every free level finished, the Jungle not bought but left as the current world.
		GlobalSettings.levelStates = Enumerable.Repeat(3, 15).Concat(Enumerable.Repeat(0, 5)).ToArray();
		GlobalSettings.curWorld = WorldNameEnum.JUNGLE;
		MapScene map = StartMap();
		Assert.Empty(Host.Exceptions);
		// The map still opens on section 0 even though curWorld names the Jungle.
		Assert.Equal(0, map.GetComponent<MapCameraMovement>().m_currentMapSectionIndex);
		// The priority has to fall inside the last section's indices, 15 to 19.
		Assert.InRange((int)map.m_levelSelectController.priorityLevel.mapLevel.m_level, 15, 19);
		Host.Send(Marker(map, 0).gameObject, "OnMouseDown");
		Assert.True(map.m_zoomedInObjects[0].activeSelf);
		Host.Run(1.5f);
		Assert.Same(map.m_badgeController.m_badgeGridContainer.transform, map.m_badgeController.m_badges[(int)MapBadgeEnum.Rubble].transform.parent);

		// Zoom out: badges put away, the map's buttons back once the camera is home, taps again.
		map.m_zoomedInObjects[1].GetComponent<Button>().onClick.Invoke();
		// Badges are put away in the same call as the zoom-out click, before any frame runs.
		Assert.NotSame(map.m_badgeController.m_badgeGridContainer.transform, map.m_badgeController.m_badges[(int)MapBadgeEnum.Rubble].transform.parent);
		Assert.False(map.m_backButton.gameObject.activeSelf);
		Host.Run(1.1f);
		Assert.True(map.m_backButton.gameObject.activeSelf);
		// After 1.1 s the camera is back exactly at the origin, and the back button reappears only
		// at that point.
		Assert.Equal(Vector3.zero, map.m_camera.position);
		Host.Send(Marker(map, 1).gameObject, "OnMouseDown");
		Assert.Same(Marker(map, 1), map.m_levelSelectController.curSelected);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WithNoNewLevelAndTheLastWorldComingSoonTheMapStartsWithoutAPriority()
	{
		// Every free level finished, the Jungle's markers all coming soon.
		GlobalSettings.levelStates = Enumerable.Repeat(3, 15).Concat(Enumerable.Repeat(-1, 5)).ToArray();
		// The five -1 entries mark the last section as coming soon, so no marker can be chosen as
		// priority.
		MapScene.introState = MapIntroEnum.NON_EXPEDITION;
		MapScene map = null;
		// Started on a worker, so a start that never ends fails the test instead of hanging it.
		var start = new System.Threading.Thread(() => map = StartMap()) { IsBackground = true };
		start.Start();
		Assert.True(start.Join(10000));
		Assert.Null(map.m_levelSelectController.priorityLevel);
		// The intro's end has no level to call out.
		Host.Run(10f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void QuittingAGameComesBackThroughTheReversedVehicleToTheQuitIntro()
	{
		Host.RegisterScene("MissionLoadingScene", BuildMissionLoading);
		// The map is rebuilt from MakeMap when the loading scene asks for MapScene.
		Host.RegisterScene("MapScene", () => MakeMap());
		MapScene.introState = MapIntroEnum.FIRST_TIME;
		PauseMenuController pause = null;
		Host.Build(() => {
			Transform canvas = AddUi<Canvas>("Canvas").transform;
			pause = AddUi<PauseMenuController>("Pause", canvas);
			pause.m_pauseButton = ChildUi("PauseButton", canvas);
			pause.m_pauseMenu = ChildUi("PauseMenu", canvas);
			pause.m_tint = ChildUi("Tint", canvas);
			pause.m_audioSource = pause.gameObject.AddComponent<AudioSource>();
			// MissionReversed makes the quit go through the loading scene with the vehicle turned
			// around.
			pause.m_loadType = LoadType.MissionReversed;
		});
		Host.Frame(Dt);
		GlobalSettings.curWorld = WorldNameEnum.TUNDRA;
		// The world is switched to TUNDRA before the quit, so the map that loads afterwards opens
		// there.
		pause.QuitButtonClickedHandler();
		Host.Run(2f / 30f);
		Assert.Equal(new[] { "MissionLoadingScene" }, Host.LoadedScenes);
		// Euler y is checked to one decimal: the vehicle is yawed 180 degrees for the return trip.
		Assert.Equal(180f, s_vehicle.transform.eulerAngles.y, 1);
		// This time the last x before the switch lies in 9..10, the opposite side from the forward
		// trip.
		Assert.InRange(RunMissionLoading(), 9f, 10f);
		Assert.Equal(new[] { "MissionLoadingScene", "MapScene" }, Host.LoadedScenes);
		Host.Run(0.1f);
		MapScene map = Object.FindObjectOfType<MapScene>();
		// introState was FIRST_TIME, whose line is ryder_7_1; hearing ryder_10_16 shows the quit
		// replaced the intro state.
		Assert.Contains("ryder_10_16", Playing(map));
		// The map opens on the Tundra, centred in front of the camera.
		Assert.Equal(0f, map.GetComponent<MapCameraMovement>().m_mapSections.Single(t => t.name == "Section2").position.x);
		Assert.Equal(0f, map.m_camera.position.x);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EscapeAndTheBackButtonReturnToTheHub()
	{
		Host.RegisterScene("LoadingScene", Scenes.BuildLoading);
		Host.RegisterScene("MapScene", () => MakeMap());
		StartMap();
		Input.PressKey(KeyCode.Escape);
		// Escape on the map loads LoadingScene and then HubScene within 0.2 s.
		Host.Run(0.2f);
		Assert.Equal(new[] { "LoadingScene", "HubScene" }, Host.LoadedScenes);

		Application.LoadLevel("MapScene");
		Host.Run(0.2f);
		Object.FindObjectOfType<MapScene>().m_backButton.onClick.Invoke();
		Host.Run(0.5f);
		// The back button waits at least 0.5 s before leaving, and the hub sequence follows within
		// another second.
		Assert.Equal("MapScene", Host.LoadedScenes.Last());
		Host.Run(1f);
		Assert.Equal(new[] { "LoadingScene", "HubScene", "MapScene", "LoadingScene", "HubScene" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Set by BuildMissionIntro so the test can send animation events to the cutscene's camera and
	/// fish.
	/// </summary>
	static SeaChickenMissionIntroCutscene s_cutscene;

	/// MissionIntroScene: Go and Back, Ryder's lines and the Sea Chicken cutscene (its clips, the
	/// camera and fish animations that report their ends by animation events).
	static void BuildMissionIntro()
	{
		Transform canvas = AddUi<Canvas>("Canvas").transform;
		Button go = AddUi<Button>("Go", canvas), back = AddUi<Button>("Back", canvas);
		go.gameObject.AddComponent<CanvasGroup>();
		SoundFXPlayer fx = AddUi<SoundFXPlayer>("SoundFX");
		fx.m_audioSource = fx.gameObject.AddComponent<AudioSource>();
		SeaChickenMissionIntroCutscene cut = s_cutscene = AddUi<SeaChickenMissionIntroCutscene>("Cutscene");
		cut.m_playAll = cut.gameObject.AddComponent<PlayAll>();
		// Autoplay is off, so the cutscene, not PlayAll, decides when playback starts.
		cut.m_playAll.m_playOnAwake = false;
		// A single 2 s clip named Intro; the test checks that the cutscene's AudioSource holds it.
		cut.m_audioClips = new[] { AudioClip.Create("Intro", 2f) };
		cut.m_camera = new GameObject("CutsceneCamera");
		// GenericAnimationComplete on the camera and the fish receives the aniComplete messages
		// that stand in for animation events.
		cut.m_camera.AddComponent<GenericAnimationComplete>();
		cut.m_fish = new GameObject("Fish");
		cut.m_fish.AddComponent<GenericAnimationComplete>();
		// The test reads the scatter bool from this Animator through GetComponentInChildren on the
		// fish.
		AddUi<Animator>("SchoolOfFish", cut.m_fish.transform);
		MissionIntroScene intro = new GameObject("MissionIntroScene").AddComponent<MissionIntroScene>();
		intro.m_goButton = go.gameObject;
		intro.m_backButton = back.gameObject;
		intro.m_cutscene = cut;
		intro.m_gameScene = "SeaChickenGameScene";
		// The Go button fades in over 3 s once the cutscene completes.
		intro.m_goButtonFadeTime = 3f;
		intro.m_soundFx = fx;
		go.onClick.AddListener(intro.GoButtonClickHandler);
		back.onClick.AddListener(intro.BackButtonClickHandler);
	}

	[Fact]
	public void MissionIntroPlaysItsCutsceneThenGoLoadsTheGameAndBackTheMap()
	{
		Host.RegisterScene("MissionIntroScene", BuildMissionIntro);
		Host.RegisterScene("MissionLoadingScene", BuildMissionLoading);
		Host.RegisterScene("LoadingScene", Scenes.BuildLoading);
		// hasCompleted is static, so it is cleared first or an earlier run would skip the
		// cutscene.
		SeaChickenMissionIntroCutscene.hasCompleted = false;
		Application.LoadLevel("MissionIntroScene");
		Host.Run(0.5f);
		MissionIntroScene intro = Object.FindObjectOfType<MissionIntroScene>();
		Assert.Equal("Intro", s_cutscene.GetComponent<AudioSource>().clip.name);
		Assert.False(intro.m_goButton.activeSelf);
		Host.Send(s_cutscene.m_fish, "aniComplete");
		// The fish's end event sets scatter on the school's Animator.
		Assert.True(s_cutscene.m_fish.GetComponentInChildren<Animator>().GetBool("scatter"));
		Host.Send(s_cutscene.m_camera, "aniComplete");
		Host.Run(2f);
		// hasCompleted is set 2 s after the camera's end event, and Go becomes active 1.5 s later.
		Assert.True(SeaChickenMissionIntroCutscene.hasCompleted);
		Host.Run(1.5f);
		Assert.True(intro.m_goButton.activeSelf);

		intro.m_goButton.GetComponent<Button>().onClick.Invoke();
		Host.Run(1.2f);
		Assert.Equal(new[] { "MissionIntroScene", "MissionLoadingScene" }, Host.LoadedScenes);
		RunMissionLoading();
		Assert.Equal("SeaChickenGameScene", Host.LoadedScenes.Last());

		Application.LoadLevel("MissionIntroScene");
		Host.Run(0.2f);
		Object.FindObjectOfType<MissionIntroScene>().m_backButton.GetComponent<Button>().onClick.Invoke();
		Host.Run(0.5f);
		// The first four loads are MissionIntroScene, MissionLoadingScene, SeaChickenGameScene and
		// MissionIntroScene again. Skip(4) leaves only what Back loaded: LoadingScene, then
		// MapScene.
		Assert.Equal(new[] { "LoadingScene", "MapScene" }, Host.LoadedScenes.Skip(4));
		Assert.Empty(Host.Exceptions);
	}
}
