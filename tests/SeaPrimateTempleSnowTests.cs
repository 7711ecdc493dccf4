/*
 * Plays four mini-games from controller start to the request for the results scene. Each Build
 * method registers scenes and wires objects inside Host.Build, storing references in a small
 * holder class (Deep Snow uses captured locals) for its Play helper. Each Play helper advances
 * time with Host.Run and Host.Frame and feeds touches and acceleration through Input. It delivers
 * collisions itself, through Host.Send or through RunWithContacts with a touched set that the
 * tests inspect afterwards. Tests vary the input, such as tilt sign or a wrong tile first. A
 * reward is expected true after a clean run and null, never false, after a mistake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// Sea Chicken, Primate Pursuit, Temple Trouble and Deep Snow, each played from its
/// controller's Start to the ResultsScene request, with the scene's objects wired as the scene
/// would and input given through the stand-in's device.
public class SeaPrimateTempleSnowTests : GameTest
{
	// ---- shared scene helpers ----

	/// Runs frames and, as the physics engine would, delivers OnCollisionEnter / OnTriggerEnter
	/// when the mover's collider first touches one of the others.
	static void RunWithContacts(float seconds, Collider mover, IEnumerable<Collider> others, HashSet<Collider> touched)
	{
		// The collider list is copied on every frame. The same touched set is passed across
		// successive calls, so a collider met in an earlier call is not reported again, and the
		// set records every collider hit during the game.
		RunFrames(seconds, () => { foreach (Collider c in others.ToArray()) FirstTouch(mover, c, touched); });
	}

	// ---- Sea Chicken ----

	class Sea
	{
		public Camera cam;
		public SeaChickenGameController ctl;
		/// <summary>
		/// References kept for PlaySeaChicken and the tests: the claw and attach point for game 1,
		/// and the sub, camera transition and fish for the switch to game 2.
		/// </summary>
		public GameObject claw, attach, zuma, cameraTransition, fish;
		public BoxCollider2D clawCol2D;
		public PlayAndComplete inactive1, inactive2;
		public List<Collider> obstacles = new List<Collider>();
		public Collider finish;
		public RetractableArm arm;
	}

	/// <summary>
	/// Builds both Sea Chicken stages. The claw is dragged on layer 9 onto the bell's attach point,
	/// then the sub moves forward on its own and is steered sideways by tilt, while the camera
	/// follows it.
	/// </summary>
	Sea BuildSeaChicken()
	{
		var s = new Sea();
		Scenes.Register();
		Host.Build(() => {
			s.cam = MainCamera();
			SimpleFollower follow = s.cam.gameObject.AddComponent<SimpleFollower>();
			// The follower starts disabled and is pointed at the sub further down.
			follow.enabled = false;
			SoundFXPlayer sfx = Sfx();
			InactiveSignaler idle = Idle(Go("Inactivity"));
			LevelSetup(RescueRewards.SuperSub, Pup.Zuma);

			// game 1: the claw is dragged on a plane behind it onto the diving bell's attach point
			GameObject plane = Go("DragPlane", new Vector3(0, 0, 1));
			plane.AddComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
			plane.layer = 9;
			s.claw = Go("Claw", new Vector3(0, 2, 0));
			BoxCollider clawCol = s.claw.AddComponent<BoxCollider>();
			// The claw carries a 3D collider as the drag target and a 2D collider and Rigidbody2D
			// for the attach point's 2D contact and the joint.
			s.clawCol2D = s.claw.AddComponent<BoxCollider2D>();
			Rigidbody2D clawBody = s.claw.AddComponent<Rigidbody2D>();
			SelectAndDrag drag = Add<SelectAndDrag>("ClawInput");
			drag.m_camera = s.cam;
			// 1 << 9 = 512, the plane's layer only, so drag rays hit the plane behind the claw.
			drag.m_layerMask = 1 << 9;
			drag.target = clawCol;
			// Drag input starts off; the controller receives it as its game 1 input.
			drag.enabled = false;

			GameObject physicsArm = Go("PhysicsArm");
			GameObject retractArm = Go("RetractableArm");
			var physicsJoints = Enumerable.Range(0, 3).Select(i => Go("PJoint" + i, new Vector3(0, 5 - i, 0), physicsArm.transform)).ToArray();
			// Both arms have three joints at y = 5, 4 and 3. Joint 0 is at (0, 5, 0), where
			// PlaySeaChicken expects the claw to be when the arm reports it has retracted.
			var joints = Enumerable.Range(0, 3).Select(i => Go("RJoint" + i, new Vector3(0, 5 - i, 0), retractArm.transform)).ToArray();
			GameObject rClaw = Go("RClaw", Vector3.zero, retractArm.transform);
			Go("RClawModel", Vector3.zero, rClaw.transform).AddComponent<Animator>();

			GameObject bell = Go("DivingBell", new Vector3(3, -2, 0));
			bell.AddComponent<BoxCollider2D>();
			AttachOnSignal attachOn = bell.AddComponent<AttachOnSignal>();
			bell.AddComponent<HingeJoint2D>();
			// The attach point is half a unit above the bell's centre at (3, -2, 0), and is the
			// drag destination in PlaySeaChicken.
			s.attach = Go("AttachPoint", new Vector3(3, -1.5f, 0), bell.transform);
			s.attach.AddComponent<BoxCollider2D>();
			OnCollisionEnterEmitSignal2D attachEmitter = s.attach.AddComponent<OnCollisionEnterEmitSignal2D>();
			// Only the claw's 2D collider is listed, so only the claw's contact is meant to
			// trigger the attach signal.
			attachEmitter.m_colliders.Add(s.clawCol2D);

			s.arm = Add<RetractableArm>("Arm");
			s.arm.m_soundFXPlayer = sfx;
			s.arm.m_physicsArmContainer = new[] { physicsArm };
			s.arm.m_retractableArmContainer = retractArm;
			s.arm.m_physicsJoints = physicsJoints;
			s.arm.m_retractableJoints = joints;
			s.arm.m_physicsClaw = s.claw;
			s.arm.m_retractableClaw = rClaw;
			s.arm.m_clawAttachPosition = s.attach;
			s.arm.m_divingBell = bell;
			s.arm.m_claw = clawBody;
			s.arm.m_gameObjectsToHideAfterComplete = new[] { s.claw };
			attachOn.m_signalEmitter = attachEmitter;
			attachOn.m_connectedRigidbody = clawBody;
			attachOn.m_armControllerScript = drag;
			attachOn.m_retractableArm = s.arm;
			attachOn.m_claw = clawBody;

			// transition: camera animation with its events, and the fish school
			s.cameraTransition = Go("CameraTransition");
			Animation camAni = s.cameraTransition.AddComponent<Animation>();
			// A 6 s clip. PlaySeaChicken sends its "aniTrigger" and "aniComplete" events by hand
			// rather than waiting for the clip.
			camAni.clip = new AnimationClip("transition", 6f);
			s.cameraTransition.AddComponent<GenericAnimationComplete>();
			s.fish = Go("TransitionFish");
			s.fish.AddComponent<GenericAnimationComplete>();
			Go("SchoolOfFish", Vector3.zero, s.fish.transform).AddComponent<Animator>();
			SeaChickenTransitionFish fish = s.fish.AddComponent<SeaChickenTransitionFish>();
			fish.m_soundFXPlayer = sfx;
			s.fish.SetActive(false);

			// game 2: the sub is pushed forward and tilted sideways past obstacles to the finish
			s.zuma = Go("Zuma", new Vector3(0, -20, 0));
			Rigidbody body = s.zuma.AddComponent<Rigidbody>();
			body.useGravity = false;
			Collider zumaCol = s.zuma.AddComponent<BoxCollider>();
			TiltMove tilt = s.zuma.AddComponent<TiltMove>();
			tilt.m_speed = 2;
			// The sub can move at most 4 units to either side in x; the z limit of 1000 lies far
			// beyond the finish at z = 90.
			tilt.m_minimumValues = new Vector3(-4, -100, -100);
			tilt.m_maximumValues = new Vector3(4, 100, 1000);
			tilt.enabled = false;
			ForceMove force = s.zuma.AddComponent<ForceMove>();
			// ForceMove pushes along +z, so the sub advances toward obstacles at z = 30 and z = 50
			// and the finish at z = 90.
			force.m_direction = Vector3.forward;
			// The sub stays inactive until the transition hands over to game 2.
			s.zuma.SetActive(false);
			follow.m_objectToFollow = s.zuma.transform;

			GameObject obstacles = Go("Obstacles");
			SeaChickenObstacleManager manager = obstacles.AddComponent<SeaChickenObstacleManager>();
			manager.m_soundFx = sfx;
			manager.m_reward = RescueRewards.SuperSub;
			GameObject rock = Go("Rock", new Vector3(0, -20, 30), obstacles.transform);
			// The rock at x = 0 with width 2 covers x = -1 to 1. A sub drifting left to x = -4
			// clears it, and so does one drifting right.
			rock.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
			rock.AddComponent<OnCollisionEnterEmitSignal>();
			GameObject whale = Go("WhaleObstacle", new Vector3(3, -20, 50), obstacles.transform);
			// The whale at x = 3 with width 2 covers x = 2 to 4. A sub clamped at x = +4 hits it,
			// which is the obstacle the failing test expects to be touched.
			whale.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
			whale.AddComponent<OnCollisionEnterEmitSignal>();
			whale.AddComponent<SeaChickenWhaleController>();
			Go("Whale", whale.transform.position, whale.transform).AddComponent<Animator>();
			s.obstacles.Add(rock.GetComponent<Collider>());
			s.obstacles.Add(whale.GetComponent<Collider>());
			GameObject finish = Go("Finish", new Vector3(0, -20, 90));
			s.finish = finish.AddComponent<BoxCollider>();
			// The finish is a 20 x 20 trigger, so any x within the clamp range reaches it.
			s.finish.isTrigger = true;
			((BoxCollider)s.finish).size = new Vector3(20, 20, 1);
			LevelManager level = Add<LevelManager>("LevelManager");
			level.m_finish = finish.AddComponent<OnTriggerEnterEmitSignal>();

			// tutorials
			SeaChickenGameTutorial1 t1 = Add<SeaChickenGameTutorial1>("Tutorial1");
			t1.m_soundFx = sfx;
			t1.m_tutorialHand = Hand();
			t1.m_attachCollider = attachEmitter;
			t1.m_clawTutorialPosition = s.claw;
			t1.m_attachColliderTutorialPosition = s.attach;
			t1.m_inactivitySignaler = idle;
			SeaChickenGameTutorial2 t2 = Add<SeaChickenGameTutorial2>("Tutorial2");
			t2.m_soundFx = sfx;
			var tiltImage = new GameObject("TiltImage", typeof(RectTransform));
			tiltImage.AddComponent<CanvasGroup>();
			t2.m_tilt = tiltImage.AddComponent<ImagePulse>();
			t2.m_tilt.m_target = (RectTransform)tiltImage.transform;
			tiltImage.SetActive(false);
			// Tutorial 1, tutorial 2 and the controller get the shared inactivity signaler; the
			// two inactive tutorials are reached only through the controller.
			t2.m_inactivitySignaler = idle;
			SeaChickenGameInactiveTutorial1 i1 = Add<SeaChickenGameInactiveTutorial1>("InactiveTutorial1");
			i1.m_soundFx = sfx;
			i1.m_tutorialHand = Hand();
			i1.m_attachCollider = attachEmitter;
			i1.m_clawTutorialPosition = s.claw;
			i1.m_attachColliderTutorialPosition = s.attach;
			SeaChickenGameInactiveTutorial2 i2 = Add<SeaChickenGameInactiveTutorial2>("InactiveTutorial2");
			i2.m_soundFx = sfx;
			// The second inactive tutorial pulses the same tilt image as tutorial 2.
			i2.m_tilt = t2.m_tilt;
			s.inactive1 = i1;
			s.inactive2 = i2;

			s.ctl = Add<SeaChickenGameController>("SeaChickenGameController");
			s.ctl.m_game1InputController = drag;
			s.ctl.m_retractableArm = s.arm;
			s.ctl.m_part1GameObjects = new[] { physicsArm, bell };
			s.ctl.m_chickaletta = Go("Chickaletta").AddComponent<Animator>();
			s.ctl.m_part2Zuma = s.zuma;
			s.ctl.m_cameraTransition = camAni;
			s.ctl.m_ambientWaterParticles = Go("AmbientWater");
			s.ctl.m_levelManager = level;
			s.ctl.m_camera = s.cam;
			s.ctl.m_tutorial1 = t1;
			s.ctl.m_tutorial2 = t2;
			s.ctl.m_soundFx = sfx;
			s.ctl.m_forceMove = force;
			s.ctl.m_inactiveTutorial1 = i1;
			s.ctl.m_inactiveTutorial2 = i2;
			s.ctl.m_transitionFish = fish;
			s.ctl.m_inactivitySignaler = idle;
		});
		return s;
	}

	/// Game 1 of Sea Chicken: tutorial 1 (for wait seconds), then the claw dragged onto the bell until
	/// the arm has retracted and the camera transition plays; then game 2 with the sub tilted by tilt.x.
	HashSet<Collider> PlaySeaChicken(Sea s, float tilt, Action whileIdle = null, float wait = 6f)
	{
		Vector3 clawAt = Vector3.zero;
		// Records the retractable claw's position at the moment the arm reports it has retracted,
		// for the check after the drag.
		s.arm.retractedSignal.connect(() => clawAt = s.arm.m_retractableClaw.transform.position);
		// The default 6 s lets tutorial 1 play first; the third test passes 1 s to attach the claw
		// while tutorial 1 is still running.
		Host.Run(wait);
		Vector3 to = s.attach.transform.position;
		// Held at the end so the finger stays down over the attach point while the contact is
		// sent.
		DragTouch(Screen(s.claw.transform.position, s.cam), Screen(to, s.cam), hold: true);
		// The drag must have brought the claw's centre inside the attach point's 2D collider
		// before the contact is sent.
		Assert.True(s.attach.GetComponent<Collider2D>().OverlapPoint(s.claw.transform.position));
		Host.Send(s.attach, "OnCollisionEnter2D", new Collision2D(s.clawCol2D));
		Lift(Screen(to, s.cam));
		// 3 s covers the attach, the retraction and the start of the camera transition.
		Host.Run(3f);
		Assert.False(s.claw.activeSelf);
		// the claw was hidden once the arm had drawn it in to the base joint; the claw's line played
		Assert.Equal(s.arm.m_retractableJoints[0].transform.position, clawAt);
		// Matches a logged line ending in the clip name, unlike the results tests, which look at
		// currently playing audio.
		Assert.Contains(Host.Logs, l => l.EndsWith("zuma_19_6"));
		Assert.True(s.cameraTransition.GetComponent<Animation>().isPlaying);
		// the animation's events: game 2 begins part way, the camera latches at the end
		Host.Send(s.cameraTransition, "aniTrigger");
		var touched = new HashSet<Collider>();
		Collider sub = s.zuma.GetComponent<Collider>();
		var all = s.obstacles.Concat(new[] { s.finish });
		// One second with contacts between the two events, since game 2 begins part way through
		// the transition.
		RunWithContacts(1f, sub, all, touched);
		Host.Send(s.cameraTransition, "aniComplete");
		// Tilt steering is switched on only after the transition's completion event.
		Assert.True(s.zuma.GetComponent<TiltMove>().enabled);
		Input.SetAcceleration(new Vector3(tilt, 0, 0));
		// 24 s, then the optional mid-game check, then 20 s more: 44 s in all for the sub to reach
		// the finish.
		RunWithContacts(24f, sub, all, touched);
		if (whileIdle != null) whileIdle();
		RunWithContacts(20f, sub, all, touched);
		Assert.Contains(s.finish, touched);
		// Game 2 ends with a request for the results scene.
		AssertResultsRequested();
		return touched;
	}

	[Fact]
	public void SeaChickenClawThenTiltSubPastObstaclesEarnsTheReward()
	{
		Sea s = BuildSeaChicken();
		// Counts how many times each inactive tutorial completes, checking that each idle hint
		// plays exactly once.
		int hints1 = 0, hints2 = 0;
		s.inactive1.CompletedSignal.connect(() => hints1++);
		s.inactive2.CompletedSignal.connect(() => hints2++);
		// 22 s of idling before any input shows the first idle hint once, then PlaySeaChicken
		// waits its default 6 s on top.
		Host.Run(22f);
		Assert.Equal(1, hints1);
		AssertLevelSetup(RescueRewards.SuperSub, Pup.Zuma);

		var touched = PlaySeaChicken(s, -0.5f, () => Assert.Equal(1, hints2));
		// A tilt of -0.5 drives the sub to the -4 clamp within two decimals, clear of the rock and
		// the whale.
		Assert.Equal(-4f, s.zuma.transform.position.x, 2);
		Assert.Empty(touched.Intersect(s.obstacles));
		Assert.Single(Host.Logs, l => l.EndsWith("ryder_19_9")); // tutorial 2 played once
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
	}

	[Fact]
	public void SeaChickenSubHittingAnObstacleEarnsNoReward()
	{
		Sea s = BuildSeaChicken();
		var touched = PlaySeaChicken(s, 0.5f);
		Assert.Contains(s.obstacles[1], touched);
		// After a hit the reward is left null, not set to false.
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
	}

	[Fact]
	public void SeaChickenClawAttachedDuringTutorial1PlaysItsLineThenGame2()
	{
		Sea s = BuildSeaChicken();
		PlaySeaChicken(s, -0.5f, wait: 1f);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
	}

	// ---- Primate Pursuit ----

	class Primate
	{
		public Camera cam;
		/// <summary>
		/// References used by PlayPrimatePursuit to scribble, steer the rig and check the banana
		/// and Mandy.
		/// </summary>
		public GameObject pather, scribble, rig, banana, mandy, helicopter;
		public List<Collider> obstacles = new List<Collider>();
		public Collider bananaTrigger, finish;
	}

	/// <summary>
	/// Builds Primate Pursuit. In game 1 the finger moves the pather on layer 9 inside the
	/// propeller's trigger; in game 2 the camera rig moves along +z and is steered by tilt past a
	/// tree, through the banana trigger, to the finish.
	/// </summary>
	Primate BuildPrimatePursuit()
	{
		var p = new Primate();
		Scenes.Register();
		Host.Build(() => {
			p.cam = MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.SkyeFlying, Pup.Skye);
			AudioClip clip = Clip("sfx");

			// game 1: the finger moves the pather over a plane; moving it inside the propeller's
			// trigger spins the propeller
			GameObject plane = Go("ScribblePlane", new Vector3(0, 0, 1));
			plane.AddComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
			plane.layer = 9;
			p.pather = Go("Pather");
			Collider patherCol = p.pather.AddComponent<SphereCollider>();
			RaycastMoveTransform mover = Add<RaycastMoveTransform>("PatherInput");
			mover.m_camera = p.cam;
			mover.m_layerMask = 1 << 9;
			mover.m_target = p.pather.transform;
			GameObject geo1 = Go("Game1Geo"), geo2 = Go("Game2Geo");
			p.scribble = Go("ScribbleCollider", new Vector3(0, 0, 0), geo1.transform);
			// A 4 x 4 x 4 trigger at the origin; the circle PlayPrimatePursuit traces has radius
			// 1, so it stays inside.
			SignalOnTriggerScribble scribble = Box<SignalOnTriggerScribble>(p.scribble, new Vector3(4, 4, 4));
			p.scribble.GetComponent<Collider>().isTrigger = true;
			scribble.m_patherCollider = patherCol;
			// With a 2 s duration, the 90-frame scribble must keep the pather inside long enough
			// for lift-off.
			scribble.m_duration = 2f;
			scribble.enabled = false;
			// The helicopter starts at y = -3; the test expects it above y = 1.5 after lift-off.
			p.helicopter = Go("Helicopter", new Vector3(0, -3, 0), geo1.transform);
			Go("HeliModel", Vector3.zero, p.helicopter.transform).AddComponent<Animator>();

			GameObject g1 = Go("Game1");
			// Game 1 resets its idle timer on touch and game 2 on accelerometer, matching each
			// game's input.
			g1.AddComponent<InactiveSignaler>().m_listenForTouch = true;
			PrimatePursuitTutorial1 t1 = g1.AddComponent<PrimatePursuitTutorial1>();
			t1.m_soundFx = sfx;
			t1.m_tutorialHand = Hand();
			PrimatePursuitGame1 game1 = g1.AddComponent<PrimatePursuitGame1>();
			game1.m_soundFx = sfx;
			game1.m_copterBladeSFX = clip;
			game1.m_copterStartupSFX = clip;
			game1.m_scribbleCollider = p.scribble;
			game1.m_propeller = Go("Propeller", Vector3.zero, p.helicopter.transform);
			game1.m_helicopter = p.helicopter;
			game1.m_skyeTakeOffParticles = Go("TakeOffPuff").AddComponent<ParticleSystem>();

			// game 2: the camera rig is pushed forward and tilted sideways
			p.rig = Go("CameraRig", new Vector3(0, -2, 0), geo2.transform);
			p.rig.AddComponent<Rigidbody>().useGravity = false;
			p.rig.AddComponent<AudioSource>();
			// The rig's box collider is the mover that RunWithContacts tests against the tree, the
			// banana trigger and the finish.
			p.rig.AddComponent<BoxCollider>();
			PrimatePursuitTiltMove tilt = p.rig.AddComponent<PrimatePursuitTiltMove>();
			tilt.m_speed = 2;
			tilt.m_minimumValues = new Vector3(-4, -100, -100);
			// Same clamps as the sub: x between -4 and 4.
			tilt.m_maximumValues = new Vector3(4, 100, 1000);
			ForceMove force = p.rig.AddComponent<ForceMove>();
			force.m_direction = Vector3.forward;
			GameObject windshield = Go("Windshield", new Vector3(0, -2, 1), p.rig.transform);
			p.banana = Go("Banana", new Vector3(0, 1, 10), p.rig.transform);
			// Once activated, the banana flies toward the windshield at speed 10; the test expects
			// it destroyed by the end.
			MoveObjectTowardObject toward = p.banana.AddComponent<MoveObjectTowardObject>();
			toward.m_destinationObject = windshield;
			toward.m_speed = 10;
			p.banana.SetActive(false);
			GameObject splat = Go("BananaSplat");
			GAF.Core.GAFMovieClip splatAni = splat.AddComponent<GAF.Core.GAFMovieClip>();
			splat.SetActive(false);
			p.mandy = Go("Mandy");
			Go("MandyModel", Vector3.zero, p.mandy.transform).AddComponent<Animator>();
			p.mandy.SetActive(false);

			GameObject rock = Go("Tree", new Vector3(0, 0, 100), geo2.transform);
			rock.tag = "Obstacle";
			// The tree at x = 0 with width 2 covers x = -1 to 1. Tilt 0 keeps the rig at x = 0 and
			// hits it, while tilt -0.5 steers clear.
			Box<OnCollisionEnterEmitSignal>(rock, new Vector3(2, 8, 1));
			p.obstacles.Add(rock.GetComponent<Collider>());
			// The banana trigger at z = 80 lies before the finish at z = 140, so the banana
			// sequence runs before the level ends.
			GameObject bananaZone = Go("BananaTrigger", new Vector3(0, 0, 80), geo2.transform);
			OnTriggerEnterEmitSignal bananaEmitter = Box<OnTriggerEnterEmitSignal>(bananaZone, new Vector3(20, 20, 1));
			p.bananaTrigger = bananaZone.GetComponent<Collider>();
			p.bananaTrigger.isTrigger = true;
			GameObject finish = Go("Finish", new Vector3(0, 0, 140), geo2.transform);
			LevelManager level = Add<LevelManager>("LevelManager");
			level.m_finish = Box<OnTriggerEnterEmitSignal>(finish, new Vector3(20, 20, 1));
			p.finish = finish.GetComponent<Collider>();
			p.finish.isTrigger = true;

			GameObject g2 = Go("Game2");
			g2.AddComponent<InactiveSignaler>().m_listenForAccelerometer = true;
			PrimatePursuitTutorial2 t2 = g2.AddComponent<PrimatePursuitTutorial2>();
			t2.m_soundFx = sfx;
			var tiltImage = new GameObject("TiltImage", typeof(RectTransform));
			tiltImage.AddComponent<CanvasGroup>();
			tiltImage.AddComponent<RotateTilt>().m_targets = new[] { (RectTransform)tiltImage.transform };
			t2.m_tilt = tiltImage.AddComponent<ImagePulse>();
			t2.m_tilt.m_target = (RectTransform)tiltImage.transform;
			tiltImage.SetActive(false);
			t2.m_cameraRig = p.rig;
			PrimatePursuitGame2 game2 = g2.AddComponent<PrimatePursuitGame2>();
			game2.m_soundFx = sfx;
			game2.m_bananaSplatAni = splatAni;
			game2.m_mandyCelebrateSFX = game2.m_bananaThrowSFX = game2.m_bananaSplatSFX = clip;
			game2.m_cameraRig = p.rig;
			game2.m_banana = p.banana;
			game2.m_helicopterWindshield = windshield;
			game2.m_levelManager = level;
			game2.m_mandyGameObject = p.mandy;
			game2.m_bananaTrigger = bananaEmitter;

			PrimatePursuitGameController ctl = Add<PrimatePursuitGameController>("PrimatePursuitGameController");
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_game1 = game1;
			ctl.m_game2 = game2;
			ctl.m_game1Geo = geo1;
			ctl.m_game2Geo = geo2;
		});
		return p;
	}

	/// <summary>
	/// True if a line ending in the clip name has been logged at any time during the test.
	/// </summary>
	static bool Played(string clip) { return Host.Logs.Any(l => l.EndsWith(clip)); }

	/// Tutorial 1 with game 1 (idle hint, then scribbling until the helicopter lifts off), then
	/// tutorial 2 with game 2 (idle hint, then tilting by tilt.x to the finish).
	HashSet<Collider> PlayPrimatePursuit(Primate p, float tilt)
	{
		// 14 s of tutorial 1, ending with Skye's line and a single "GAME 1 START" log.
		Host.Run(14f);
		Assert.True(Played("skye_102_3"));
		Assert.Single(Host.Logs, l => l == "GAME 1 START");
		var inside = new HashSet<Collider>();
		for (int i = 0; i < 90; i++) {
			// Angles step by 0.5 rad: 90 frames trace about seven turns of a unit circle around
			// the origin.
			float a = i * 0.5f;
			Input.SetTouches(new Touch(0, Screen(new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0), p.cam), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
			Host.Frame(Dt);
			// Records whether the pather has entered the scribble trigger.
			FirstTouch(p.pather.GetComponent<Collider>(), p.scribble.GetComponent<Collider>(), inside);
		}
		Lift(Screen(Vector3.zero, p.cam));
		// The scribble trigger's object is switched off after the scribble completes.
		Assert.False(p.scribble.activeSelf);
		Host.Run(7f);
		Assert.True(p.helicopter.transform.position.y > 1.5f);

		var touched = new HashSet<Collider>();
		Collider rig = p.rig.GetComponent<Collider>();
		var all = p.obstacles.Concat(new[] { p.bananaTrigger, p.finish });
		// 13.5 s of tutorial 2 with no tilt, still tracking contacts, before Skye's game 2 line is
		// checked.
		RunWithContacts(13.5f, rig, all, touched);
		Assert.True(Played("skye_104_10"));
		Input.SetAcceleration(new Vector3(tilt, 0, 0));
		RunWithContacts(25f, rig, all, touched);
		Assert.Contains(p.finish, touched);
		// Unity's bool conversion on an object is false once it has been destroyed, so the banana
		// must be gone.
		Assert.False(p.banana);
		Assert.True(p.mandy.activeSelf);
		AssertResultsRequested();
		return touched;
	}

	[Fact]
	public void PrimatePursuitScribbleThenTiltPastObstaclesEarnsTheReward()
	{
		Primate p = BuildPrimatePursuit();
		Host.Frame(Dt);
		AssertLevelSetup(RescueRewards.SkyeFlying, Pup.Skye);
		var touched = PlayPrimatePursuit(p, -0.5f);
		Assert.DoesNotContain(p.obstacles[0], touched);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SkyeFlying]);
	}

	[Fact]
	public void PrimatePursuitHittingAnObstacleEarnsNoReward()
	{
		Primate p = BuildPrimatePursuit();
		// With zero tilt the rig goes straight at the tree.
		var touched = PlayPrimatePursuit(p, 0f);
		Assert.Contains(p.obstacles[0], touched);
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.SkyeFlying]);
	}

	// ---- Temple Trouble ----

	class Temple
	{
		public Camera cam;
		public GameObject dozer;
		/// <summary>
		/// Triggers at the ends of the three dozer rows; the test checks each is reached in turn.
		/// </summary>
		public OnTriggerEnterEmitSignal[] edges;
		public GameObject[] doorTiles, floorTiles;
		public Material[] materials;
	}

	/// <summary>
	/// Builds Temple Trouble. Game 1 tilts the dozer along three rows of rocks to the ends marked
	/// by edge triggers. Game 2 lights some of six door tiles in glyph materials, and the matching
	/// floor tiles below are tapped.
	/// </summary>
	Temple BuildTempleTrouble()
	{
		var t = new Temple();
		Scenes.Register();
		Host.Build(() => {
			t.cam = MainCamera();
			SoundFXPlayer sfx = Sfx();
			sfx.gameObject.AddComponent<AudioFader>();
			LevelSetup(RescueRewards.DanceMaster, Pup.Rubble);
			AudioClip clip = Clip("sfx");
			Animator rubble = Go("Rubble").AddComponent<Animator>();

			// game 1: the dozer drives along three rows (sideways in x, rows apart in z)
			t.dozer = Go("Dozer", new Vector3(0, -20, 0));
			// A 90-degree turn about y points the dozer's forward along +x.
			t.dozer.transform.rotation = Quaternion.Euler(0, 90, 0);
			t.dozer.AddComponent<BoxCollider>();
			float[] rowZ = { 0, 3, 6 };
			// Edges alternate sides: row 0 at (-3, -20, 0), row 1 at (3, -20, 3) and row 2 at (-3,
			// -20, 6), each a thin 0.2-wide trigger.
			t.edges = rowZ.Select((z, i) => Box<OnTriggerEnterEmitSignal>(Go("Edge" + i, new Vector3(i % 2 == 0 ? -3 : 3, -20, z)), new Vector3(0.2f, 2, 1))).ToArray();
			foreach (var e in t.edges) e.GetComponent<Collider>().isTrigger = true;

			GameObject g1 = Go("Game1");
			g1.AddComponent<InactiveSignaler>().m_listenForAccelerometer = true;
			TempleTroubleTutorial1 t1 = g1.AddComponent<TempleTroubleTutorial1>();
			t1.m_soundFx = sfx;
			var tiltImage = new GameObject("TiltImage", typeof(RectTransform));
			tiltImage.AddComponent<CanvasGroup>();
			tiltImage.AddComponent<RotateTilt>().m_targets = new[] { (RectTransform)tiltImage.transform };
			t1.m_tilt = tiltImage.AddComponent<ImagePulse>();
			t1.m_tilt.m_target = (RectTransform)tiltImage.transform;
			tiltImage.SetActive(false);
			TempleTroubleGame1 game1 = g1.AddComponent<TempleTroubleGame1>();
			game1.m_soundFx = sfx;
			game1.m_rockClearSFX = game1.m_dozerEngineSFX = game1.m_dozerStartSFX = game1.m_dozerStopSFX = game1.m_tileScrape = clip;
			game1.m_dozer = t.dozer;
			game1.m_rubbleAnimator = rubble;
			game1.m_rockRows = rowZ.Select((z, i) => Go("Rocks" + i, new Vector3(0, -20, z))).ToArray();
			game1.m_edgeColliders = t.edges;
			game1.m_rowZCoordinates = rowZ;
			// The test expects the dozer at z = 10, this spot's depth, after game 1.
			game1.m_dozerPositionForGame2 = Go("DozerGame2Spot", new Vector3(0, -20, 10));
			game1.m_floorTiles = Enumerable.Range(0, 6).Select(i => Go("Game1Tile" + i)).ToArray();
			game1.m_dirtParticles = Go("Dirt").AddComponent<ParticleSystem>();

			// game 2: six door tiles light up in turn; the floor tiles below are tapped
			t.materials = Enumerable.Range(0, 6).Select(i => new Material(Shader.Find("Standard")) { name = "Glyph" + i }).ToArray();
			Material plain = new Material(Shader.Find("Standard")) { name = "Plain" };
			GameObject[] templeDoors = { Go("DoorLeft"), Go("DoorRight") };
			t.doorTiles = Enumerable.Range(0, 6).Select(i => {
				// Door tiles at x = -5, -3, -1, 1, 3, 5 and y = 4; the floor tiles share the same
				// x at y = -4, so floor tile i lies under door tile i.
				GameObject d = Go("DoorTile" + i, new Vector3(i * 2 - 5, 4, 0));
				d.AddComponent<MeshRenderer>().material = plain;
				Go("Glow", d.transform.position, d.transform).AddComponent<ParticleSystem>();
				return d;
			}).ToArray();
			t.floorTiles = Enumerable.Range(0, 6).Select(i => {
				GameObject f = Go("FloorTile" + i, new Vector3(i * 2 - 5, -4, 0));
				// Each floor tile is a 1.5 x 1.5 tappable box, so a click at its screen position
				// hits only that tile.
				Box<OnTapEmitSignal>(f, new Vector3(1.5f, 1.5f, 0.2f));
				Go("Sparkle", f.transform.position, f.transform).AddComponent<ParticleSystem>();
				return f;
			}).ToArray();
			GameObject matea = Go("Matea");
			Go("MateaModel", Vector3.zero, matea.transform).AddComponent<Animator>();

			GameObject g2 = Go("Game2");
			g2.AddComponent<InactiveSignaler>().m_listenForTouch = true;
			TempleTroubleTutorial2 t2 = g2.AddComponent<TempleTroubleTutorial2>();
			t2.m_soundFx = sfx;
			t2.m_tutorialHand = Hand();
			TempleTroubleGame2 game2 = g2.AddComponent<TempleTroubleGame2>();
			game2.m_soundFx = sfx;
			game2.m_parrotSquakSFX = game2.m_stoneTileTap = game2.m_awardChime = game2.m_tileScrapeSFX = game2.m_templeDoorsScrapeSFX = clip;
			game2.m_doorTiles = t.doorTiles;
			game2.m_floorTiles = t.floorTiles;
			game2.m_templeDoors = templeDoors;
			game2.m_parrotMatea = matea;
			game2.m_outroCameraPath = Go("OutroPath").AddComponent<CameraPathAnimator>();
			game2.m_tileMaterials = t.materials;

			TempleTroubleGameController ctl = Add<TempleTroubleGameController>("TempleTroubleGameController");
			ctl.m_pupPupBoogieMusic = AudioClip.Create("boogie", 10f);
			ctl.m_soundFx = sfx;
			ctl.m_rubbleAnimator = rubble;
			ctl.m_dozer = t.dozer;
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_game1 = game1;
			ctl.m_game2 = game2;
		});
		return t;
	}

	/// Game 1 (idle hint, then tilting the dozer along the three rows), tutorial 2 lighting three
	/// door tiles, then game 2: a wrong tile first if asked, then the floor tiles under the lit ones.
	void PlayTempleTrouble(Temple t, bool wrongTileFirst)
	{
		Input.SetAcceleration(new Vector3(0, 0, -1)); // a device at rest reads gravity
		Host.Run(13.5f);
		Assert.True(Played("rubble_106_8"));
		var touched = new HashSet<Collider>();
		Collider dozer = t.dozer.GetComponent<Collider>();
		var edges = t.edges.Select(e => e.GetComponent<Collider>()).ToArray();
		for (int row = 0; row < 3; row++) {
			// Tilt alternates +0.5, -0.5, +0.5 for rows 0, 1 and 2, paired with edges at x = -3,
			// +3 and -3; each row gets 10 s to reach its edge.
			Input.SetAcceleration(new Vector3(row % 2 == 0 ? 0.5f : -0.5f, 0, 0));
			RunWithContacts(10f, dozer, new[] { edges[row] }, touched);
			Assert.Contains(edges[row], touched);
		}
		Input.SetAcceleration(Vector3.zero);
		// With no tilt, 5 s lets the dozer move to its game 2 spot at z = 10.
		Host.Run(5f);
		Assert.Equal(10f, t.dozer.transform.position.z, 2);

		// 19 s for the tutorial 2 light sequence and Rubble's line.
		Host.Run(19f);
		Assert.True(Played("rubble_108_9"));
		int[] lit = Enumerable.Range(0, 6).Where(i => t.doorTiles[i].GetComponent<Renderer>().material == t.materials[i]).ToArray();
		// Exactly three of the six door tiles must hold their glyph material.
		Assert.Equal(3, lit.Length);
		var taps = lit.Select(i => t.floorTiles[i]).ToList();
		// The first floor tile whose door is not lit is tapped before the correct ones.
		if (wrongTileFirst) taps.Insert(0, t.floorTiles.First(f => !taps.Contains(f)));
		foreach (GameObject tile in taps) {
			Input.Click(Screen(tile.transform.position, t.cam));
			Host.Run(1f);
		}
		// A correctly tapped floor tile's collider is disabled, so it cannot be tapped twice.
		Assert.All(lit, i => Assert.False(t.floorTiles[i].GetComponent<Collider>().enabled));
		Host.Run(10f);
		// The ending fades the music through AudioFader, which logs the call.
		Assert.Contains(Host.Logs, l => l.StartsWith("AudioFader::FadeAudio()"));
		AssertResultsRequested();
	}

	[Fact]
	public void TempleTroubleDriveThroughRowsThenMatchTilesEarnsTheReward()
	{
		Temple t = BuildTempleTrouble();
		Host.Frame(Dt);
		AssertLevelSetup(RescueRewards.DanceMaster, Pup.Rubble);
		PlayTempleTrouble(t, false);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.DanceMaster]);
	}

	[Fact]
	public void TempleTroubleWrongTileEarnsNoReward()
	{
		Temple t = BuildTempleTrouble();
		PlayTempleTrouble(t, true);
		// The wrong tap leaves the reward null even though all three correct tiles are tapped
		// afterwards.
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.DanceMaster]);
	}

	// ---- Deep Snow ----

	[Fact]
	public void DeepSnowTracePathThenHookTheBranchEarnsTheReward()
	{
		// Locals filled in inside Host.Build and used by the test body afterwards.
		Camera cam = null;
		GameObject tracer = null, hook = null, branch = null, vehicle = null;
		Collider[] points = null;
		Scenes.Register();
		Host.Build(() => {
			cam = MainCamera();
			cam.gameObject.AddComponent<Animator>();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.PowerPlower, Pup.Everest);
			GameObject plane = Go("TracePlane", new Vector3(0, 0, 1));
			plane.AddComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
			plane.layer = 9;

			// mechanic 1: the finger moves the tracer along a chain of path points
			tracer = Go("Tracer");
			tracer.AddComponent<SphereCollider>();
			RaycastMoveTransform mover = Add<RaycastMoveTransform>("TracerInput");
			mover.m_camera = cam;
			mover.m_layerMask = 1 << 9;
			mover.m_target = tracer.transform;
			GameObject path = Go("PathPoints");
			points = Enumerable.Range(0, 5).Select(i => {
				// Five path points at x = -4, -2, 0, 2, 4, all at y = -2 and z = 1, on the trace
				// plane.
				GameObject pt = Go("Point" + i, new Vector3(i * 2 - 4, -2, 1), path.transform);
				pt.AddComponent<MeshRenderer>();
				Box<DeepSnowPathPoint>(pt, Vector3.one).GetComponent<Collider>().isTrigger = true;
				// Only the first point starts with its collider enabled.
				pt.GetComponent<Collider>().enabled = i == 0;
				return pt.GetComponent<Collider>();
			}).ToArray();
			foreach (Collider pt in points) pt.gameObject.AddComponent<ChainTrigger>();
			// Each ChainTrigger links to the next point, forming a chain from point 0 to point 4.
			for (int i = 0; i < 4; i++) points[i].GetComponent<ChainTrigger>().m_next = points[i + 1].GetComponent<ChainTrigger>();
			// The last point also carries the emitter the controller uses as the path's end.
			OnTriggerEnterEmitSignal end = points[4].gameObject.AddComponent<OnTriggerEnterEmitSignal>();
			// The vehicle starts on point 0 and follows the same path object.
			vehicle = Go("Vehicle", points[0].transform.position);
			vehicle.AddComponent<AudioSource>();
			DeepSnowVehicle plow = vehicle.AddComponent<DeepSnowVehicle>();
			plow.m_pathPoints = path;
			plow.m_vehiclePivot = Go("Pivot", vehicle.transform.position, vehicle.transform);
			GameObject particles = Go("Particles", vehicle.transform.position, plow.m_vehiclePivot.transform);
			for (int i = 0; i < 3; i++) Go("Snow" + i, Vector3.zero, particles.transform).AddComponent<ParticleSystem>();

			// mechanic 2: the hook is dragged onto the branch
			GameObject everestRig = Go("EverestRig");
			everestRig.AddComponent<Animator>();
			everestRig.AddComponent<AudioSource>();
			GameObject everest = Go("Everest", Vector3.zero, everestRig.transform);
			everest.AddComponent<Animator>();
			Go("Particle_Snow", Vector3.zero, everest.transform).AddComponent<ParticleSystem>();
			branch = Go("Branch", new Vector3(3, 3, 1));
			Box<OnCollisionEnterEmitSignal>(branch, Vector3.one);
			Go("HookAnchor", new Vector3(3, 2.5f, 1), branch.transform);
			GameObject hookParent = Go("HookParent");
			hook = Go("Hook", new Vector3(-3, 3, 0), hookParent.transform);
			// The hook gets a unit box as its drag target. It lies on layer 9's plane at x = -3,
			// opposite the branch at x = 3.
			SelectAndDrag drag = Box<SelectAndDrag>(hook, Vector3.one);
			drag.m_camera = cam;
			drag.m_layerMask = 1 << 9;
			drag.target = hook.GetComponent<Collider>();
			GameObject tree = Go("Tree");
			tree.AddComponent<Animator>();
			GameObject clump = Go("DeepSnowClump", Vector3.zero, tree.transform);
			clump.AddComponent<Animator>();
			clump.AddComponent<AudioSource>();
			GameObject turbot = Go("Turbot");
			turbot.AddComponent<Animator>();
			Go("Particle_SnowFall", Vector3.zero, turbot.transform).AddComponent<ParticleSystem>();
			GameObject line1 = Go("Line1");
			Go("Path", Vector3.zero, line1.transform);
			SpriteRenderer line2 = Go("Line2").AddComponent<SpriteRenderer>();

			DeepSnowGameTutorial1 t1 = Add<DeepSnowGameTutorial1>("Tutorial1");
			t1.m_firstCollider = points[0].gameObject;
			t1.m_soundFx = sfx;
			t1.m_tutorialHand = Hand();
			DeepSnowGameTutorial2 t2 = Add<DeepSnowGameTutorial2>("Tutorial2");
			t2.m_game2Branch = branch;
			t2.m_lineTutorial2 = line2;
			t2.m_soundFx = sfx;
			t2.m_tutorialHand = Hand();

			GameObject root = Go("DeepSnowGameController");
			root.AddComponent<InactiveSignaler>().m_listenForTouch = true;
			root.AddComponent<InactiveSignaler>().m_listenForTouch = true;
			DeepSnowGameController ctl = root.AddComponent<DeepSnowGameController>();
			ctl.m_vehicle = vehicle;
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_soundFx = sfx;
			ctl.m_pathPoints = path;
			ctl.m_lineTutorial1 = line1.AddComponent<UnityEngine.UI.Image>();
			ctl.m_lineTutorial1Dashed = Go("Line1Dashed").AddComponent<UnityEngine.UI.Image>();
			ctl.m_lineTutorial2 = line2;
			ctl.m_game2Everest = everest;
			ctl.m_game2Branch = branch;
			ctl.m_game2Hook = hook;
			ctl.m_game2HookParent = hookParent;
			ctl.m_game2Rope = Go("Rope");
			ctl.m_game2Tree = tree;
			ctl.m_game2Turbot = turbot;
			ctl.m_endPoint = end.gameObject;
		});
		// 20 s covers tutorial 1 with Everest's line before any input.
		Host.Run(20f);
		AssertLevelSetup(RescueRewards.PowerPlower, Pup.Everest);
		Assert.True(Played("everest_33_5"));

		// trace the path with one finger; the vehicle plows to the furthest point reached
		var touched = new HashSet<Collider>();
		Collider tracerCol = tracer.GetComponent<Collider>();
		for (int i = 0; i <= 40; i++) {
			// 41 steps of 0.2 from x = -4 to x = 4, one frame each, pass over every path point.
			Input.SetTouches(new Touch(0, Screen(new Vector3(-4 + i * 0.2f, -2, 1), cam), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
			RunWithContacts(Dt, tracerCol, points, touched);
		}
		Lift(Screen(points[4].transform.position, cam));
		// All five points must be touched and, sorted by x, match the path order.
		Assert.Equal(points, touched.OrderBy(c => c.transform.position.x));
		Host.Run(4f);
		// Four seconds after the finger lifts, the test expects the vehicle at point 3's x, which
		// is 2.
		Assert.Equal(points[3].transform.position.x, vehicle.transform.position.x, 3);
		Host.Run(4f);
		// Another 4 s later the hook is active for mechanic 2.
		Assert.True(hook.activeInHierarchy);

		// idle, then drag the hook onto the branch
		Host.Run(20f);
		// 20 s of idling brings Everest's tutorial 2 line.
		Assert.True(Played("everest_35_6"));
		DragTouch(Screen(hook.transform.position, cam), Screen(branch.transform.position, cam), hold: true);
		// Bounding boxes are compared because the hook and branch sit at different depths, z = 0
		// and z = 1.
		Assert.True(hook.GetComponent<Collider>().bounds.Intersects(branch.GetComponent<Collider>().bounds));
		Host.Send(branch, "OnCollisionEnter", new Collision(hook.GetComponent<Collider>()));
		Lift(Screen(branch.transform.position, cam));
		// 12 s for the end sequence before the results scene is requested.
		Host.Run(12f);
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.PowerPlower]);
	}
}
