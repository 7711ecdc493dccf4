/*
 * Exercises the privacy and parents menus, web page views, the pause menu and the audio components
 * through the test host. Small builders make minimal hierarchies inside Host.Build: Fader,
 * BuildPause, CameraAndFactory, Music and Folder. Each test then calls handlers directly or
 * simulates Escape, focus loss and app pause. It checks menu activity, alpha and interactability,
 * Time.timeScale, AudioListener state, loaded scenes and files under DataPath. The paused flag and
 * the promotion service's sent log are static, so the constructor and Dispose reset them around
 * every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The privacy/parents menu, web pages, pause and back, music and voice.
public class MenusAndSoundTests : GameTest, IDisposable
{
	/// <summary>
	/// isPaused is static and several asserts read it, so each test starts unpaused.
	/// </summary>
	public MenusAndSoundTests() { GlobalSettings.isPaused._ = false; }

	void IDisposable.Dispose()
	{
		// The sent log is cleared before the base cleanup so a request from one test never shows
		// up in the next.
		Upsight.Sent.Clear();
		base.Dispose();
	}

	// ---- scene parts, wired as the scene files wire them ----

	static GameObject Ui(string name, GameObject parent)
	{
		// Passing typeof(RectTransform) gives the object a RectTransform from creation, as the
		// pause menu's sizeDelta cast needs.
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// A menu of the privacy menu: its fader on a child of the menu root, its panel below it.
	static MenuFader Fader(GameObject root, string id)
	{
		// Builds root, then an object named id carrying the fader, then an object named id + Panel
		// whose CanvasGroup is m_menu. The tests read activeSelf, alpha and interactable from that
		// group. The id is the key that HandleMenuOpen and HandleMenuClose take.
		var go = new GameObject(id);
		go.transform.SetParent(root.transform);
		var panel = new GameObject(id + "Panel");
		panel.transform.SetParent(go.transform);
		MenuFader fader = go.AddComponent<MenuFader>();
		fader.m_identifier = id;
		fader.m_menu = panel.AddComponent<CanvasGroup>();
		return fader;
	}

	static WebViewFactory CameraAndFactory()
	{
		// Both web tests build a camera tagged MainCamera next to the factory, so Camera.main
		// finds it.
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		return new GameObject("WebViewFactory").AddComponent<WebViewFactory>();
	}

	string Folder(string name, string file, string text)
	{
		// CreateDirectory does nothing if the folder exists, and WriteAllText overwrites, so one
		// folder can be filled with several files.
		string dir = Path.Combine(DataPath, name);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, file), text);
		return dir;
	}

	static PauseMenuController BuildPause(LoadType loadType)
	{
		PauseMenuController pause = null;
		Host.Build(() => {
			var canvas = new GameObject("Canvas", typeof(RectTransform));
			canvas.AddComponent<Canvas>();
			GameObject menu = Ui("PauseMenu", canvas);
			((RectTransform)menu.transform).sizeDelta = new Vector2(400f, 300f);
			menu.transform.position = new Vector3(512f, 384f, 0f);
			var go = new GameObject("PauseControl");
			pause = go.AddComponent<PauseMenuController>();
			pause.m_pauseButton = Ui("PauseButton", canvas);
			pause.m_pauseMenu = menu;
			pause.m_tint = Ui("Tint", canvas);
			pause.m_loadType = loadType;
			pause.m_audioSource = go.AddComponent<AudioSource>();
			pause.m_buttonAudioClip = AudioClip.Create("ButtonPress", 0.2f);
			// BackButtonController sits on the same object as the controller, and the Escape steps
			// of the pause test go through it.
			go.AddComponent<BackButtonController>();
		});
		return pause;
	}

	static void Music(AudioClip clip)
	{
		var go = new GameObject("BGMusic");
		go.AddComponent<BGMusicManagerController>();
		// The AudioSource is fetched without being added, so the manager must bring its own.
		go.GetComponent<AudioSource>().clip = clip;
		go.GetComponent<AudioSource>().loop = true;
	}

	// ---- jobs ----

	[Fact]
	public void PrivacyMenusStackEscapeClosesTheTopOrAsksToExitAndResetKeepsTheJunglePurchase()
	{
		PrivacyMenuController privacy = null;
		MenuFader parents = null, reset = null, exit = null;
		Host.Build(() => {
			// The menus hang from the title scene's privacy menu root, and the controller is added
			// last, after its faders exist.
			GameObject root = Scenes.BuildTitle().m_privacyMenu;
			parents = Fader(root, "parentsArea");
			reset = Fader(root, "resetConfirm");
			exit = Fader(root, "BackBtnExitConfirm");
			privacy = root.AddComponent<PrivacyMenuController>();
		});
		Host.Frame(Dt);
		Assert.False(parents.m_menu.gameObject.activeSelf);

		// Opening a second menu stacks it on the first; the first stays active underneath.
		privacy.HandleMenuOpen("parentsArea");
		privacy.HandleMenuOpen("resetConfirm");
		Host.Run(0.3f);
		Assert.True(parents.m_menu.gameObject.activeSelf && reset.m_menu.interactable);
		Assert.Equal(1f, reset.m_menu.alpha);

		// Escape closes the menus from the top down, then asks to exit.
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.3f);
		Assert.False(reset.m_menu.gameObject.activeSelf);
		Assert.True(parents.m_menu.gameObject.activeSelf);
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.3f);
		Assert.False(parents.m_menu.gameObject.activeSelf);
		Assert.False(exit.m_menu.gameObject.activeSelf);
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.3f);
		// Only with the stack empty does Escape bring up the exit confirmation.
		Assert.True(exit.m_menu.gameObject.activeSelf);

		// Reset clears the progress and saves it, the purchase kept.
		GlobalSettings.levelStates[2] = 4;
		GlobalSettings.rewardEarnedState[RescueRewards.SuperSub] = true;
		GlobalSettings.iapJunglePurchased = true;
		privacy.HandleMenuOpen("resetConfirm");
		Host.Run(0.3f);
		privacy.HandleResetClicked();
		Host.Run(0.3f);
		Assert.False(reset.m_menu.gameObject.activeSelf);
		// The in-memory values are spoiled again before ReadFromFile, so the next asserts can pass
		// only if the saved file carries the reset.
		GlobalSettings.levelStates[2] = 4;
		GlobalSettings.iapJunglePurchased = false;
		GlobalSettings.ReadFromFile();
		Assert.Equal(0, GlobalSettings.levelStates[2]);
		// The reward entry reads back as null after the reset, not false.
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
		Assert.True(GlobalSettings.iapJunglePurchased);
		Assert.Equal(2, GlobalSettings.levelStates[15]);

		// Closed while still fading in, a menu stays shut; opened again while fading out, it opens.
		privacy.HandleMenuOpen("parentsArea");
		Host.Run(0.1f);
		privacy.HandleMenuClose("parentsArea");
		Host.Run(0.3f);
		Assert.False(parents.m_menu.gameObject.activeSelf || parents.m_menu.interactable);
		privacy.HandleMenuOpen("parentsArea");
		Host.Run(0.3f);
		privacy.HandleMenuClose("parentsArea");
		Host.Run(0.1f);
		// Reopening 0.1 s into a fade-out must end fully open and interactable.
		privacy.HandleMenuOpen("parentsArea");
		Host.Run(0.3f);
		Assert.True(parents.m_menu.gameObject.activeSelf && parents.m_menu.interactable);

		privacy.HandleExitClicked();
		// Exit only sets the host's quit request, which the test reads straight away.
		Assert.True(Host.quitRequested);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShippedWebPageIsCopiedOnFirstRunShownOfflineFromTheLocalCopyAndItsViewDestroyedOnClose()
	{
		string local = Path.Combine(DataPath, "US_PP.html");
		string shipped = File.ReadAllText(Path.Combine(Host.streamingAssetsPath, "US_PP.html"));
		PrivacyMenuController privacy = null;
		WebViewController controller = null;
		Host.Build(() => {
			WebViewFactory factory = CameraAndFactory();
			var root = new GameObject("PrivacyMenu");
			WebViewPage page = Fader(root, "privacyPolicy").gameObject.AddComponent<WebViewPage>();
			// The {0} slot yields US_PP.html here, the local path the test compares with the
			// shipped copy.
			page.m_pageName = "{0}_PP.html";
			page.m_webViewFactory = factory;
			Fader(root, "parentsArea");
			privacy = root.AddComponent<PrivacyMenuController>();
			controller = new GameObject("WebViews").AddComponent<WebViewController>();
			controller.m_webViewFactory = factory;
			PageUpdater updater = new GameObject("PP").AddComponent<PageUpdater>();
			updater.transform.SetParent(controller.transform);
			updater.pageName = "pp.htm";
		});
		Host.Run(0.2f);
		Assert.Contains("<title>Privacy Policy</title>", shipped);
		// By 0.2 s the shipped page has been copied to DataPath, and no web view exists until a
		// menu asks for one.
		Assert.Equal(shipped, File.ReadAllText(local));
		Assert.Null(UnityEngine.Object.FindObjectOfType<WebViewObject>());

		// No remote URL is set: the refresh fails and the local copy is shown.
		privacy.HandleMenuOpen("privacyPolicy");
		Host.Run(0.3f);
		WebViewObject view = UnityEngine.Object.FindObjectOfType<WebViewObject>();
		Assert.Equal("file://" + local, view.url);
		Assert.True(view.visibility);
		Assert.Equal(new[] { 187, 175, 187, 99 }, view.margins);
		Assert.Equal(shipped, File.ReadAllText(local));

		// A menu without a page, opened over it and closed, leaves the page; closing its own menu
		// destroys it.
		privacy.HandleMenuOpen("parentsArea");
		Host.Run(0.3f);
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.3f);
		// Closing the page-less menu above leaves the page's view alive and visible.
		Assert.True(view != null && view.visibility);
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.3f);
		// view == null uses Unity's destroyed-object equality, so it becomes true once the view is
		// destroyed, although the reference is kept.
		Assert.True(view == null);
		Assert.Null(UnityEngine.Object.FindObjectOfType<WebViewObject>());

		// The page updater's view, offline, shows its shipped page too.
		controller.RequestView("pp.htm");
		Host.Run(0.3f);
		Assert.Equal(File.ReadAllText(Path.Combine(Host.streamingAssetsPath, "pp.htm")), File.ReadAllText(Path.Combine(DataPath, "pp.htm")));
		Assert.Equal("file://" + Path.Combine(DataPath, "pp.htm"), UnityEngine.Object.FindObjectOfType<WebViewObject>().url);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RemotePageRefreshesTheLocalCopyForBothPageViewersAndTheOverlayMenuHidesAtFullSpeed()
	{
		string remote = "file://" + Folder("Remote", "US_EULA.html", "remote eula");
		Folder("Remote", "pp.htm", "remote pp");
		// A stale local copy is written first, so reading remote eula afterwards proves it was
		// overwritten.
		File.WriteAllText(Path.Combine(DataPath, "US_EULA.html"), "old eula");
		WebPageViewMenuController overlay = null;
		WebViewController controller = null;
		Host.Build(() => {
			WebViewFactory factory = CameraAndFactory();
			var canvas = new GameObject("Canvas", typeof(RectTransform));
			canvas.AddComponent<Canvas>();
			var go = new GameObject("EulaMenu");
			WebViewPage page = go.AddComponent<WebViewPage>();
			page.m_pageName = "{0}_EULA.html";
			page.m_remoteURL = remote;
			page.m_webViewFactory = factory;
			overlay = go.AddComponent<WebPageViewMenuController>();
			overlay.m_webViewPage = page;
			overlay.m_openMenuButton = Ui("Open", canvas);
			overlay.m_Menu = Ui("Menu", canvas);
			((RectTransform)overlay.m_Menu.transform).sizeDelta = new Vector2(400f, 300f);
			overlay.m_Menu.transform.position = new Vector3(512f, 384f, 0f);
			overlay.m_tint = Ui("Tint", canvas);

			controller = new GameObject("WebViews").AddComponent<WebViewController>();
			controller.m_webViewFactory = factory;
			PageUpdater updater = new GameObject("PP").AddComponent<PageUpdater>();
			updater.transform.SetParent(controller.transform);
			updater.pageName = "pp.htm";
			updater.remoteURL = remote;
		});
		Host.Frame(Dt);

		overlay.OpenMenuButtonClickedHandler();
		Host.Run(1f);
		Assert.Equal("remote eula", File.ReadAllText(Path.Combine(DataPath, "US_EULA.html")));
		WebViewObject view = UnityEngine.Object.FindObjectOfType<WebViewObject>();
		Assert.Equal("file://" + Path.Combine(DataPath, "US_EULA.html"), view.url);
		// After 1 s the overlay menu has slid to y = 384.
		Assert.Equal(384f, overlay.m_Menu.transform.position.y, 1);

		overlay.CloseMenuButtonClickedHandler();
		Host.Run(1f);
		Assert.True(view == null);
		Assert.False(overlay.m_Menu.activeSelf);
		Assert.True(overlay.m_openMenuButton.activeSelf);
		// Closing slides the menu above 768 before hiding it, and puts the open button back.
		Assert.True(overlay.m_Menu.transform.position.y > 768f);
		// timeScale stays at 1 after the overlay closes.
		Assert.Equal(1f, Time.timeScale);

		// The updater seeds its page from the bundle, refreshes it, and its parent shows it.
		controller.RequestView("pp.htm");
		Host.Run(0.5f);
		Assert.Equal("remote pp", File.ReadAllText(Path.Combine(DataPath, "pp.htm")));
		// Single also checks that the closed EULA view is gone, leaving one view.
		view = UnityEngine.Object.FindObjectsOfType<WebViewObject>().Single();
		Assert.Equal("file://" + Path.Combine(DataPath, "pp.htm"), view.url);
		controller.CloseView();
		// The view is gone one frame after CloseView.
		Host.Frame(Dt);
		Assert.True(view == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PauseStopsTimeAndAudioResumeRestoresEscapeAndFocusLossPauseAndQuitLoadsTheMap()
	{
		Scenes.Register();
		PauseMenuController pause = BuildPause(LoadType.Loading);
		AudioSource music = null;
		Host.Build(() => {
			var go = new GameObject("Music");
			music = go.AddComponent<AudioSource>();
			music.clip = AudioClip.Create("Theme", 60f);
			music.loop = true;
			go.AddComponent<BackgroundMusic>().m_backgroundMusicSource = music;
		});
		music.Play();
		Host.Frame(Dt);

		// The volume settings drive the listener and the music source.
		GlobalSettings.volume._ = 0.5f;
		GlobalSettings.backgroundMusicVolume._ = 0.25f;
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.25f, music.volume);

		pause.PauseButtonClickedHandler();
		// The pause handler acts in the same call: timeScale 0, listener paused, music stopped.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause && GlobalSettings.isPaused._);
		Assert.False(music.isPlaying);
		// Time is frozen during this run, yet the menu reaches y = 384, so its slide does not
		// depend on scaled time.
		Host.Run(1f);
		Assert.True(pause.m_pauseMenu.activeSelf && !pause.m_pauseButton.activeSelf);
		Assert.Equal(384f, pause.m_pauseMenu.transform.position.y, 1);

		pause.PlayButtonClickedHandler();
		Host.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause || GlobalSettings.isPaused._);
		Assert.True(music.isPlaying);
		Assert.True(!pause.m_pauseMenu.activeSelf && pause.m_pauseButton.activeSelf);

		Input.PressKey(KeyCode.Escape);
		Host.Run(0.1f);
		// Escape toggles the pause: the first press opens the menu and the second closes it,
		// restoring timeScale 1.
		Assert.True(GlobalSettings.isPaused._ && pause.m_pauseMenu.activeSelf);
		Input.PressKey(KeyCode.Escape);
		Host.Run(0.1f);
		Assert.False(GlobalSettings.isPaused._ || pause.m_pauseMenu.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// Losing focus pauses at once, with no frame in between.
		Host.Send(pause.gameObject, "OnApplicationFocus", false);
		Assert.True(GlobalSettings.isPaused._);
		Assert.Equal(0f, Time.timeScale);

		pause.QuitButtonClickedHandler();
		// Quit clears the pause and sets the map's intro state in the same call. Within 0.5 s,
		// LoadingScene and then MapScene are loaded.
		Assert.False(GlobalSettings.isPaused._ || AudioListener.pause);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(MapIntroEnum.PP_EXPEDITION_QUIT, MapScene.introState);
		Host.Run(0.5f);
		Assert.Equal(new[] { "LoadingScene", "MapScene" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MusicManagerSurvivesSceneLoadsAndCrossFadesToEachNewScenesTrack()
	{
		AudioClip title = AudioClip.Create("TitleTrack", 60f), hub = AudioClip.Create("HubTrack", 60f), map = AudioClip.Create("MapTrack", 60f);
		Host.RegisterScene("One", () => Music(title));
		Host.RegisterScene("Two", () => Music(hub));
		// Scene Three has no manager of its own; PlayBGMusicOnStart passes its clip to the
		// existing manager.
		Host.RegisterScene("Three", () => new GameObject("Music").AddComponent<PlayBGMusicOnStart>().m_audioClip = map);
		Application.LoadLevel("One");
		Host.Frame(Dt);
		BGMusicManagerController manager = BGMusicManagerController.Instance;
		// The source is captured once, so the later asserts on it show the same source survives
		// every load.
		AudioSource source = manager.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		// The first track starts low and reaches full volume within 1 s.
		Assert.True(source.volume < 0.5f);
		Host.Run(1f);
		Assert.Equal(1f, source.volume);

		// The new scene's copy hands its track over and goes; the old one fades out first.
		Application.LoadLevel("Two");
		Host.Run(0.2f);
		Assert.Same(manager, BGMusicManagerController.Instance);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BGMusicManagerController>());
		// 0.2 s into the change, the old track is still fading out; the new one is in place, at
		// volume 1, by 1.7 s.
		Assert.Same(title, source.clip);
		Assert.True(source.volume < 1f);
		Host.Run(1.5f);
		Assert.Same(hub, source.clip);
		Assert.True(source.isPlaying);
		Assert.Equal(1f, source.volume);

		Application.LoadLevel("Three");
		Host.Run(1.5f);
		Assert.Same(map, source.clip);
		Assert.Equal(1f, source.volume);

		// The same track again plays on without a fade.
		Application.LoadLevel("Three");
		Host.Run(0.2f);
		// Loading Three again with the same clip keeps volume at 1 after 0.2 s, which shows no
		// fade happened.
		Assert.Equal(1f, source.volume);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SoundFXPlayerLoadsLocalizedClipsQueuesThemSignalsTheQueuesEndAndPlaysOneShots()
	{
		SoundFXPlayer sfx = null;
		Host.Build(() => {
			var go = new GameObject("SoundFX");
			go.AddComponent<AudioSource>();
			sfx = go.AddComponent<SoundFXPlayer>();
		});
		Host.Frame(Dt);
		sfx.LoadAudioClipLocalizable("hello", "Ryder/ryder_61_1");
		// The 0.5 given at load is overridden by the 0.7 given at play, as the volume assert
		// shows.
		sfx.LoadAudioClipLocalizable("bye", "Ryder/ryder_61_2", 0.5f);
		int clipsDone = 0, queuesDone = 0;
		sfx.AudioClipCompleteSignal.connect(() => clipsDone++);
		sfx.AudioQueueCompleteSignal.connect(() => queuesDone++);

		Assert.True(sfx.PlaySoundFX("hello"));
		// With the second argument true, bye is queued behind hello rather than replacing it.
		Assert.True(sfx.PlaySoundFX("bye", true, 0.7f));
		// Clip names come back prefixed with the English folder.
		Assert.Equal("English/Ryder/ryder_61_1", sfx.m_audioSource.clip.name);
		Host.Run(1.1f);
		Assert.Equal("English/Ryder/ryder_61_2", sfx.m_audioSource.clip.name);
		Assert.Equal(0.7f, sfx.m_audioSource.volume, 3);
		Assert.Equal(1, clipsDone);
		// The clip signal fires once per finished clip, and the queue signal fires only when the
		// queue empties.
		Assert.Equal(0, queuesDone);
		Host.Run(1.1f);
		Assert.Equal(2, clipsDone);
		Assert.Equal(1, queuesDone);
		Assert.False(sfx.IsMainSoundPlaying());

		// Eleven one-shot calls: the first ten get ten distinct playing sources and the eleventh
		// gets null.
		AudioSource[] shots = Enumerable.Range(0, 11).Select(i => sfx.PlaySoundFXOneShot("hello")).ToArray();
		Assert.Equal(10, shots.Take(10).Distinct().Count(s => s != null && s.isPlaying));
		Assert.Null(shots[10]);
		// One-shots do not count as the main sound.
		Assert.False(sfx.IsMainSoundPlaying());
		Assert.Empty(Host.Exceptions);
	}

	// ---- rules ----

	[Fact]
	public void MoreGamesAsksThePromotionServiceOnlineAndShowsTheNoNetworkMessageOffline()
	{
		PrivacyMenuController privacy = null;
		Upsight.Sent.Clear();
		Host.Build(() => privacy = new GameObject("PrivacyMenu").AddComponent<PrivacyMenuController>());
		// Online, the click sends exactly one content request with this placement name.
		privacy.HandleMoreDordaTixClicked();
		Assert.Equal(new[] { "sendContentRequest more_nick_click" }, Upsight.Sent);

		// Offline, no request is added and a No Network Connection message is logged.
		Host.internetReachable = false;
		privacy.HandleMoreDordaTixClicked();
		Assert.Single(Upsight.Sent);
		Assert.Contains(Host.Logs, l => l.Contains("No Network Connection"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void QuitByMissionLoadTypeGoesThroughTheMissionLoadingSceneAndAppResumeUnpauses()
	{
		PauseMenuController pause = BuildPause(LoadType.Mission);
		Host.Frame(Dt);
		// The app going to the background pauses; coming back resumes.
		Host.Send(pause.gameObject, "OnApplicationPause", true);
		Assert.True(GlobalSettings.isPaused._ && pause.m_pauseMenu.activeSelf);
		// A second pause event keeps the game paused rather than toggling it back.
		Host.Send(pause.gameObject, "OnApplicationPause", true);
		Assert.True(GlobalSettings.isPaused._);
		Host.Send(pause.gameObject, "OnApplicationPause", false);
		Assert.False(GlobalSettings.isPaused._);
		Assert.Equal(1f, Time.timeScale);

		pause.QuitButtonClickedHandler();
		Host.Frame(Dt);
		// LoadType.Mission sends the quit through MissionLoadingScene first, one frame after the
		// click.
		Assert.Equal("MissionLoadingScene", Host.LoadedScenes.First());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void QueueOverrideSignalsAndPlayLocalizedSoundCompletesOnTheQueuesEndOrOverride()
	{
		SoundFXPlayer sfx = null;
		PlayLocalizedSound first = null, second = null;
		Host.Build(() => {
			var go = new GameObject("SoundFX");
			sfx = go.AddComponent<SoundFXPlayer>();
			first = new GameObject("Line1").AddComponent<PlayLocalizedSound>();
			first.m_soundFX = sfx;
			first.m_sound = "Ryder/ryder_61_1";
			second = new GameObject("Line2").AddComponent<PlayLocalizedSound>();
			second.m_soundFX = sfx;
			second.m_sound = "Ryder/ryder_61_2";
		});
		Host.Frame(Dt);
		int firstDone = 0, secondDone = 0, overridden = 0;
		first.CompletedSignal.connect(() => firstDone++);
		second.CompletedSignal.connect(() => secondDone++);
		sfx.AudioQueueOverridenSignal.connect(() => overridden++);

		first.Play();
		// An unloaded name returns false and leaves the current line playing.
		Assert.False(sfx.PlaySoundFX("missing"));
		sfx.LoadAudioClip("x", "Ryder/ryder_61_2");
		// x is queued behind first's line.
		sfx.PlaySoundFX("x", true);
		second.Play();
		// second.Play raises the override signal once and counts as first's completion, switching
		// the clip to ryder_61_2.
		Assert.Equal(1, overridden);
		Assert.Equal(1, firstDone);
		Assert.Equal("English/Ryder/ryder_61_2", sfx.m_audioSource.clip.name);
		Host.Run(1.1f);
		Assert.Equal(1, secondDone);
		// After the override, first never completes again, even when the queue ends.
		Assert.Equal(1, firstDone);
		Assert.False(sfx.IsMainSoundPlaying());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DelayedLoopAndRepeaterReplayAfterTheirDelaysAndTheFaderFadesTheSourceOut()
	{
		AudioSource loop = null, repeated = null, faded = null;
		AudioFader fader = null;
		Host.Build(() => {
			// DelayedAudioLoop brings its own AudioSource, which is taken here to get the 1 s Bark
			// clip.
			loop = new GameObject("Loop").AddComponent<DelayedAudioLoop>().GetComponent<AudioSource>();
			loop.clip = AudioClip.Create("Bark", 1f);
			var go = new GameObject("Repeater");
			repeated = go.AddComponent<AudioSource>();
			SoundRepeater repeater = go.AddComponent<SoundRepeater>();
			repeater.m_audioClips = new[] { AudioClip.Create("One", 1f), AudioClip.Create("Two", 1f) };
			repeater.m_initDelay = 0.5f;
			repeater.m_repeatDelay = 1f;
			repeater.m_autoPlay = true;
			faded = new GameObject("Boogie").AddComponent<AudioSource>();
			fader = faded.gameObject.AddComponent<AudioFader>();
		});
		// The fade coroutine starts before any frame, fading the source out over 1 s.
		fader.StartCoroutine(fader.FadeAudio(faded, 1f, AudioFader.FadeType.Out));
		Host.Frame(Dt);
		Assert.True(loop.isPlaying);
		Assert.False(repeated.isPlaying);
		Host.Run(0.6f);
		// The repeater's first clip starts after the 0.5 s initial delay.
		Assert.Equal("One", repeated.clip.name);
		Host.Run(1f);
		Assert.Equal("Two", repeated.clip.name);
		// At 1.6 s the second clip has replaced the first, the loop is waiting out its delay, and
		// the faded source has reached 0.
		Assert.False(loop.isPlaying);
		Assert.Equal(0f, faded.volume);
		Host.Run(1.5f);
		Assert.True(loop.isPlaying);
		Assert.False(repeated.isPlaying);
		Host.Run(0.5f);
		Assert.Equal("One", repeated.clip.name);
		// At 3.6 s the repeater has come back round to the first clip and is playing again.
		Assert.True(repeated.isPlaying);
		Assert.Empty(Host.Exceptions);
	}
}
