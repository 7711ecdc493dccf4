/*
 * Start-up services, device quality, idle prompts, the tutorial hand and the profile screen are
 * exercised here by building objects inside Host.Build or a registered scene builder. Each test
 * then advances time with Host.Frame or Host.Run and checks static game state, component values
 * and an empty Host.Exceptions. Static values a test changes, such as TelteRex.BUILD_STORE and the
 * SystemInfo fields, are saved first and restored in finally blocks. Scenes are entered through
 * Load, which requests the level and runs two frames, and buttons are pressed through Click, which
 * invokes onClick and runs one frame. The profile test depends on BuildProfileSelect, UiButton and
 * Label to lay out the UI.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using Xunit;

/// Start-up services, device quality, idle prompts and the tutorial hand, profiles.
public class StartupAndProfilesTests : GameTest
{

	/// <summary>
	/// Checks that boot starts each service once and that the map tracker records enter, change and
	/// exit in that order, with world and time added only on exit.
	/// </summary>
	[Fact]
	public void BootStartsTheServicesOnceFromTelteRexInfoAndTheTrackerSendsEnterChangeExit()
	{
		// The test sets BUILD_STORE to null below, so the current value is kept here and put back
		// in the finally block.
		string store = TelteRex.BUILD_STORE;
		try {
			// The initialized flags and the Sent, Started and Tracked lists are static, so they
			// are cleared together to make this run see a first start no matter what earlier tests
			// did.
			UpsightInitializer.initialized = MATSampleScript.initialized = DeltaDNAInitializer.initialized = false;
			Upsight.Sent.Clear(); MATBinding.Sent.Clear(); DeltaDNA.SDK.Started.Clear(); Omniture.Tracked.Clear();
			// With no store set, boot is expected to fill in the Google store, as the first assert
			// checks.
			TelteRex.BUILD_STORE = null;
			// One GameObject carries every initializer together with TelteRex, so a single Load of
			// "Boot" runs them all in the same frame.
			Host.RegisterScene("Boot", () => new GameObject("TelteRex", typeof(UpsightInitializer), typeof(MATSampleScript),
				typeof(DeltaDNAInitializer), typeof(OmnitureInitializer), typeof(CrashlyticsInitializer), typeof(TelteRex)));
			Load("Boot");
			Assert.Equal(TelteRex.BUILD_STORE_GOOGLE, TelteRex.BUILD_STORE);
			Assert.Equal(TelteRex.BUILD_TYPE_UNIVERSAL, TelteRex.BUILD_TYPE);
			// The recorded calls are compared in order: init, then the app-open request, then the
			// app_start content request.
			Assert.Equal(new[] { "init ", "requestAppOpen", "sendContentRequest app_start" }, Upsight.Sent);
			Assert.Equal(new[] { "Init ", "SetPackageName ", "SetAppName ", "MeasureSession" }, MATBinding.Sent);
			Assert.Single(DeltaDNA.SDK.Started);

			// Loaded again, the services are not started a second time.
			Load("Boot");
			// The counts are still 3 and 4 after the second Load, which shows the static
			// initialized flags block a second start.
			Assert.Equal(3, Upsight.Sent.Count);
			Assert.Equal(4, MATBinding.Sent.Count);
			Assert.Single(DeltaDNA.SDK.Started);

			// The tracker as the map wires it: enter on start, change from the map, exit with world and time.
			S2OmnitureTracker tracker = null;
			// The tracker is captured from inside the builder so the test can call SendInformation
			// on it after the scene has loaded.
			Host.RegisterScene("MapScene", () => {
				tracker = new GameObject("Omniture").AddComponent<S2OmnitureTracker>();
				tracker.m_trackWorld = true;
			});
			Load("MapScene");
			// Two seconds pass before leaving, so the exit record's time field can be checked
			// against roughly 2.
			Host.Run(2f);
			tracker.SendInformation("change");
			// curWorld is set before leaving MapScene, because only the exit record carries the
			// world, as "bay".
			GlobalSettings.curWorld = WorldNameEnum.BAY;
			// Leaving MapScene for HubScene is what produces the third record, "exit".
			Load("HubScene");
			Assert.Equal(new[] { "enter", "change", "exit" }, Omniture.Tracked.ConvertAll(t => t.Key));
			Assert.All(Omniture.Tracked, t => Assert.Equal("MapScene", t.Value["pageName"]));
			// Index 1 is the "change" record, and it must not carry a siteSection.
			Assert.False(Omniture.Tracked[1].Value.ContainsKey("siteSection"));
			Dictionary<string, string> exit = Omniture.Tracked[2].Value;
			Assert.Equal("bay", exit["siteSection"]);
			// The time is parsed with the invariant culture so a machine whose locale uses a comma
			// decimal separator cannot break the parse; 1.9 to 2.2 allows for frame stepping
			// around Host.Run(2f).
			Assert.InRange(float.Parse(exit["time"], CultureInfo.InvariantCulture), 1.9f, 2.2f);
			Assert.Empty(Host.Exceptions);
		} finally {
			TelteRex.BUILD_STORE = store;
		}
	}

	/// <summary>
	/// With 128 MB of graphics memory the quality drops to LOW, objects needing more are destroyed,
	/// and a listed device model is disabled; with 512 MB everything stays.
	/// </summary>
	[Fact]
	public void LowGraphicsMemoryDropsQualityRemovesObjectsNeedingMoreAndListedModelsAreDisabled()
	{
		// Both SystemInfo fields are written by this test, so the originals are saved here and
		// restored in the finally block.
		int memory = SystemInfo.graphicsMemorySize;
		string model = SystemInfo.deviceModel;
		try {
			// DeviceQuality keeps its decision in static fields, so they are reset to make it
			// decide again from the memory value set next.
			ResetDeviceQuality();
			SystemInfo.graphicsMemorySize = 128;
			SystemInfo.deviceModel = "Kindle Fire";
			// The objects are declared outside the builder so the asserts can reach them; Unity's
			// overloaded == reports a destroyed object as null.
			GameObject water = null, snow = null, listed = null, other = null, skin = null;
			DeviceQuality quality = null;
			Camera camera = null;
			Host.Build(() => {
				quality = new GameObject("Quality").AddComponent<DeviceQuality>();
				water = new GameObject("Water");
				// Water keeps the checker's default minimum quality and is expected to be
				// destroyed at LOW, while Snow, asking only for LOW, survives.
				water.AddComponent<DeviceQualityChecker>();
				snow = new GameObject("Snow");
				snow.AddComponent<DeviceQualityChecker>().m_minRequiredQuality = DeviceQualityEnum.LOW;
				listed = new GameObject("Listed");
				listed.AddComponent<DisableForDevices>().m_androidDeviceNames = new[] { "Nexus 7", "Kindle Fire" };
				other = new GameObject("Other");
				// Other lists only "Kindle" and stays active below, so a name that is only part of
				// the device model does not disable an object.
				other.AddComponent<DisableForDevices>().m_androidDeviceNames = new[] { "Kindle" };
				camera = new GameObject("Camera").AddComponent<Camera>();
				skin = new GameObject("Pup");
				// The mesh is given so DisableCulling has bounds to replace; the asserts expect a
				// box 500 wide centred near z 499.85.
				skin.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
				skin.AddComponent<DisableCulling>().m_camera = camera;
			});
			Host.Frame(Dt);
			Assert.Equal(DeviceQualityEnum.LOW, DeviceQuality.quality);
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			// The DeviceQuality object itself is gone after its first frame, and its static result
			// remains readable.
			Assert.True(quality == null);
			Assert.True(water == null);
			Assert.False(snow == null);
			Assert.False(listed.activeSelf);
			Assert.True(other.activeSelf);
			Bounds bounds = skin.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds;
			Assert.Equal(499.85f, bounds.center.z, 2);
			Assert.Equal(500f, bounds.size.x);

			// A checker alone decides the quality itself; enough memory keeps everything.
			ResetDeviceQuality();
			// With 512 MB and only a checker in the scene, the checker alone is expected to set
			// HIGH and quality level 2.
			SystemInfo.graphicsMemorySize = 512;
			Host.Build(() => { water = new GameObject("Water"); water.AddComponent<DeviceQualityChecker>(); });
			Host.Frame(Dt);
			Assert.Equal(DeviceQualityEnum.HIGH, DeviceQuality.quality);
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			Assert.False(water == null);
			Assert.Empty(Host.Exceptions);
		} finally {
			SystemInfo.graphicsMemorySize = memory;
			SystemInfo.deviceModel = model;
		}
	}

	/// <summary>
	/// Clears the private static _init flag and sets _quality back to NONE through reflection, so
	/// the next DeviceQuality or checker decides afresh.
	/// </summary>
	static void ResetDeviceQuality()
	{
		typeof(DeviceQuality).GetField("_init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(DeviceQuality).GetField("_quality", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DeviceQualityEnum.NONE);
	}

	/// <summary>
	/// First prompt within 12 s, later prompts on a longer interval with the second sound, and a
	/// tap restarting the wait.
	/// </summary>
	[Fact]
	public void IdlePromptRepeatsAfterTheSecondIdleTimeWithItsOwnSoundAndInputResetsTheTimer()
	{
		SoundFXPlayer sfx = null;
		InactiveSignaler idle = null;
		Host.Build(() => {
			sfx = new GameObject("SoundFX").AddComponent<SoundFXPlayer>();
			var go = new GameObject("Idle");
			idle = go.AddComponent<InactiveSignaler>();
			// Listening for touch is what lets the tap below restart the idle timer.
			idle.m_listenForTouch = true;
			InactiveListener listener = go.AddComponent<InactiveListener>();
			listener.m_soundFx = sfx;
			listener.m_firstInactiveSounds = new[] { "Ryder/first" };
			listener.m_secondInactiveSounds = new[] { "Ryder/second" };
		});
		var fired = new List<bool>();
		// The signal's argument is true for the first idle prompt and false for each repeat.
		idle.InactiveSignal.connect(first => fired.Add(first));
		// Running is turned on only after the listener is connected, so the first signal cannot be
		// missed.
		idle.Running = true;

		Host.Run(12f);
		Assert.Equal(new[] { true }, fired);
		// No repeat comes in the 14 s after the first prompt, so the repeat interval here is
		// longer than 14 s.
		Host.Run(14f);
		Input.Tap(new Vector2(10, 10));
		// The tap restarted the timer, so the next 10 s bring no prompt.
		Host.Run(10f);
		Assert.Equal(new[] { true }, fired);
		// Another 11 s, 21 s after the tap, brings the repeat with false as its argument.
		Host.Run(11f);
		Assert.Equal(new[] { true, false }, fired);
		// The repeat played the clip from m_secondInactiveSounds rather than the first list.
		Assert.EndsWith("Ryder/second", sfx.m_audioSource.clip.name);
		// 22 s more brings one more repeat, so the second prompt keeps recurring.
		Host.Run(22f);
		Assert.Equal(new[] { true, false, false }, fired);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// The hand starts hidden at its world target, fades in, shrinks on press, moves, fades out,
	/// and an ImagePulse on the same image rises and falls.
	/// </summary>
	[Fact]
	public void TutorialHandStartsHiddenShowsAtTheWorldTargetPressesMovesFadesAndPulses()
	{
		TutorialHand hand = null;
		GameObject target = null;
		Host.Build(() => {
			// The camera sits at z -10, so a target at (2, 1, 0) is right of and above its axis
			// and lands in the upper right of the viewport.
			new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			target = new GameObject("Target");
			target.transform.position = new Vector3(2, 1, 0);
			var handImage = new GameObject("Hand", typeof(RectTransform));
			handImage.AddComponent<Image>();
			hand = new GameObject("Tutorial").AddComponent<TutorialHand>();
			// m_target is the image's RectTransform; the hand moves, scales and fades this one
			// object.
			hand.m_target = (RectTransform)handImage.transform;
		});
		Host.Frame(Dt);
		Image image = hand.m_target.GetComponent<Image>();
		// After one frame the image is fully transparent: the hand starts hidden.
		Assert.Equal(0f, image.color.a);

		// The same helper computes the expected anchor, so equality with anchorMin shows the hand
		// placed itself at the target's viewport point.
		Vector2 anchor = SpaceTransform.WorldToViewport(hand.m_target, target);
		Assert.Equal(anchor, hand.m_target.anchorMin);
		Assert.True(anchor.x > 0.5f && anchor.y > 0.5f);
		hand.Show();
		// Exactly fadeDuration seconds bring alpha to 1 within three decimals.
		Host.Run(hand.fadeDuration);
		Assert.Equal(1f, image.color.a, 3);
		// A press scales the hand to 0.75 within 0.2 s.
		hand.MouseDown();
		Host.Run(0.2f);
		Assert.Equal(0.75f, hand.m_target.localScale.x, 3);
		hand.MouseUp();
		// Releasing and moving together: after 0.6 s the scale is back at 1 and anchoredPosition
		// has reached (100, 50).
		hand.MoveTo(new Vector2(100, 50));
		Host.Run(0.6f);
		Assert.Equal(1f, hand.m_target.localScale.x, 3);
		Assert.Equal(new Vector2(100, 50), hand.m_target.anchoredPosition);
		hand.Hide();
		Host.Run(1f);
		Assert.Equal(0f, image.color.a, 3);

		// The pulse works on the same image, reaching full alpha after 0.5 s and fading back to
		// zero 0.6 s later.
		ImagePulse pulse = hand.m_target.gameObject.AddComponent<ImagePulse>();
		pulse.m_target = hand.m_target;
		pulse.Pulse();
		Host.Run(0.5f);
		Assert.Equal(1f, image.color.a, 2);
		Host.Run(0.6f);
		Assert.Equal(0f, image.color.a, 2);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Create, save, reload, read back and delete a profile, then store a name that needs JSON
	/// escaping.
	/// </summary>
	[Fact]
	public void ProfileIsCreatedByNameSavedListedReadBackAndDeletedWithTheNameInTheConfirmText()
	{
		// Each Load rebuilds the UI from BuildProfileSelect, while the saved profile data carries
		// over between loads.
		Host.RegisterScene("ProfileSelectScene", BuildProfileSelect);
		Load("ProfileSelectScene");
		ProfileSelectScene scene = Object.FindObjectOfType<ProfileSelectScene>();
		// Slot 1 is empty, so clicking it opens the new-profile overlay.
		Click(scene.m_profiles[1]);
		Assert.True(scene.m_newProfileOverlay.activeSelf);
		scene.m_newPlayerSelectButton.GetComponent<InputField>().text = "Alice";
		// The name is submitted with the Return key rather than through the Done button.
		Input.PressKey(KeyCode.Return);
		Host.Frame(Dt);
		Assert.False(scene.m_newProfileOverlay.activeSelf);
		Assert.True(scene.m_deleteButton.activeSelf);
		// The name is stored under slot 1 only; slot 0 stays null.
		Assert.Equal("Alice", ProfileUser.GetUserName(1));
		Assert.Null(ProfileUser.GetUserName(0));

		// Achievements and badges are kept in the same PlayerPrefs JSON.
		AchievementManager achievements = ProfileUser.GetCurrentUser().m_achievementManager;
		achievements.GotAchievement(Achievements.ACHIEVEMENT_02);
		Assert.True(achievements.HasAchievementNew(Achievements.ACHIEVEMENT_02));
		// Setting a real badge returns true, and setting NONE returns false.
		Assert.True(achievements.SetLevel0Badge((AwardBadge)2));
		Assert.False(achievements.SetLevel0Badge(AwardBadge.NONE));
		// Saving here is what the second Load reads back.
		ProfileUser.SaveCurrentUser();

		// A later visit lists the name; selecting it reads the profile back.
		Load("ProfileSelectScene");
		scene = Object.FindObjectOfType<ProfileSelectScene>();
		Assert.Equal("Alice", Label(scene.m_profiles[1]).text);
		// An empty slot's label is the empty string.
		Assert.Equal("", Label(scene.m_profiles[2]).text);
		Click(scene.m_profiles[1]);
		Assert.False(scene.m_newProfileOverlay.activeSelf);
		achievements = ProfileUser.GetCurrentUser().m_achievementManager;
		Assert.True(achievements.HasAchievement(Achievements.ACHIEVEMENT_02));
		Assert.False(achievements.HasAchievement(Achievements.ACHIEVEMENT_03));
		Assert.False(achievements.HasAchievementNew(Achievements.ACHIEVEMENT_02));
		Assert.Equal((AwardBadge)2, achievements.GetLevel0Badge());

		Click(scene.m_deleteButton);
		Assert.True(scene.m_deleteOverlay.activeSelf);
		// The dialog text starts as the template "Delete {0}?" from BuildProfileSelect, and the
		// name replaces the placeholder.
		Assert.Equal("Delete Alice?", scene.m_dialogText.GetComponent<Text>().text);
		Click(scene.m_deleteYesButton);
		Assert.False(scene.m_deleteOverlay.activeSelf);
		Assert.False(scene.m_deleteButton.activeSelf);
		Assert.Equal("", Label(scene.m_profiles[1]).text);
		// Deleting clears the name from slot 1, hides the delete button and empties the label.
		Assert.Null(ProfileUser.GetUserName(1));

		// A name with quotes and a backslash is stored as JSON that reads back.
		Click(scene.m_profiles[2]);
		// Quotes and a backslash must be escaped in the stored JSON to read back unchanged.
		scene.m_newPlayerSelectButton.GetComponent<InputField>().text = "Al \"Bo\" \\";
		Input.PressKey(KeyCode.Return);
		Host.Frame(Dt);
		Assert.Equal("Al \"Bo\" \\", ProfileUser.GetUserName(2));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Lays out four profile slots, each a button with a child named "Text" that Label finds, plus
	/// the delete, play, confirm and new-profile controls the scene refers to.
	/// </summary>
	static void BuildProfileSelect()
	{
		ProfileSelectScene scene = new GameObject("ProfileSelectScene").AddComponent<ProfileSelectScene>();
		scene.m_profiles = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			scene.m_profiles[i] = UiButton("Profile" + i, null);
			var text = new GameObject("Text");
			text.transform.SetParent(scene.m_profiles[i].transform);
			text.AddComponent<Text>();
		}
		scene.m_deleteButton = UiButton("Delete", null);
		scene.m_playButton = UiButton("Play", null);
		scene.m_deleteOverlay = new GameObject("DeleteOverlay");
		// The delete overlay starts hidden so the delete click's effect can be seen.
		scene.m_deleteOverlay.SetActive(false);
		scene.m_dialogText = new GameObject("DialogText");
		scene.m_dialogText.transform.SetParent(scene.m_deleteOverlay.transform);
		// The {0} placeholder is filled with the profile name when the delete dialog opens.
		scene.m_dialogText.AddComponent<Text>().text = "Delete {0}?";
		scene.m_dialogText.AddComponent<I2.Loc.LocalizeTemplate>();
		scene.m_deleteYesButton = UiButton("Yes", scene.m_deleteOverlay);
		scene.m_deleteNoButton = UiButton("No", scene.m_deleteOverlay);
		scene.m_newProfileOverlay = new GameObject("NewProfileOverlay");
		scene.m_newPlayerSelectButton = new GameObject("Name");
		scene.m_newPlayerSelectButton.transform.SetParent(scene.m_newProfileOverlay.transform);
		scene.m_newPlayerSelectButton.AddComponent<InputField>();
		scene.m_newPlayerDoneButton = UiButton("Done", scene.m_newProfileOverlay);
	}

	/// <summary>
	/// Makes a UI object with a RectTransform, Image and Button, parented only when a parent is
	/// given.
	/// </summary>
	static GameObject UiButton(string name, GameObject parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		return go;
	}

	/// <summary>
	/// Relies on the child named "Text" that BuildProfileSelect adds under every slot.
	/// </summary>
	static Text Label(GameObject button) { return button.transform.Find("Text").GetComponent<Text>(); }

	/// Loads a scene as the game does: built at the end of the frame, started in the next.
	static void Load(string scene)
	{
		// LoadLevel only requests the scene, so two frames run: one to build it and one to start
		// it.
		Application.LoadLevel(scene);
		Host.Frame(Dt);
		Host.Frame(Dt);
	}

	static void Click(GameObject button)
	{
		// onClick is invoked directly, with no pointer events, and one frame lets the scene react.
		button.GetComponent<Button>().onClick.Invoke();
		Host.Frame(Dt);
	}
}
