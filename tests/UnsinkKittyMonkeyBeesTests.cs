/*
 * Four minigames (Unsink the Cap'n, Water Kitty, Monkey Business and Sleepy Bees) are played from
 * their controllers' start until results are requested. Each Build method creates the scene inside
 * Host.Build, calling Common first so _cam and _sfx exist for the rest, and returns a holder with
 * what the test needs to reach. Tests advance time with Step, Steps and StepUntil, which after
 * every frame call Touches so each watched mover and collider pair gets its first contact through
 * FirstTouch, recorded in _touched. Input is given as taps through full-screen tap buttons or as
 * touch drags made of Began, Moved and Ended phases. Rewards are checked in
 * GlobalSettings.rewardEarnedState, true when earned and null when not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Unsink the Cap'n, Water Kitty, Monkey Business and Sleepy Bees, each played from its
/// controller's Start to the ResultsScene request, with the scene's objects wired as the scene
/// would and input given through the stand-in's device.
public class UnsinkKittyMonkeyBeesTests : GameTest
{
	/// <summary>
	/// Set by Common and used by Voice, the drag helpers and every screen-point conversion.
	/// </summary>
	Camera _cam;
	SoundFXPlayer _sfx;
	/// Pairs (mover, trigger/obstacle) watched each frame: a first touch is delivered as physics would.
	readonly List<KeyValuePair<Collider, Collider>> _watch = new List<KeyValuePair<Collider, Collider>>();
	/// <summary>
	/// Colliders already touched by a watched mover; FirstTouch fills it, and tests check
	/// membership and counts on it.
	/// </summary>
	readonly HashSet<Collider> _touched = new HashSet<Collider>();

	// ---- shared scene helpers ----

	/// A trigger box of the given size with the given behaviour.
	static T Trigger<T>(string name, Vector3 pos, Vector3 size, Transform parent = null) where T : Component
	{
		// Creates the object with Go, then adds the box of the given size through Box.
		return Box<T>(Go(name, pos, parent), size, true);
	}

	/// <summary>
	/// Scenes are registered and the camera and sound player created before LevelSetup, so
	/// LevelSetup and the later wiring can use _cam and _sfx.
	/// </summary>
	void Common(RescueRewards reward, Pup pup)
	{
		Scenes.Register();
		_cam = MainCamera();
		_sfx = Sfx();
		LevelSetup(reward, pup);
	}

	/// <summary>
	/// Every voice line shares the one SoundFXPlayer made in Common.
	/// </summary>
	PlayLocalizedSound Voice(string name, string clip)
	{
		PlayLocalizedSound voice = Add<PlayLocalizedSound>(name);
		voice.m_soundFX = _sfx;
		voice.m_sound = clip;
		return voice;
	}

	/// <summary>
	/// Each call appends one pair per collider, so a collider passed twice is paired twice.
	/// </summary>
	void Watch(Collider mover, IEnumerable<Collider> others)
	{
		foreach (Collider c in others) _watch.Add(new KeyValuePair<Collider, Collider>(mover, c));
	}

	/// The first touch of each watched pair, delivered as physics would.
	void Touches()
	{
		// The pairs are copied first, so a touch callback that changes _watch cannot break the
		// loop.
		foreach (var pair in _watch.ToArray()) FirstTouch(pair.Key, pair.Value, _touched);
	}

	/// One frame, then the watched touches.
	void Step()
	{
		Host.Frame(Dt);
		Touches();
	}

	/// <summary>
	/// Runs frames for the given seconds, delivering watched touches after each one.
	/// </summary>
	void Steps(float seconds) { RunFrames(seconds, Touches); }

	void StepUntil(Func<bool> done, float limit = 30f)
	{
		// Fails with "timed out" once i * Dt reaches the limit, so with the default 30 s at most
		// 30 / Dt frames run.
		for (int i = 0; !done(); i++) {
			Assert.True(i * Dt < limit, "timed out");
			Step();
		}
	}

	/// A one-finger drag through world points, one frame a step, held at the end.
	void Drag(Vector3 from, params Vector3[] through)
	{
		// The finger goes down at the start point for one frame before any Moved phase.
		Input.SetTouches(new Touch(0, Screen(from, _cam), TouchPhase.Began));
		Step();
		DragOn(from, through);
	}

	void DragOn(Vector3 from, params Vector3[] through)
	{
		foreach (Vector3 to in through) {
			// Each leg is split into eight Moved frames; a leg from (0, -3) to (0, 3) advances
			// 0.75 units a frame.
			for (int i = 1; i <= 8; i++) {
				Input.SetTouches(new Touch(0, Screen(Vector3.Lerp(from, to, i / 8f), _cam), TouchPhase.Moved));
				Step();
			}
			// The next leg starts where this one ended.
			from = to;
		}
	}

	void Release()
	{
		// The finger lifts wherever Input last reported the pointer, that is where the drag ended.
		Input.SetTouches(new Touch(0, Input.mousePosition, TouchPhase.Ended));
		Step();
	}

	/// A line to trace: a handle (layer 8) dragged by SelectAndDrag over a plane (layer 9) from the
	/// line's start to its end trigger; the line draw starts inactive.
	RaycastLineDraw Line(Transform parent, Vector3 from, Vector3 to)
	{
		// The plane is on layer 9 and the drag's mask is 1 << 9, so SelectAndDrag's raycasts hit
		// only the plane.
		Box("DragPlane", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f), parent).layer = 9;
		GameObject root = Go("LineDraw", Vector3.zero, parent);
		RaycastLineDraw line = root.AddComponent<RaycastLineDraw>();
		// The handle sits half a unit along the line from its start, so a drag starting at its
		// position grabs it.
		GameObject handle = Go("Handle", from + (to - from).normalized * 0.5f, parent);
		handle.layer = 8;
		BoxCollider col = handle.AddComponent<BoxCollider>();
		col.size = new Vector3(0.5f, 0.5f, 0.5f);
		SelectAndDrag drag = Go("Drag", Vector3.zero, root.transform).AddComponent<SelectAndDrag>();
		drag.m_camera = _cam;
		drag.m_layerMask = 1 << 9;
		drag.m_dragZ = false;
		drag.target = col;
		line.m_lineStart = Go("LineStart", from, parent).transform;
		// The end is a 1-unit trigger box carrying OnCollisionEnterEmitSignal.
		line.m_lineEnd = Trigger<OnCollisionEnterEmitSignal>("LineEnd", to, Vector3.one, parent).transform;
		line.m_draggableObject = handle.transform;
		// The root starts inactive so the game can turn the line on; Sleepy Bees activates it
		// itself.
		root.SetActive(false);
		// The handle is watched against the end trigger so Trace can confirm it got there.
		Watch(col, new[] { line.m_lineEnd.GetComponent<Collider>() });
		return line;
	}

	/// The handle dragged along the line into its end trigger and released.
	void Trace(RaycastLineDraw line)
	{
		// Drags straight from the handle to the end trigger and requires the touch before lifting
		// the finger.
		Collider end = line.m_lineEnd.GetComponent<Collider>();
		Drag(line.m_draggableObject.position, end.transform.position);
		Assert.Contains(end, _touched);
		Release();
	}

	// ---- Unsink the Cap'n ----

	class Unsink
	{
		/// <summary>
		/// The objects a test must reach after the build.
		/// </summary>
		public GameObject pup, handle, buoy, ropeTarget, listener;
		public Button tap;
		public RaycastLineDraw line;
		public List<Collider> weeds = new List<Collider>();
		public TutorialHand hand2;
	}

	Unsink BuildUnsink()
	{
		var s = new Unsink();
		Host.Build(() => {
			// Common runs inside Build, so the scene objects already exist when the controllers
			// start.
			Common(RescueRewards.ZoominZuma, Pup.Zuma);
			PlayLocalizedSound t1 = Voice("Tutorial1", "Ryder/ryder_13_1");
			PlayLocalizedSound t2 = Voice("Tutorial2", "Ryder/ryder_15_1");

			// game 1: Zuma swims forward (into the screen) in two lanes past seaweed to the end trigger
			UnsinkTheCapnGame1 g1 = Add<UnsinkTheCapnGame1>("Game1");
			Idle(g1.gameObject);
			// Zuma starts in the left lane at x -2 and is pushed along +z without gravity.
			s.pup = Go("Zuma", new Vector3(-2, 0, 0));
			s.pup.AddComponent<Rigidbody>().useGravity = false;
			BoxCollider pupCol = s.pup.AddComponent<BoxCollider>();
			s.pup.AddComponent<ForceMove>().m_direction = Vector3.forward;
			GameObject weeds = Go("Seaweed"), fish = Go("Fish"), cheers = Go("Encourage");
			// Weed1 lies in the left lane at z 15 and Weed2 in the right lane at z 30; a clean run
			// moves right before z 15 and back left after z 20.
			s.weeds.Add(Trigger<OnTriggerEnterEmitSignal>("Weed1", new Vector3(-2, 0, 15), new Vector3(1.5f, 1, 1), weeds.transform).GetComponent<Collider>());
			s.weeds.Add(Trigger<OnTriggerEnterEmitSignal>("Weed2", new Vector3(2, 0, 30), new Vector3(1.5f, 1, 1), weeds.transform).GetComponent<Collider>());
			Trigger<OnTriggerEnterEmitSignal>("Fish1", new Vector3(-2, 0, 40), Vector3.one, fish.transform);
			// The cheer boxes are 10 wide, so they span both lanes.
			Trigger<OnTriggerEnterEmitSignal>("Cheer1", new Vector3(0, 0, 20), new Vector3(10, 1, 1), cheers.transform);
			Trigger<OnTriggerEnterEmitSignal>("Cheer2", new Vector3(0, 0, 35), new Vector3(10, 1, 1), cheers.transform);
			g1.m_endTrigger = Trigger<OnTriggerEnterEmitSignal>("End", new Vector3(0, 0, 50), new Vector3(10, 10, 1));
			// Zuma is watched against every seaweed, fish and cheer collider plus the end trigger.
			Watch(pupCol, new[] { weeds, fish, cheers }.SelectMany(c => c.GetComponentsInChildren<Collider>()).Concat(new[] { g1.m_endTrigger.GetComponent<Collider>() }));
			s.listener = new GameObject("TapListener", typeof(RectTransform));
			s.tap = s.listener.AddComponent<Button>();
			s.tap.onClick.AddListener(g1.HandleClick);
			// The tap listener starts inactive; the test expects the game to turn it on for the
			// swim and off at the end.
			s.listener.SetActive(false);
			g1.m_pup = s.pup;
			g1.m_leftLaneX = -2;
			g1.m_rightLaneX = 2;
			g1.m_clickBuffer = 20;
			g1.m_pupAnimator = Go("ZumaModel", Vector3.zero, s.pup.transform).AddComponent<Animator>();
			g1.m_soundFx = _sfx;
			g1.m_game1Container = Go("Game1Container");
			g1.m_fishContainer = fish;
			g1.m_seaweedContainer = weeds;
			g1.m_encourageContainer = cheers;
			g1.m_tutorialHand = Hand(true);
			g1.m_clickListener = s.listener;

			// game 2: a rope handle dragged up the line from Zuma's launcher to the buoy's target
			UnsinkTheCapnGame2 g2 = Add<UnsinkTheCapnGame2>("Game2");
			Idle(g2.gameObject);
			// The rope line runs from (0, -3) to (0, 3), so its handle starts at (0, -2.5).
			RaycastLineDraw line = Line(null, new Vector3(0, -3, 0), new Vector3(0, 3, 0));
			s.handle = line.m_draggableObject.gameObject;
			s.line = line;
			s.buoy = Go("Buoy", new Vector3(0, -3.5f, 0));
			StretchBetweenTransforms rope = Add<StretchBetweenTransforms>("Rope");
			rope.m_target = Go("RopeMesh").transform;
			rope.m_start = Go("Launcher", new Vector3(0, -4, 0)).transform;
			// The rope is stretched between the launcher and the buoy; after the draw the buoy is
			// expected to be parented to the rope target.
			rope.m_end = s.buoy.transform;
			s.ropeTarget = Go("RopeTarget", new Vector3(0, 3, 0));
			g2.m_rope = rope;
			g2.m_ropeTargetPoint = s.ropeTarget.transform;
			g2.m_lineDrawSetup = line;
			g2.m_pupForceMove = Go("Zuma2").AddComponent<ForceMove>();
			g2.m_anchorForceMove = Go("AnchorBody").AddComponent<ForceMove>();
			g2.m_anchorForceMove.m_direction = Vector3.up;
			foreach (ForceMove f in new[] { g2.m_pupForceMove, g2.m_anchorForceMove }) {
				f.GetComponent<Rigidbody>().useGravity = false;
				// Both bodies start with their push switched off and gravity off.
				f.enabled = false;
			}
			g2.m_buoy = s.buoy;
			g2.m_pupAnimator = Go("Zuma2Model").AddComponent<Animator>();
			g2.m_fishAnimator = Go("FishSchool").AddComponent<Animator>();
			g2.m_soundFx = _sfx;
			g2.m_buoyLaunchSFX = Clip("launch");
			g2.m_attachedSFX = Clip("attached");
			g2.m_swimUpSFX = Clip("swimUp");
			g2.m_tutorialHand = s.hand2 = Hand(true);
			g2.m_tutorialArrow = Go("Arrow");
			g2.m_tutorialArrow.AddComponent<CanvasGroup>();
			g2.m_anchor = Go("Anchor", new Vector3(0, 3, 0));
			g2.m_successParticles = Go("Success").AddComponent<ParticleSystem>();
			g2.m_shootPuff = Go("Puff").AddComponent<ParticleSystem>();
			g2.m_shootBubbles = Go("Bubbles").AddComponent<ParticleSystem>();

			UnsinkTheCapnGameController ctl = Add<UnsinkTheCapnGameController>("UnsinkTheCapnGameController");
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_game1 = g1;
			ctl.m_game2 = g2;
			ctl.m_depthOfField = Go("DOF").AddComponent<UnityStandardAssets.ImageEffects.DepthOfFieldOpaque>();
		});
		return s;
	}

	/// A tap on the screen beside Zuma (dx world units across), through the full-screen tap listener.
	void TapBeside(GameObject pup, Button listener, float dx)
	{
		// The pointer is placed dx units beside the pup on screen, then the listener button is
		// clicked, which must report true.
		Input.Click(Screen(pup.transform.position + new Vector3(dx, 0, 0), _cam));
		Assert.True(listener.Click());
		Step();
	}

	/// Game 2: the rope handle dragged up the line to the buoy's target; the rope and the climb follow.
	void DrawRope(Unsink s)
	{
		// Traces the line, then checks the buoy is attached to the rope target after 2 s and
		// allows 6 s for the climb.
		Trace(s.line);
		Steps(2f);
		Assert.Equal(s.ropeTarget.transform, s.buoy.transform.parent);
		Steps(6f);
	}

	[Fact]
	public void UnsinkTheCapnDodgingSeaweedThenDrawingTheRopeEarnsTheReward()
	{
		Unsink s = BuildUnsink();
		// 1.5 s of intro pass before the level set-up and tap listener are checked.
		Steps(1.5f);
		AssertLevelSetup(RescueRewards.ZoominZuma, Pup.Zuma);
		Assert.True(s.listener.activeSelf);
		StepUntil(() => s.pup.transform.position.z > 5);
		// A tap 3 units to the right moves Zuma to the right lane, x 2, before Weed1.
		TapBeside(s.pup, s.tap, 3);
		StepUntil(() => s.pup.transform.position.z > 20);
		Assert.Equal(2f, s.pup.transform.position.x);
		TapBeside(s.pup, s.tap, -3);
		// 0.01 units is inside the dead zone, so Zuma stays at x -2 as asserted after the swim.
		TapBeside(s.pup, s.tap, 0.01f);	// inside the dead zone: ignored
		StepUntil(() => !s.listener.activeSelf);
		Assert.Equal(-2f, s.pup.transform.position.x);
		Assert.Empty(_touched.Intersect(s.weeds));
		// The reward is already set when game 1 ends, before the rope is drawn.
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);

		// idle before drawing: the hint hand shows
		Steps(13f);
		// After 13 s without input the hint hand's alpha is above 0.1.
		Assert.True(s.hand2.m_canvasGroup.alpha > 0.1f);
		DrawRope(s);
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);
	}

	[Fact]
	public void UnsinkTheCapnHittingSeaweedAndDrawingOffTheLineEarnsNoReward()
	{
		Unsink s = BuildUnsink();
		// Without taps Zuma stays in the left lane and meets Weed1 at z 15.
		StepUntil(() => !s.listener.activeSelf && s.pup.transform.position.z > 50);
		Assert.Contains(s.weeds[0], _touched);
		Steps(2.5f);
		// off the line: the handle goes back to its start
		Vector3 start = s.handle.transform.position;
		// The drag leaves the line sideways to (3, -1); the handle is expected back at its start.
		Drag(start, new Vector3(0, -1, 0), new Vector3(3, -1, 0));
		Assert.Equal(start, s.handle.transform.position);
		Release();
		DrawRope(s);
		AssertResultsRequested();
		// Null, not false, marks the reward as not earned.
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);
	}

	// ---- Water Kitty ----

	class Kitty
	{
		public GameObject skye, marshall, listener;
		public Button tap;
		public List<Collider> clouds = new List<Collider>();
		public Collider end;
		public TutorialHand hand2;
		public int steps;
	}

	Kitty BuildWaterKitty()
	{
		var s = new Kitty();
		Host.Build(() => {
			Common(RescueRewards.SilverLining, Pup.Skye);
			SimpleFollower follow = _cam.gameObject.AddComponent<SimpleFollower>();
			// The camera follows Skye along x only and keeps its own height.
			follow.m_followY = false;

			// game 1: Skye flies right, the camera following; taps above or below her change lane
			GameObject game1 = Go("Game1");
			Idle(game1);
			WaterKittyGame1 g1 = game1.AddComponent<WaterKittyGame1>();
			WaterKittyTutorial1 t1 = game1.AddComponent<WaterKittyTutorial1>();
			// Skye starts in the bottom lane at y -2 and is pushed along +x.
			s.skye = Go("Skye", new Vector3(0, -2, 0));
			s.skye.AddComponent<Rigidbody>().useGravity = false;
			Collider skyeCol = s.skye.AddComponent<BoxCollider>();
			g1.m_skyeForceMove = s.skye.AddComponent<ForceMove>();
			g1.m_skyeForceMove.m_direction = Vector3.right;
			follow.m_objectToFollow = s.skye.transform;
			g1.m_game1Container = Go("Game1Container");
			g1.m_obstacleContainer = Go("Clouds", Vector3.zero, g1.m_game1Container.transform);
			// Cloud1 sits in the bottom lane at x 15 and Cloud2 in the top lane at x 30; a clean
			// run goes up after x 5 and down after x 22.
			s.clouds.Add(Trigger<OnTriggerEnterEmitSignal>("Cloud1", new Vector3(15, -2, 0), new Vector3(1.5f, 1.5f, 1), g1.m_obstacleContainer.transform).GetComponent<Collider>());
			s.clouds.Add(Trigger<OnTriggerEnterEmitSignal>("Cloud2", new Vector3(30, 2, 0), new Vector3(1.5f, 1.5f, 1), g1.m_obstacleContainer.transform).GetComponent<Collider>());
			g1.m_encourageEmitters = new[] { 20f, 35f }.Select(x => Trigger<OnTriggerEnterEmitSignal>("Cheer", new Vector3(x, 0, 0), new Vector3(1, 10, 1), g1.m_game1Container.transform)).ToArray();
			g1.m_endLevel = Trigger<OnTriggerEnterEmitSignal>("End", new Vector3(50, 0, 0), new Vector3(1, 10, 1), g1.m_game1Container.transform);
			s.end = g1.m_endLevel.GetComponent<Collider>();
			Watch(skyeCol, g1.m_game1Container.GetComponentsInChildren<Collider>());
			s.listener = new GameObject("TapListener", typeof(RectTransform));
			s.tap = s.listener.AddComponent<Button>();
			s.tap.onClick.AddListener(g1.HandleScreenClick);
			s.listener.SetActive(false);
			g1.m_screenClickObj = s.listener;
			g1.m_soundFx = _sfx;
			g1.m_skye = s.skye;
			g1.m_buffer = 20;
			g1.m_topLaneY = 2;
			g1.m_botLaneY = -2;
			g1.m_laneChangeSpeed = 4;
			g1.m_pupEndPos = Go("SkyeEnd", new Vector3(100, 2, 0)).transform;
			// The camera's end spot (100, 0, -10) is where the test expects the camera once game 2
			// starts.
			g1.m_cameraEndPos = Go("CameraEnd", new Vector3(100, 0, -10)).transform;
			g1.m_skyeMask = Go("Mask");
			g1.m_skyeMustache = Go("Mustache");
			g1.m_skyeMask.SetActive(false);
			g1.m_skyeMustache.SetActive(false);
			g1.m_skyeAnimator = Go("SkyeModel", Vector3.zero, s.skye.transform).AddComponent<Animator>();
			g1.m_backpackAnimator = Go("Backpack", Vector3.zero, s.skye.transform).AddComponent<Animator>();
			g1.m_tutorialHand = t1.m_tutorialHand = Hand(true);
			g1.m_cameraTransition = Add<CameraTransitionIn>("TransitionIn");
			g1.m_laneChangeClip = AudioClip.Create("whoosh", 0.3f);
			g1.m_skyeCloudParticles = Go("CloudParticles").AddComponent<ParticleSystem>();
			g1.m_skyePoofParticles = Go("Poof").AddComponent<ParticleSystem>();
			g1.m_poofDelay = 0.5f;
			g1.m_skyeSmokeTrails = new[] { Go("Trail") };
			t1.m_soundFx = _sfx;
			t1.m_pup = s.skye;

			// game 2: Marshall, at the camera's end spot, is tapped for the three exam steps
			GameObject game2 = Go("Game2");
			Idle(game2);
			WaterKittyGame2 g2 = game2.AddComponent<WaterKittyGame2>();
			WaterKittyTutorial2 t2 = game2.AddComponent<WaterKittyTutorial2>();
			GameObject container2 = Go("Game2Container");
			// Marshall is a clickable box inside the game 2 container, which starts inactive until
			// game 2.
			s.marshall = Box<OnMouseDownSignal>(Go("Marshall", new Vector3(100, 0, 0), container2.transform), new Vector3(2, 2, 1)).gameObject;
			container2.SetActive(false);
			g2.m_marshallClicked = s.marshall.GetComponent<OnMouseDownSignal>();
			// Every click signal is counted, including clicks the game ignores, which is why
			// ExamCali expects 6.
			g2.m_marshallClicked.ClickedSignal.connect(() => s.steps++);
			g2.m_caliAnimator = Go("Cali").AddComponent<Animator>();
			g2.m_marshallAnimator = Go("MarshallModel").AddComponent<Animator>();
			g2.m_backpackAnimator = Go("MarshallBackpack").AddComponent<Animator>();
			g2.m_blanketAnimator = Go("Blanket").AddComponent<Animator>();
			g2.m_blanketAnimator.gameObject.SetActive(false);
			g2.m_soundFx = t2.m_soundFx = _sfx;
			g2.m_tutorialHand = t2.m_tutorialHand = s.hand2 = Hand(true);
			g2.m_xRayMat = new Material("xray");
			g2.m_xRayScreenMat = new Material("xrayScreen");
			g2.m_backpack = Go("Bag");
			// Three deploy clips, one for each exam step.
			g2.m_deploySounds = new[] { "thermometer", "xray", "blanket" }.Select(n => Clip(n)).ToArray();
			g2.m_successParticles = Go("Sparkle").AddComponent<ParticleSystem>();
			g2.m_caliPurrSource = Go("Purr").AddComponent<AudioSource>();
			g2.m_caliPurrSource.clip = AudioClip.Create("purr", 1f);
			g2.m_backpackSource = Go("BagSound").AddComponent<AudioSource>();
			t2.m_game1Container = g1.m_game1Container;
			t2.m_game2Container = container2;
			t2.m_marshall = s.marshall;
			t2.m_camera = _cam;
			t2.m_cameraTransition = Add<CameraTransitionOut>("TransitionOut");

			WaterKittyGameController ctl = Add<WaterKittyGameController>("WaterKittyGameController");
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_game1 = g1;
			ctl.m_game2 = g2;
		});
		return s;
	}

	void TapAbove(GameObject pup, Button listener, float dy)
	{
		// The pointer is placed dy units above Skye on screen, then the listener button is clicked
		// and must report true.
		Input.Click(Screen(pup.transform.position + new Vector3(0, dy, 0), _cam));
		Assert.True(listener.Click());
		Step();
	}

	/// Game 2 of Water Kitty: Marshall tapped once a step (a tap during a step is ignored).
	void ExamCali(Kitty s)
	{
		// Each step gets two clicks, the second 0.2 s in and ignored by the game; 1.8 s more let
		// the step finish, so 3 steps give 6 counted clicks.
		for (int i = 0; i < 3; i++) {
			Input.Click(Screen(s.marshall.transform.position, _cam));
			Steps(0.2f);
			Input.Click(Screen(s.marshall.transform.position, _cam));
			Steps(1.8f);
		}
		Assert.Equal(6, s.steps);
		// Seven seconds let the exam finish and results be requested.
		Steps(7f);
	}

	[Fact]
	public void WaterKittySteeringPastCloudsThenThreeExamStepsEarnsTheReward()
	{
		Kitty s = BuildWaterKitty();
		Steps(0.5f);
		AssertLevelSetup(RescueRewards.SilverLining, Pup.Skye);
		Assert.True(s.listener.activeSelf);
		StepUntil(() => s.skye.transform.position.x > 5);
		// A tap below while already in the bottom lane leaves Skye at y -2.
		TapAbove(s.skye, s.tap, -3);	// already in the bottom lane: stays
		TapAbove(s.skye, s.tap, 3);
		StepUntil(() => s.skye.transform.position.x > 22);
		// Skye reached the top lane, y 2, before Cloud2 at x 30.
		Assert.Equal(2f, s.skye.transform.position.y);
		TapAbove(s.skye, s.tap, -3);
		StepUntil(() => _touched.Contains(s.end));
		Assert.Empty(_touched.Intersect(s.clouds));
		Assert.False(s.listener.activeSelf);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SilverLining]);
		Steps(4f);
		Assert.True(s.marshall.activeInHierarchy);
		// After the transition the camera sits at the end spot, with Marshall showing.
		Assert.Equal(new Vector3(100, 0, -10), _cam.transform.position);

		// idle in game 2: the hint hand taps on Marshall
		Steps(15f);
		// After 15 s without input the game 2 hint hand is clearly visible.
		Assert.True(s.hand2.m_canvasGroup.alpha > 0.5f);
		ExamCali(s);
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SilverLining]);
	}

	[Fact]
	public void WaterKittyHittingACloudEarnsNoReward()
	{
		Kitty s = BuildWaterKitty();
		// Without taps Skye stays in the bottom lane until Cloud1.
		StepUntil(() => _touched.Contains(s.clouds[0]));
		// A tap above moves her up into the lane of Cloud2 at x 30.
		TapAbove(s.skye, s.tap, 3);	// up into the second cloud
		StepUntil(() => _touched.Contains(s.end));
		Assert.Contains(s.clouds[1], _touched);
		// the funny line on the first hit only, a hit line on the second
		Assert.Single(Host.Logs, l => l.EndsWith("skye_47_9"));
		// The second hit plays one of the listed hit lines.
		Assert.Contains(Host.Logs, l => l.Contains("skye_47_5") || l.Contains("skye_47_6") || l.Contains("skye_47_7"));
		Steps(4f);
		ExamCali(s);
		AssertResultsRequested();
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.SilverLining]);
	}

	// ---- Monkey Business ----

	class Monkey
	{
		public GameObject chase, game2, game1Objects;
		public Button tap;
		public List<Collider> obstacles = new List<Collider>();
		public Collider final;
		public RaycastLineDraw line;
		public MonkeyBusinessGame2 g2;
		public TutorialHand hand2;
	}

	Monkey BuildMonkeyBusiness()
	{
		var s = new Monkey();
		Host.Build(() => {
			Common(RescueRewards.SpiderPup, Pup.Chase);
			// The controller swaps the two object groups between games; game 1's group going
			// inactive is how the tests detect its end.
			MonkeyBusinessGameController ctl = Add<MonkeyBusinessGameController>("MonkeyBusinessGameController");
			ctl.m_game1Objects = s.game1Objects = Go("Game1Objects");
			ctl.m_game2Objects = Go("Game2Objects");
			Transform g1root = s.game1Objects.transform, g2root = ctl.m_game2Objects.transform;

			// game 1: Chase runs forward (into the screen) on two pillar rows, jumping lanes
			GameObject game1 = Go("Game1", Vector3.zero, g1root);
			Idle(game1);
			MonkeyBusinessGame1 g1 = ctl.m_game1 = game1.AddComponent<MonkeyBusinessGame1>();
			MonkeyBusinessTutorial1 t1 = game1.AddComponent<MonkeyBusinessTutorial1>();
			ctl.m_tutorial1 = t1;
			s.chase = Go("Chase", new Vector3(-2, 0, 0), g1root);
			s.chase.AddComponent<Rigidbody>().useGravity = false;
			Collider chaseCol = s.chase.AddComponent<BoxCollider>();
			s.chase.AddComponent<ForceMove>().m_direction = Vector3.forward;
			g1.m_obstacleContainer = Go("Obstacles", Vector3.zero, g1root);
			// Each monkey is a trigger under its own pivot: one in the left lane at z 15, one in
			// the right lane at z 30.
			foreach (Vector3 at in new[] { new Vector3(-2, 0, 15), new Vector3(2, 0, 30) }) {
				GameObject pivot = Go("Pivot", at, g1.m_obstacleContainer.transform);
				s.obstacles.Add(Trigger<OnTriggerEnterEmitSignal>("Monkey", at, new Vector3(1.5f, 1, 1), pivot.transform).GetComponent<Collider>());
			}
			g1.m_encourageContainer = Go("Encourage", Vector3.zero, g1root);
			Trigger<OnTriggerEnterEmitSignal>("Cheer1", new Vector3(0, 0, 20), new Vector3(10, 1, 1), g1.m_encourageContainer.transform);
			Trigger<OnTriggerEnterEmitSignal>("Cheer2", new Vector3(0, 0, 35), new Vector3(10, 1, 1), g1.m_encourageContainer.transform);
			// Input ends at z 40, the right lane is forced at z 42 and the final animation trigger
			// sits at z 50, which is why Chase ends at x 2.
			g1.m_endUserInputTrigger = Trigger<OnTriggerEnterEmitSignal>("EndInput", new Vector3(0, 0, 40), new Vector3(10, 1, 1), g1root);
			g1.m_forceRightLanePositionTrigger = Trigger<OnTriggerEnterEmitSignal>("ForceRight", new Vector3(0, 0, 42), new Vector3(10, 1, 1), g1root);
			g1.m_finalAniTrigger = Trigger<OnTriggerEnterEmitSignal>("Final", new Vector3(0, 0, 50), new Vector3(10, 1, 1), g1root);
			s.final = g1.m_finalAniTrigger.GetComponent<Collider>();
			// Chase is watched against every game 1 collider except his own.
			Watch(chaseCol, g1root.GetComponentsInChildren<Collider>().Where(c => c != chaseCol));
			GameObject listener = new GameObject("TapListener", typeof(RectTransform));
			s.tap = listener.AddComponent<Button>();
			s.tap.onClick.AddListener(g1.HandleClick);
			listener.SetActive(false);
			g1.m_clickButton = listener;
			g1.m_pup = s.chase;
			g1.m_clickBuffer = 20;
			g1.m_leftLaneX = -2;
			g1.m_rightLaneX = 2;
			g1.m_pupAnimator = Go("ChaseModel", Vector3.zero, s.chase.transform).AddComponent<Animator>();
			g1.m_soundFx = t1.m_soundFx = _sfx;
			g1.m_tutorialHand = t1.m_tutorialHand = Hand(true);
			g1.m_laneChangeSFX = AudioClip.Create("jump", 0.3f);
			g1.m_walkingSFX = Go("Walking").AddComponent<AudioSource>();
			t1.m_laneLocationObjects = new[] { Go("LaneLeft", new Vector3(-2, -1, 5)), Go("LaneRight", new Vector3(2, -1, 5)) };

			// game 2: the zipline traced from the pillar to the temple
			s.game2 = Go("Game2", Vector3.zero, g2root);
			Idle(s.game2);
			MonkeyBusinessGame2 g2 = ctl.m_game2 = s.g2 = s.game2.AddComponent<MonkeyBusinessGame2>();
			MonkeyBusinessTutorial2 t2 = s.game2.AddComponent<MonkeyBusinessTutorial2>();
			ctl.m_tutorial2 = t2;
			g2.m_templeSceneAnimator = s.game2.AddComponent<Animator>();
			// The zipline runs from (-3, -2) at the pillar to (3, 2) at the temple.
			s.line = g2.m_lineDrawSetup = Line(g2root, new Vector3(-3, -2, 0), new Vector3(3, 2, 0));
			g2.m_outroCameraPath1 = Go("CameraPath1", Vector3.zero, g2root).AddComponent<CameraPathAnimator>();
			// The first camera path and the two extra cameras start inactive; Zipline expects the
			// animation events to start them.
			g2.m_outroCameraPath1.gameObject.SetActive(false);
			g2.m_outroCameraPath2 = Go("CameraPath2", Vector3.zero, g2root).AddComponent<CameraPathAnimator>();
			g2.m_cameraScene1 = _cam;
			g2.m_cameraScene2 = Go("Camera2").AddComponent<Camera>();
			g2.m_cameraScene3 = Go("Camera3").AddComponent<Camera>();
			g2.m_cameraScene2.gameObject.SetActive(false);
			g2.m_cameraScene3.gameObject.SetActive(false);
			g2.m_soundFx = t2.m_soundFx = _sfx;
			g2.m_launchSFX = g2.m_attachedSFX = g2.m_mandyJumpSFX = g2.m_mandyThrowNecklaceSFX = g2.m_necklaceLandOnIdolSFX = t2.m_mandyScreechSFX = Clip("sfx");
			g2.m_ziplineAudioSource = Go("Zipline").AddComponent<AudioSource>();
			g2.m_successParticles = Go("Success").AddComponent<ParticleSystem>();
			g2.m_necklaceParticles = Go("Necklace").AddComponent<ParticleSystem>();
			g2.m_tutorialArrow = t2.m_tutorialArrow = Go("Arrow", Vector3.zero, g2root);
			g2.m_tutorialArrow.AddComponent<CanvasGroup>().alpha = 0;
			t2.m_tutorialHand = s.hand2 = Hand(true);
			t2.m_tutorialHandPositionTargets = new[] { Go("HandFrom", new Vector3(-3, -2, 0)), Go("HandTo", new Vector3(3, 2, 0)) };
		});
		return s;
	}

	/// The zipline traced; the temple animation's events start the outro camera paths.
	void Zipline(Monkey s)
	{
		Trace(s.line);
		// Sends the message the temple animation's event would, starting the first outro path and
		// showing camera 2.
		Host.Send(s.game2, "JumpAndZip");
		Steps(4f);
		Assert.True(s.g2.m_outroCameraPath1.isPlaying);
		Assert.True(s.g2.m_cameraScene2.gameObject.activeSelf);
		// The second event starts the second camera path at once.
		Host.Send(s.game2, "ShowCamera3");
		Assert.True(s.g2.m_outroCameraPath2.isPlaying);
		Steps(3f);
	}

	[Fact]
	public void MonkeyBusinessJumpingPastMonkeysThenTracingTheZiplineEarnsTheReward()
	{
		Monkey s = BuildMonkeyBusiness();
		Steps(0.5f);
		AssertLevelSetup(RescueRewards.SpiderPup, Pup.Chase);
		StepUntil(() => s.chase.transform.position.z > 5);
		TapBeside(s.chase, s.tap, 3);
		StepUntil(() => s.chase.transform.position.z > 20);
		Assert.Equal(2f, s.chase.transform.position.x);
		TapBeside(s.chase, s.tap, -3);
		// Game 1 is over once its object group has been switched off.
		StepUntil(() => !s.game1Objects.activeSelf);
		Assert.Empty(_touched.Intersect(s.obstacles));
		Assert.Contains(s.final, _touched);
		// Chase ended in the right lane after the last tap moved him left, so the ForceRight
		// trigger moved him back.
		Assert.Equal(2f, s.chase.transform.position.x);	// moved to the right lane for the ending
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SpiderPup]);

		// idle before tracing: the hint hand shows the drag
		Steps(17f);
		// After 17 s without input the tracing hint hand is clearly visible.
		Assert.True(s.hand2.m_canvasGroup.alpha > 0.5f);
		Zipline(s);
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SpiderPup]);
	}

	[Fact]
	public void MonkeyBusinessHittingAMonkeyEarnsNoReward()
	{
		Monkey s = BuildMonkeyBusiness();
		// Without taps Chase stays in the left lane and meets the first monkey at z 15.
		StepUntil(() => !s.game1Objects.activeSelf);
		Assert.Contains(s.obstacles[0], _touched);
		Steps(5f);
		Zipline(s);
		AssertResultsRequested();
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.SpiderPup]);
	}

	// ---- Sleepy Bees ----

	class Bees
	{
		public GameObject smoker;
		public List<Collider> bees = new List<Collider>();
		public RaycastLineDraw line;
		public TutorialHand idleHand1, idleHand2;
		public TutorialHand[] dashes;
		public int tutorial2Done;
	}

	Bees BuildSleepyBees()
	{
		var s = new Bees();
		Host.Build(() => {
			Common(RescueRewards.BeeSleeper, Pup.Skye);
			// One InactiveSignaler is shared by both tutorials and the controller.
			InactiveSignaler idle = Idle(Go("Inactivity"));
			SleepyBeesGameController ctl = Add<SleepyBeesGameController>("SleepyBeesGameController");
			GameObject game1 = Go("Game1"), game2 = Go("Game2");

			// game 1: the smoker dragged through three bees; each falls asleep as the smoke reaches it
			Box("DragPlane", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f), game1.transform).layer = 9;
			s.smoker = Go("Smoker", new Vector3(-5, -3, 0), game1.transform);
			// The smoker is on layer 10, outside the drag mask, so the raycast lands on the
			// layer-9 plane.
			s.smoker.layer = 10;
			BoxCollider smokerCol = s.smoker.AddComponent<BoxCollider>();
			smokerCol.size = new Vector3(0.5f, 0.5f, 0.5f);
			SelectAndDrag drag1 = Add<SelectAndDrag>("SmokerInput");
			drag1.m_camera = _cam;
			drag1.m_layerMask = 1 << 9;
			drag1.m_dragZ = false;
			drag1.target = smokerCol;
			var emitters = new List<OnTriggerEnterEmitSignal>();
			var sleeps = new List<PlayAndComplete>();
			// Bees at (-3, 0), (0, 2) and (3, 0); each trigger plays its own Sleep animation
			// through PlayOnTriggerEnterSignal and TriggerAniOnPlay.
			foreach (Vector3 at in new[] { new Vector3(-3, 0, 0), new Vector3(0, 2, 0), new Vector3(3, 0, 0) }) {
				OnTriggerEnterEmitSignal bee = Trigger<OnTriggerEnterEmitSignal>("Bee", at, Vector3.one, game1.transform);
				TriggerAniOnPlay sleep = bee.gameObject.AddComponent<TriggerAniOnPlay>();
				sleep.m_target = Go("BeeModel", at, bee.transform).AddComponent<Animator>();
				sleep.m_trigger = "Sleep";
				PlayOnTriggerEnterSignal play = bee.gameObject.AddComponent<PlayOnTriggerEnterSignal>();
				play.m_emitter = bee;
				play.m_playAndComplete = sleep;
				emitters.Add(bee);
				sleeps.Add(sleep);
				s.bees.Add(bee.GetComponent<Collider>());
			}
			Watch(smokerCol, s.bees);
			RewardIfFirstTriggerEntered reward = Add<RewardIfFirstTriggerEntered>("Reward");
			// The reward goes to the first bee; entering any of the others first loses it.
			reward.m_target = emitters[0];
			reward.m_others = emitters.Skip(1).ToArray();

			// game 2: the smoke traced along the path to the hive
			s.line = Line(game2.transform, new Vector3(-4, -3, 0), new Vector3(4, -3, 0));
			// The line is switched on here because its game 2 parent is inactive and gets enabled
			// later.
			s.line.gameObject.SetActive(true);
			GameObject arrow = Go("Arrow", Vector3.zero, game2.transform);
			RaycastLineDrawArrow dashes = arrow.AddComponent<RaycastLineDrawArrow>();
			dashes.m_lineDraw = s.line;
			// The four arrow dashes are TutorialHands so their canvas-group alpha can be read.
			dashes.m_dashes = s.dashes = Enumerable.Range(0, 4).Select(i => Hand(true)).ToArray();
			game2.SetActive(false);

			var outline = new GameObject("Outline", typeof(RectTransform));
			ImagePulse pulse = outline.AddComponent<ImagePulse>();
			pulse.m_target = (RectTransform)outline.transform;
			SleepyBeesGameTutorial1 t1 = Add<SleepyBeesGameTutorial1>("Tutorial1");
			SleepyBeesGameInactiveTutorial1 i1 = Add<SleepyBeesGameInactiveTutorial1>("InactiveTutorial1");
			t1.m_soundFx = i1.m_soundFx = _sfx;
			t1.m_tutorialHand = Hand(true);
			i1.m_tutorialHand = s.idleHand1 = Hand(true);
			t1.m_beeColliders = emitters.ToArray();
			i1.m_beeColliders = emitters;
			t1.m_smoke = i1.m_smoke = s.smoker;
			t1.m_outline = i1.m_outline = pulse;
			t1.m_firstTutorialTarget = i1.m_firstTutorialTarget = emitters[0].gameObject;
			t1.m_secondTutorialTarget = i1.m_secondTutorialTarget = emitters[1].gameObject;
			t1.m_thirdTutorialTarget = i1.m_thirdTutorialTarget = emitters[2].gameObject;
			t1.m_inactivitySignaler = idle;
			SleepyBeesGameTutorial2 t2 = Add<SleepyBeesGameTutorial2>("Tutorial2");
			SleepyBeesGameInactiveTutorial2 i2 = Add<SleepyBeesGameInactiveTutorial2>("InactiveTutorial2");
			t2.m_soundFx = i2.m_soundFx = _sfx;
			t2.m_tutorialHand = Hand(true);
			i2.m_tutorialHand = s.idleHand2 = Hand(true);
			t2.m_arrow = Hand(true);
			t2.m_lineDraw = i2.m_lineDraw = s.line;
			t2.m_pathStart = i2.m_pathStart = s.line.m_lineStart.gameObject;
			t2.m_pathEnd = i2.m_pathEnd = s.line.m_lineEnd.gameObject;
			t2.m_inactivitySignaler = idle;
			t2.CompletedSignal.connect(() => s.tutorial2Done++);

			ctl.m_game1InputController = drag1;
			// Game 1 ends when all three sleep animations complete; game1 is then switched off and
			// game2 on.
			ctl.m_game1Complete = sleeps.ToArray();
			ctl.m_disableAfterGame1 = new[] { game1 };
			ctl.m_enableAfterGame1 = new[] { game2 };
			ctl.m_game2InputController = s.line.GetComponentInChildren<SelectAndDrag>(true);
			ctl.m_game2Complete = s.line;
			ctl.m_transition = Add<DelayComplete>("Transition");
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			// The outro is a DelayComplete, set just below to a 3 s delay.
			ctl.m_outro = Add<DelayComplete>("Outro");
			((DelayComplete)ctl.m_outro).m_delay = 3;
			ctl.m_soundFx = _sfx;
			ctl.m_inactiveTutorial1 = i1;
			ctl.m_inactiveTutorial2 = i2;
			ctl.m_inactivitySignaler = idle;
		});
		return s;
	}

	/// The smoke traced along the path: the arrow's dashes follow the progress, then the outro.
	void TraceSmoke(Bees s)
	{
		// (-1, -3) is 3 of the line's 8 units from its start at (-4, -3), so the first dash should
		// show and the last should not.
		Vector3 from = s.line.m_draggableObject.position, mid = new Vector3(-1, -3, 0);
		Drag(from, mid);
		Assert.True(s.dashes[0].m_canvasGroup.alpha > 0);
		Assert.Equal(0, s.dashes[3].m_canvasGroup.alpha);
		DragOn(mid, s.line.m_lineEnd.position);
		Release();
		// Four seconds let the outro's 3 s delay pass.
		Steps(4f);
	}

	[Fact]
	public void SleepyBeesSmokingTheBeesInOrderThenTracingThePathEarnsTheReward()
	{
		Bees s = BuildSleepyBees();
		// 17.5 s idle at the start brings up the first idle hint hand.
		Steps(17.5f);
		AssertLevelSetup(RescueRewards.BeeSleeper, Pup.Skye);
		Assert.True(s.idleHand1.m_canvasGroup.alpha > 0.5f);
		// The drag passes through the bees in order (-3, 0), (0, 2), (3, 0), so the first bee is
		// entered first.
		Drag(s.smoker.transform.position, s.bees.Select(b => b.transform.position).ToArray());
		Release();
		// All three bees were touched, each counted once.
		Assert.Equal(3, _touched.Count);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.BeeSleeper]);
		Steps(25f);	// later hints come after 20 s
		Assert.True(s.line.gameObject.activeInHierarchy);
		Assert.True(s.idleHand2.m_canvasGroup.alpha > 0.5f);
		TraceSmoke(s);
		// The tutorial 2 CompletedSignal fired once.
		Assert.Equal(1, s.tutorial2Done);	// tracing after tutorial 2 has ended does not end it again
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.BeeSleeper]);
	}

	[Fact]
	public void SleepyBeesSmokingAnotherBeeFirstEarnsNoReward()
	{
		Bees s = BuildSleepyBees();
		Steps(1f);
		// The drag dips to (3, -3) and reaches the bee at (3, 0) first, going through all three in
		// reverse order.
		Drag(s.smoker.transform.position, new Vector3(3, -3, 0), s.bees[2].transform.position, s.bees[1].transform.position, s.bees[0].transform.position);
		Release();
		Assert.Equal(3, _touched.Count);
		Steps(7f);
		TraceSmoke(s);
		AssertResultsRequested();
		// The first bee was not smoked first, so the reward stays null.
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.BeeSleeper]);
	}
}
