using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Baby Bird, Up Pup and Away, Spot the Cap'n and Pig Pen Pickle, each played from its
/// controller's Start to the ResultsScene request, with the scene's objects wired as the scene
/// would and input given through the stand-in's device.
public class MiniGames17Tests : GameTest
{
	// ---- shared scene helpers ----

	static void TapAt(Vector3 world)
	{
		Input.Tap(Screen(world));
		Host.Run(0.2f);
	}

	static string Playing(GameObject go)
	{
		AudioSource src = go.GetComponent<AudioSource>();
		return src != null && src.isPlaying && src.clip != null ? src.clip.name : "";
	}

	/// Runs frames until the condition holds (true) or the time is up (false).
	static bool Within(float seconds, Func<bool> cond)
	{
		for (float t = 0; t < seconds; t += Dt) {
			if (cond()) return true;
			Host.Frame(Dt);
		}
		return cond();
	}

	// ---- Baby Bird ----

	class Bird
	{
		public BabyBirdGameController ctl;
		public GameObject game1, game2, joint;
		public Animator rocky;
		public GameObject[] eggs, characters;
	}

	Bird BuildBabyBird()
	{
		var b = new Bird();
		Scenes.Register();
		Host.Build(() => {
			MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.MysteryEgg, Pup.Rocky, Pup.Marshall);

			b.game1 = Go("Game1");
			Idle(b.game1);
			BabyBirdGame1 g1 = b.game1.AddComponent<BabyBirdGame1>();
			BabyBirdTutorial1 t1 = b.game1.AddComponent<BabyBirdTutorial1>();
			t1.m_soundFx = sfx;
			t1.m_tutorialHand = Hand();
			t1.m_ladderStartPos = Go("LadderStart", new Vector3(0, -3, 0));
			t1.m_ladderEndPos = Go("LadderEnd", new Vector3(0, 3, 0));
			g1.m_soundFx = sfx;
			g1.m_marshallAnimator = Add<Animator>("Marshall");
			b.rocky = Add<Animator>("Rocky");
			foreach (string tag in new[] { "Jump", "Climb", "ClimbComplete", "PatchNestComplete" })
				b.rocky.gameObject.AddComponent<EmitSignalOnMecanimTag>().m_tagName = tag;
			g1.m_rockyAnimator = b.rocky;
			g1.m_rockyClawAnimator = Add<Animator>("RockyClaw");
			g1.m_rockyBlobShadow = Go("BlobShadow");
			g1.m_awardChimeSFX = Clip("chime");
			g1.m_ladderSFX = Clip("ladder");
			g1.m_newspaperSFX = Clip("newspaper");
			g1.m_ladderView = Go("Ladder");
			g1.m_ladderViewLowerHalf = Go("LadderLower");
			GameObject holder = Go("LadderHolder");
			b.joint = Go("LadderJoint", Vector3.zero, holder.transform);
			g1.m_ladderJoint = b.joint;
			g1.m_ladderHolder = holder;
			GameObject tracker = Box("DragArea", Vector3.zero, new Vector3(20, 20, 1));
			g1._mouseMoveDistanceTracker = tracker.AddComponent<MouseMoveDistanceTracker>();
			tracker.SetActive(false);
			g1.m_introCameraAnimator = Add<CameraPathAnimator>("IntroPath");
			g1.m_transitionCameraAnimator = Add<CameraPathAnimator>("TransitionPath");
			g1.m_nestPatchClawArm = Go("ClawArm");
			g1.m_nestPatch = Go("NestPatch");
			g1.m_nestPatch.SetActive(false);
			g1.m_goalParticles = Add<ParticleSystem>("GoalParticles");

			b.game2 = Go("Game2");
			Idle(b.game2);
			BabyBirdGame2 g2 = b.game2.AddComponent<BabyBirdGame2>();
			BabyBirdTutorial2 t2 = b.game2.AddComponent<BabyBirdTutorial2>();
			t2.m_soundFx = sfx;
			t2.m_tutorialHand = Hand();
			g2.m_soundFx = sfx;
			b.eggs = new GameObject[3];
			b.characters = new GameObject[6];
			for (int i = 0; i < 3; i++) {
				b.eggs[i] = Box("Egg" + i, new Vector3(i * 3 - 3, 0, 0), Vector3.one);
				b.eggs[i].AddComponent<MeshRenderer>();
				for (int k = 0; k < 2; k++) {
					GameObject c = Go((k == 0 ? "Parrot" : "Turtle") + i);
					c.AddComponent<Animator>();
					c.AddComponent<EmitSignalOnMecanimTag>();
					b.characters[i * 2 + k] = c;
				}
			}
			t2.m_eggTapCollider = b.eggs[0];
			g2.m_eggs = b.eggs;
			g2.m_eggCharacters = b.characters;
			g2.m_rapidTapTrackers = b.eggs.Select(e => e.AddComponent<RapidTapTracker>()).ToArray();
			g2.m_eggMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
			g2.m_eggParticleBurst = b.eggs.Select(e => Add<ParticleSystem>("Burst")).ToArray();
			g2.m_awardChimeSFX = Clip("chime");
			g2.m_eggTapSFX = Clip("tap");
			g2.m_eggOpenSFX = Clip("open");
			g2.m_parrotHatchSFX = Clip("parrot");
			g2.m_turtleHatchSFX = Clip("turtle");
			g2.m_eggCharacterHatchSFX = new AudioClip[3];

			b.ctl = Add<BabyBirdGameController>("BabyBirdGameController");
			b.ctl.m_cameraAnimator = Add<CameraPathAnimator>("CameraPath");
			b.ctl.m_soundFx = sfx;
			b.ctl.m_tutorial1 = t1;
			b.ctl.m_tutorial2 = t2;
			b.ctl.m_game1 = g1;
			b.ctl.m_game2 = g2;
		});
		return b;
	}

	/// Plays Baby Bird through: the camera intro's events, the ladder drag, Rocky's climb (his
	/// animator's tagged states as the state machine would reach them), then the eggs tapped in
	/// the given order, each hatch animation ending with its tagged state.
	void PlayBabyBird(Bird b, bool turtleFirst)
	{
		Host.Run(1f);
		Assert.True(b.ctl.m_cameraAnimator.isPlaying);
		Host.Send(b.ctl.gameObject, "PlayTutorial1");
		Host.Send(b.ctl.gameObject, "CameraIntroComplete");
		Assert.True(b.ctl.m_cameraAnimator.isPaused);
		Host.Run(2f);
		// waiting idle: Marshall's hint line plays
		Assert.True(Within(12f, () => Playing(b.game1).Contains("marshall_72_4")));
		DragTouch(new Vector2(512, 150), new Vector2(512, 650));
		Assert.Equal(-1.05f, b.joint.transform.localPosition.z, 3);
		foreach (string tag in new[] { "Jump", "Climb", "ClimbComplete" }) {
			b.rocky.SetState(tag, tag, 0f);
			Host.Run(0.1f);
		}
		Host.Run(2f);
		Assert.True(b.game1.GetComponent<BabyBirdGame1>().m_nestPatch.activeSelf);

		int turtle = Enumerable.Range(0, 3).First(i => b.characters[i * 2 + 1].activeSelf);
		var order = Enumerable.Range(0, 3).OrderBy(i => (i == turtle) == turtleFirst ? 0 : 1).ToArray();
		foreach (int egg in order) {
			for (int t = 0; t < 3; t++) TapAt(b.eggs[egg].transform.position);
			Assert.False(b.eggs[egg].activeSelf);
			// while the first hatch plays, taps on the next egg do not open it
			if (egg == order[0]) {
				for (int t = 0; t < 3; t++) TapAt(b.eggs[order[1]].transform.position);
				Assert.True(b.eggs[order[1]].activeSelf);
			}
			b.characters[egg * 2 + (egg == turtle ? 1 : 0)].GetComponent<Animator>().SetState("Hatched", "EmitSignal", 0f);
			Host.Run(0.2f);
		}
		Host.Run(4f);
		AssertResultsRequested();
	}

	[Fact]
	public void BabyBirdLadderThenEggsEarnsTheRewardWhenTheTurtleHatchesFirst()
	{
		Bird b = BuildBabyBird();
		PlayBabyBird(b, true);
		Assert.Equal(new[] { RescueRewards.MysteryEgg }, GlobalSettings.activeRewards);
		Assert.Equal(new[] { Pup.Rocky, Pup.Marshall }, GlobalSettings.activePups);
		Assert.True(Earned(RescueRewards.MysteryEgg) == true);
	}

	[Fact]
	public void BabyBirdParrotHatchedFirstEarnsNoReward()
	{
		PlayBabyBird(BuildBabyBird(), false);
		Assert.False(Earned(RescueRewards.MysteryEgg) == true);
	}

	[Fact]
	public void BabyBirdFirstPlayLadderHintPlaysWhenIdle()
	{
		Bird b = BuildBabyBird();
		BabyBirdGameController.FirstTimePlayed = true;
		try {
			Host.Run(1f);
			Host.Send(b.ctl.gameObject, "PlayTutorial1");
			Assert.True(Within(20f, () => Playing(b.game1).Contains("marshall_72_4")));
		} finally {
			BabyBirdGameController.FirstTimePlayed = false;
		}
	}

	[Fact]
	public void BabyBirdDragAreaFollowsAMouseDragWithNoTouch()
	{
		MouseMoveDistanceTracker tracker = null;
		Host.Build(() => {
			MainCamera();
			tracker = Box("DragArea", Vector3.zero, new Vector3(20, 20, 1)).AddComponent<MouseMoveDistanceTracker>();
		});
		// The stand-in moves the mouse by clicks: one puts the pointer at 150, the button is then
		// held there, and a click at 650 moves it while held.
		Input.Click(new Vector2(512, 150));
		Host.Run(0.1f);
		Input.SetKey(KeyCode.Mouse0, true);
		Host.Frame(Dt);
		Assert.True(tracker.running);
		Input.Click(new Vector2(512, 650));
		Host.Frame(Dt);
		Assert.Equal(new Vector2(0, 500), tracker.dxdyUpdate);
		Assert.Equal(new Vector2(0, 500), tracker.dxdyOrigin);
	}

	// ---- Up Pup and Away ----

	class Pup2
	{
		public UpPupAndAwayGameController ctl;
		public Camera cam;
		public GameObject tappable, skye, chaseShoot, chaseReload;
		public GameObject[] targets;
		public SoundFXPlayer sfx;
		public Collider pather;
		public HashSet<Collider> touched = new HashSet<Collider>();
	}

	/// Chase in one pose: his base and his launcher with its base, as the camera events switch them.
	static GameObject ChasePose(string name)
	{
		GameObject pose = Go(name);
		pose.AddComponent<AudioSource>();
		Go("Chase_Base", Vector3.zero, pose.transform);
		GameObject launcher = Go("ChaseLauncher", Vector3.zero, pose.transform);
		launcher.AddComponent<Animator>();
		Go("Launcher_Base", Vector3.zero, launcher.transform).SetActive(false);
		return pose;
	}

	Pup2 BuildUpPupAndAway()
	{
		var u = new Pup2();
		Scenes.Register();
		// the tennis ball asset: the ball, its pop effect and its sound
		GameObject ball = Go("TennisBall_Projectile");
		ball.AddComponent<AudioSource>();
		ball.AddComponent<TennisBallProjectile>();
		Go("TennisBall_Main", Vector3.zero, ball.transform);
		Go("Pop_Particle", Vector3.zero, ball.transform).AddComponent<ParticleSystem>();
		Host.RegisterPrefab("TennisBall_Projectile", ball);
		Host.Build(() => {
			u.cam = MainCamera();
			u.cam.gameObject.AddComponent<Animator>();
			u.cam.gameObject.AddComponent<GenericAnimationComplete>();
			u.sfx = Sfx();
			LevelSetup(RescueRewards.HighFlyingFetch, Pup.Chase, Pup.Skye);
			u.chaseShoot = ChasePose("ChaseShoot");
			u.chaseReload = ChasePose("ChaseReload");
			var camCtl = u.cam.gameObject.AddComponent<UpPupAndAwayCameraAnimatorController>();
			camCtl.m_chasePoseShoot = u.chaseShoot;
			camCtl.m_chasePoseReload = u.chaseReload;

			// reloading: the finger moves the pather over a plane (both left out of pointer hits) and
			// moving it inside the scribble area reloads
			GameObject plane = Box("ScribblePlane", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f));
			plane.layer = 2;
			GameObject pather = Go("Pather");
			pather.layer = 2;
			Collider patherCol = u.pather = pather.AddComponent<SphereCollider>();
			RaycastMoveTransform mover = Add<RaycastMoveTransform>("PatherInput");
			mover.m_camera = u.cam;
			mover.m_layerMask = 1 << 2;
			mover.m_target = pather.transform;
			GameObject scribbler = Box("Scribbler", new Vector3(-3, 0, 0), new Vector3(4, 4, 4));
			scribbler.GetComponent<Collider>().isTrigger = true;
			scribbler.AddComponent<AudioSource>();
			scribbler.AddComponent<SignalOnTriggerScribble>().m_patherCollider = patherCol;

			// shooting: a tap area, the targets on the float, and Skye flying in
			u.tappable = Go("TapArea", new Vector3(3, -2, 0));
			u.tappable.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
			u.tappable.AddComponent<RapidTapTracker>();
			GameObject floatOrigin = Go("FloatOrigin", new Vector3(3, 3, 5));
			Go("Float", Vector3.zero, floatOrigin.transform).AddComponent<Animator>();
			u.targets = Enumerable.Range(0, 8).Select(i => Go("Target" + i, new Vector3(i, 3, 5), floatOrigin.transform)).ToArray();
			foreach (GameObject t in u.targets) t.AddComponent<SkinnedMeshRenderer>();
			u.skye = Go("SkyePose", new Vector3(-2, 3, 0));
			u.skye.AddComponent<Animator>();
			u.skye.AddComponent<AudioSource>();
			GameObject skyeTap = Go("SkyeTappable", u.skye.transform.position, u.skye.transform);
			skyeTap.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
			skyeTap.AddComponent<RapidTapTracker>();

			var t1 = Add<UpPupAndAwayGameTutorial1>("Tutorial1");
			t1.m_tutorialHand = Hand();
			t1.m_scribbleTarget = scribbler;
			var t2 = Add<UpPupAndAwayGameTutorial2>("Tutorial2");
			t2.m_tutorialHand = Hand();
			t2.m_tapTarget = u.tappable;

			GameObject c = Go("UpPupAndAwayGameController");
			Idle(c);
			Idle(c);
			c.AddComponent<AudioSource>();
			u.ctl = c.AddComponent<UpPupAndAwayGameController>();
			u.ctl.m_soundFx = u.sfx;
			u.ctl.m_tutorial1 = t1;
			u.ctl.m_tutorial2 = t2;
			u.ctl.m_game2Targets = u.targets;
			u.ctl.m_scribbler = scribbler;
			u.ctl.m_trailCircular = new GameObject("Trail", typeof(RectTransform)).AddComponent<Image>();
			u.ctl.m_chasePoseShoot = u.chaseShoot;
			u.ctl.m_chasePoseReload = u.chaseReload;
			u.ctl.m_skyePose = u.skye;
			u.ctl.m_game2Tappable = u.tappable;
			u.ctl.m_floatOrigin = floatOrigin;
			u.ctl.m_skyeBall = Go("SkyeBall");
			u.ctl.m_skyeBall.SetActive(false);
			u.ctl.m_chickaletta = Add<Animator>("Chickaletta").gameObject;
		});
		return u;
	}

	/// Scribbles about centre for two seconds; physics reports the pather's first contact with the
	/// reload area.
	static void Scribble(Pup2 u, Vector3 centre)
	{
		Input.SetTouches(new Touch(0, Screen(centre), TouchPhase.Began));
		for (int i = 0; i < 60; i++) {
			Host.Frame(Dt);
			FirstTouch(u.pather, u.ctl.m_scribbler.GetComponent<Collider>(), u.touched);
			Input.SetTouches(new Touch(0, Screen(centre + new Vector3(Mathf.Cos(i * 0.5f), Mathf.Sin(i * 0.5f), 0)), TouchPhase.Moved));
		}
		Input.SetTouches();
	}

	/// Scribbles over the reload area until the launcher reloads, as the camera's event then
	/// switches Chase to his shooting pose.
	static void Reload(Pup2 u)
	{
		Assert.True(Within(5f, () => u.ctl.m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled));
		Scribble(u, new Vector3(-3, 0, 0));
		Host.Run(1.5f);
		Host.Send(u.cam.gameObject, "TransitionToShoot");
		Assert.True(u.chaseShoot.transform.FindChild("Chase_Base").gameObject.activeSelf);
	}

	static void Shoot(Pup2 u, int shots)
	{
		for (int i = 0; i < shots; i++) {
			Assert.True(u.tappable.GetComponent<BoxCollider2D>().enabled);
			TapAt(u.tappable.transform.position);
			Host.Run(1.5f);
		}
	}

	void PlayUpPupAndAway(bool tapSkye)
	{
		Pup2 u = BuildUpPupAndAway();
		Host.Run(0.5f);
		Host.Send(u.cam.gameObject, "aniComplete");
		// waiting idle at the reload: Chase's hint line
		Assert.True(Within(13f, () => Playing(u.sfx.gameObject).Contains("chase_67_7")));
		// scribbling away from the reload area reloads nothing
		Assert.True(Within(5f, () => u.ctl.m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled));
		Scribble(u, new Vector3(2, 2, 0));
		Host.Run(1.5f);
		Assert.True(u.ctl.m_scribbler.GetComponent<SignalOnTriggerScribble>().enabled);
		for (int round = 0; round < 3; round++) {
			Reload(u);
			Assert.Equal(round == 2, u.skye.activeSelf);
			if (round == 2 && tapSkye) {
				TapAt(u.skye.transform.position);
				Host.Run(1.5f);
				Assert.True(u.ctl.m_skyeBall.activeSelf);
			}
			Shoot(u, round < 2 ? 3 : 2);
			if (round < 2) Host.Send(u.cam.gameObject, "TransitionToReload");
		}
		Assert.All(u.targets, t => Assert.False(t.GetComponent<SkinnedMeshRenderer>().enabled));
		Assert.False(u.tappable.GetComponent<BoxCollider2D>().enabled);
		Host.Run(4f);
		AssertResultsRequested();
		Assert.Equal(tapSkye, Earned(RescueRewards.HighFlyingFetch) == true);
	}

	[Fact]
	public void UpPupAndAwayReloadShootRoundsHitAllTargetsAndSkyeEarnsTheReward()
	{
		PlayUpPupAndAway(true);
		Assert.Equal(new[] { RescueRewards.HighFlyingFetch }, GlobalSettings.activeRewards);
	}

	[Fact]
	public void UpPupAndAwaySkyeLeftUntappedEarnsNoReward()
	{
		PlayUpPupAndAway(false);
	}

	// ---- Spot the Cap'n ----

	class Spot
	{
		public Camera cam, inputCam;
		public Transform target;
		public GameObject game1, game2, capn, game2Container, area;
		public Collider goggles;
		public Collider[] bats;
		public Light light;
	}

	static RectTransform Rect(string name, float size)
	{
		var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rt.sizeDelta = new Vector2(size, size);
		return rt;
	}

	Spot BuildSpotTheCapn()
	{
		var p = new Spot();
		Scenes.Register();
		Host.Build(() => {
			p.cam = MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.HideAndSeekChamp, Pup.Chase);
			AudioClip clip = Clip("sfx");

			// game 1: the finger drags the camera target over a plane; the camera follows it, and
			// the goggles' trigger on the target finds the bats and the Cap'n
			GameObject game1Container = Go("Game1Container");
			p.inputCam = Add<Camera>("InputCamera", new Vector3(0, 0, -10));
			p.inputCam.orthographic = true;
			Box("DragPlane", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f)).layer = 9;
			GameObject.Find("DragPlane").transform.SetParent(game1Container.transform);
			p.target = Go("CameraTarget").transform;
			GameObject goggles = Box("GogglesTrigger", Vector3.zero, new Vector3(1, 1, 4));
			goggles.transform.SetParent(p.target);
			p.goggles = goggles.GetComponent<Collider>();
			p.goggles.isTrigger = true;
			MoveWithDrag drag = Add<MoveWithDrag>("DragInput");
			drag.m_camera = p.inputCam;
			drag.m_layerMask = 1 << 9;
			drag.m_target = p.target;
			PaddedSmoothFollower follow = p.cam.gameObject.AddComponent<PaddedSmoothFollower>();
			follow.m_objectToFollow = p.target;
			follow.m_followZ = false;
			follow.m_maxSpeed = 100;
			follow.m_maxPadding = Vector3.one;
			p.cam.gameObject.AddComponent<SnapBackToStart>().m_target = p.cam.gameObject;
			MoveToGameObject zoom = p.cam.gameObject.AddComponent<MoveToGameObject>();
			zoom.m_movementTime = 1f;
			GameObject bats = Go("Bats", Vector3.zero, game1Container.transform);
			p.bats = new[] { -4, 4 }.Select(x => {
				GameObject bat = Box("Bat", new Vector3(x, 3, 0), Vector3.one);
				bat.transform.SetParent(bats.transform);
				bat.AddComponent<Animator>();
				return bat.GetComponent<Collider>();
			}).ToArray();
			p.capn = Box("Capn", Vector3.zero, Vector3.one);
			Go("CapnModel", Vector3.zero, p.capn.transform).AddComponent<Animator>();
			GameObject places = Go("CapnPositions");
			Go("Left", new Vector3(-4, -3, 0), places.transform).AddComponent<WaveSide>().m_waveDirection = WaveDirectionEnum.Left;
			Go("Right", new Vector3(4, -3, 0), places.transform).AddComponent<WaveSide>().m_waveDirection = WaveDirectionEnum.Right;
			RectTransform goggleCanvas = Rect("GoggleCanvas", 1000);
			RectTransform goggleContainer = Rect("GoggleContainer", 200);
			goggleContainer.SetParent(goggleCanvas);
			CanvasMouseFollower mouseFollow = goggleContainer.gameObject.AddComponent<CanvasMouseFollower>();
			mouseFollow.m_camera = p.cam;
			Transform eyes = Go("BatEyes").transform;
			eyes.gameObject.AddComponent<Animator>();

			p.game1 = Go("Game1");
			Idle(p.game1);
			SpotTheCapnGame1 g1 = p.game1.AddComponent<SpotTheCapnGame1>();
			SpotTheCapnTutorial1 t1 = p.game1.AddComponent<SpotTheCapnTutorial1>();
			t1.m_soundFx = sfx;
			t1.m_goggles = goggleCanvas.gameObject;
			t1.m_tutorialHand = Hand();
			g1.m_soundFx = sfx;
			g1.m_obstacleTrigger = goggles.AddComponent<OnTriggerEnterEmitSignal>();
			g1.m_theCapn = p.capn;
			g1.m_batContainer = bats;
			g1.m_cameraZoomer = zoom;
			g1.m_cameraFollower = follow;
			g1.m_goggleContainerTrans = goggleContainer;
			g1.m_goggleTrans = goggleContainer;
			g1.m_goggleCanvas = goggleCanvas;
			g1.m_cameraTargetTrans = p.target;
			g1.m_moveWithDrag = drag;
			g1.m_game1Container = game1Container;
			g1.m_capnPositionContainer = places;
			g1.m_batEyeContainer = Go("BatEyeContainer").transform;
			g1.m_batEyePrefab = eyes;
			g1.m_batClip = g1.m_zoomInClip = g1.m_zoomOutClip = g1.m_gogglesPressClip = g1.m_foundCapnClip = clip;

			// game 2: dragging over the input area brightens the spotlight
			p.game2Container = Go("Game2Container");
			p.area = Box("DragArea", new Vector3(0, 0, 20), new Vector3(400, 400, 1));
			p.area.transform.SetParent(p.game2Container.transform);
			p.game2 = Go("Game2", Vector3.zero, p.game2Container.transform);
			Idle(p.game2);
			SpotTheCapnGame2 g2 = p.game2.AddComponent<SpotTheCapnGame2>();
			SpotTheCapnTutorial2 t2 = p.game2.AddComponent<SpotTheCapnTutorial2>();
			t2.m_soundFx = sfx;
			t2.m_tutorialHand = Hand();
			t2.m_circleImage = Add<CanvasGroup>("Circle");
			g2.m_soundFx = sfx;
			p.light = g2.m_spotLight = Add<Light>("Spotlight");
			g2.m_endLightIntensity = 2;
			g2.m_dragDistance = p.area.AddComponent<DragDistPercentage>();
			g2.m_dragDistance.m_InputArea = p.area.GetComponent<Collider>();
			g2.m_dragDistance.m_ViewCamera = p.cam;
			g2.m_dragDistance.m_goalDistance = 900;
			g2.m_goggleGroup = goggleCanvas.gameObject.AddComponent<CanvasGroup>();
			g2.m_blobShadows = new[] { Go("BlobShadow") };
			g2.m_circleImage = t2.m_circleImage.gameObject;
			g2.m_whistleSource = Add<AudioSource>("Whistle");
			g1.m_game2Container = p.game2Container;
			p.game2Container.SetActive(false);

			var ctl = Add<SpotTheCapnGameController>("SpotTheCapnGameController");
			ctl.m_tutorial1 = t1;
			ctl.m_tutorial2 = t2;
			ctl.m_game1 = g1;
			ctl.m_game2 = g2;
		});
		return p;
	}

	/// Drags the camera target to a world point (through the drag plane) and, as physics would,
	/// delivers OnTriggerEnter when the goggles' trigger first meets a bat or the Cap'n.
	static void DragGogglesTo(Spot p, Vector3 to)
	{
		var found = new List<Collider>();
		Vector2 a = p.inputCam.WorldToScreenPoint(Vector3.zero), b = p.inputCam.WorldToScreenPoint(to - p.target.position);
		Input.SetTouches(new Touch(0, a, TouchPhase.Began));
		for (int i = 0; i <= 25; i++) {
			Host.Frame(Dt);
			foreach (Collider c in p.bats.Concat(new[] { p.capn.GetComponent<Collider>() }))
				if (c.enabled && c.gameObject.activeInHierarchy && p.goggles.bounds.Intersects(c.bounds) && !found.Contains(c)) {
					found.Add(c);
					Host.Send(p.goggles.gameObject, "OnTriggerEnter", c);
				}
			Input.SetTouches(new Touch(0, Vector2.Lerp(a, b, Mathf.Min(1, (i + 1) / 20f)), i < 25 ? TouchPhase.Moved : TouchPhase.Ended));
		}
		Host.Run(4f);
	}

	void PlaySpotTheCapn(int bats)
	{
		Spot p = BuildSpotTheCapn();
		Host.Run(3f);
		// waiting idle: Ryder's hint line
		Assert.True(Within(12f, () => Playing(GameObject.Find("SoundFX")).Contains("ryder_97_10_alt")));
		for (int i = 0; i < bats; i++) {
			DragGogglesTo(p, p.bats[i].transform.position);
			Assert.False(p.bats[i].enabled);
		}
		// the camera zoomed back out to the goggles and follows the drag again
		Assert.True(p.cam.GetComponent<PaddedSmoothFollower>().enabled);
		DragGogglesTo(p, p.capn.transform.position);
		Assert.True(p.game2Container.activeSelf);
		DragTouch(new Vector2(100, 100), new Vector2(900, 700), 40);
		Assert.Equal(2f, p.light.intensity, 3);
		Host.Run(2f);
		AssertResultsRequested();
		Assert.Equal(bats > 1, Earned(RescueRewards.HideAndSeekChamp) == true);
	}

	[Fact]
	public void SpotTheCapnGogglesFindTwoBatsAndTheCapnThenSpotlightEarnsTheReward()
	{
		PlaySpotTheCapn(2);
		Assert.Equal(new[] { RescueRewards.HideAndSeekChamp }, GlobalSettings.activeRewards);
	}

	[Fact]
	public void SpotTheCapnOneBatFoundEarnsNoReward()
	{
		PlaySpotTheCapn(1);
	}

	// ---- Pig Pen Pickle ----

	class Pen
	{
		public PigPenPickleGameController ctl;
		public GameObject[] pieces, slots, complete, screws;
		public GameObject mud;
	}

	Pen BuildPigPenPickle()
	{
		var p = new Pen();
		Scenes.Register();
		// the mud splat asset, kept out of the scene under an inactive holder
		GameObject splat = new GameObject("MudSplatPrefab", typeof(RectTransform));
		splat.transform.SetParent(Go("Assets").transform);
		splat.transform.parent.gameObject.SetActive(false);
		splat.AddComponent<Image>();
		splat.AddComponent<MudScreenSplat>();
		Host.RegisterPrefab("MudSplatPrefab", splat);
		Host.Build(() => {
			Camera cam = MainCamera();
			cam.gameObject.AddComponent<Animator>();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.FixerPup, Pup.Rocky);

			// game 1: fence pieces dragged over a plane into their slots
			Box("DragPlane", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f)).layer = 9;
			p.pieces = new GameObject[3];
			p.slots = new GameObject[3];
			p.complete = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				p.pieces[i] = Box("Fence" + i, new Vector3(i * 4 - 4, -3, 0), Vector3.one);
				SelectAndDrag drag = p.pieces[i].AddComponent<SelectAndDrag>();
				drag.m_camera = cam;
				drag.m_layerMask = 1 << 9;
				drag.m_resetPositionOnDeselect = false;
				drag.target = p.pieces[i].GetComponent<Collider>();
				SnapBackToStart snap = p.pieces[i].AddComponent<SnapBackToStart>();
				snap.m_target = p.pieces[i];
				snap.m_duration = 0.5f;
				p.slots[i] = Box("Slot" + i, new Vector3(i * 4 - 4, 3, 0), new Vector3(1.5f, 1.5f, 4));
				p.slots[i].AddComponent<OnCollisionEnterEmitSignal>();
				p.complete[i] = Go("FencePlaced" + i);
				p.complete[i].AddComponent<AudioSource>();
			}

			// game 2: circular drags over the input area drive the screws
			GameObject area = Box("ScrewArea", new Vector3(0, 0, -1), new Vector3(20, 20, 0.1f));
			area.layer = 8;
			DragDistPercentage dist = area.AddComponent<DragDistPercentage>();
			dist.m_InputArea = area.GetComponent<Collider>();
			dist.m_ViewCamera = cam;
			dist.m_goalDistance = 1500;
			p.screws = Enumerable.Range(0, 3).Select(i => Go("Screw" + i)).ToArray();
			foreach (GameObject screw in p.screws) {
				screw.AddComponent<Animator>();
				Go("Hole", Vector3.zero, screw.transform);
				Go("Head", Vector3.zero, screw.transform);
			}
			GameObject driver = Go("ScrewDriver");
			driver.AddComponent<AudioSource>();
			driver.AddComponent<AudioSource>();
			driver.AddComponent<Animator>();
			Go("ScrewdriverGeo", Vector3.zero, driver.transform);
			GameObject arrow = Go("ArrowCircular");
			arrow.AddComponent<SpriteRenderer>();

			var t2 = Add<PigPenPickleGameTutorial2>("Tutorial2");
			t2.m_soundFx = sfx;
			t2.m_tutorialHand = Hand();
			t2.m_trailCircular = arrow.GetComponent<SpriteRenderer>();
			t2.m_dragDistPerc = dist;

			GameObject c = Go("PigPenPickleGameController");
			Idle(c);
			Idle(c);
			p.ctl = c.AddComponent<PigPenPickleGameController>();
			var t1 = c.AddComponent<PigPenPickleGameTutorial1>();
			t1.m_soundFx = sfx;
			t1.m_tutorialHand = Hand();
			p.ctl.m_rocky = Go("Rocky");
			p.ctl.m_rocky.AddComponent<Animator>();
			p.ctl.m_rocky.AddComponent<AudioSource>();
			p.ctl.m_rockyNeckBone = Add<LockTransformRotation>("NeckBone").gameObject;
			p.ctl.m_soundFx = sfx;
			p.ctl.m_tutorial1 = t1;
			p.ctl.m_tutorial2 = t2;
			p.ctl.m_game1FencePieces = p.pieces;
			p.ctl.m_game1DragLayers = p.slots;
			p.ctl.m_game1CompletePieces = p.complete;
			p.ctl.m_game1Outlines = Enumerable.Range(0, 3).Select(i => Go("Outline" + i)).ToArray();
			p.ctl.m_dragDistPerc = dist;
			p.ctl.m_game2ArrowCircular = arrow;
			p.ctl.m_game2ScrewDriver = driver;
			p.ctl.m_game2Screws = p.screws;
			p.ctl.m_game2RockyPoseScrewDriver = Enumerable.Range(0, 3).Select(i => Go("RockyPose" + i)).ToArray();
			p.ctl.m_mainCanvas = new GameObject("MainCanvas", typeof(RectTransform));
			p.mud = p.ctl.m_mudSplatContainer = new GameObject("MudSplats", typeof(RectTransform));
			p.ctl.m_particlesPig = Go("PigParticles");
			p.ctl.m_particlesPig.AddComponent<AudioSource>();
			Go("Mud", Vector3.zero, p.ctl.m_particlesPig.transform).AddComponent<ParticleSystem>();
			p.ctl.m_splashingPig = Go("SplashingPig");
			p.ctl.m_splashingPig.AddComponent<Animator>();
			p.ctl.m_splashingPig.AddComponent<AudioSource>();
			p.ctl.m_whistleSource = Add<AudioSource>("Whistle");
		});
		return p;
	}

	/// Drags a fence piece to a world point and lets go; while the slots' colliders are on, the
	/// host delivers the collision with a piece lying in a slot, as physics would.
	static void DropPiece(Pen p, int piece, Vector3 to)
	{
		GameObject go = p.pieces[piece];
		DragTouch(Screen(go.transform.position), Screen(to));
		for (int f = 0; f < 30; f++) {
			Host.Frame(Dt);
			foreach (GameObject slot in p.slots)
				if (go && slot.GetComponent<Collider>().enabled && slot.GetComponent<Collider>().bounds.Intersects(go.GetComponent<Collider>().bounds))
					Host.Send(slot, "OnCollisionEnter", new Collision(go.GetComponent<Collider>()));
		}
	}

	static void TurnScrew(GameObject screw)
	{
		Assert.True(screw.activeSelf);
		Vector2 centre = new Vector2(512, 384);
		Input.SetTouches(new Touch(0, centre + new Vector2(100, 0), TouchPhase.Began));
		for (int i = 1; i <= 90; i++) {
			Host.Frame(Dt);
			Input.SetTouches(new Touch(0, centre + 100 * new Vector2(Mathf.Cos(i * 0.25f), Mathf.Sin(i * 0.25f)), TouchPhase.Moved));
		}
		Input.SetTouches();
		Host.Frame(Dt);
		Assert.NotEqual(0f, screw.transform.GetChild(1).localEulerAngles.y);
		Host.Run(8f);
	}

	void PlayPigPenPickle(bool miss)
	{
		Pen p = BuildPigPenPickle();
		Host.Run(1f);
		// waiting idle once tutorial 1 has shown the drag: Rocky's hint line
		Assert.True(Within(20f, () => Playing(GameObject.Find("SoundFX")).Contains("rocky_62_4")));
		if (miss) {
			// a piece dropped in another piece's slot does not fit and snaps back
			DropPiece(p, 0, p.slots[1].transform.position);
			Assert.True(p.pieces[0] && !p.complete[0].activeSelf);
			Assert.Equal(new Vector3(-4, -3, 0), p.pieces[0].transform.position);
		}
		for (int i = 0; i < 3; i++) {
			DropPiece(p, i, p.slots[i].transform.position);
			Assert.True(p.complete[i].activeSelf);
			// the mud moment follows the first fit
			if (i == 0) Assert.True(Within(2f, () => p.mud.transform.childCount == 10));
		}
		Host.Run(5f);
		foreach (GameObject screw in p.screws) TurnScrew(screw);
		AssertResultsRequested();
	}

	[Fact]
	public void PigPenPickleFenceThenScrewsEarnsTheReward()
	{
		PlayPigPenPickle(false);
		Assert.Equal(new[] { RescueRewards.FixerPup }, GlobalSettings.activeRewards);
		Assert.True(Earned(RescueRewards.FixerPup) == true);
	}

	[Fact]
	public void PigPenPickleMissedPieceSnapsBackAndTheGameGoesOnWithoutTheReward()
	{
		PlayPigPenPickle(true);
		Assert.False(Earned(RescueRewards.FixerPup));
	}
}
