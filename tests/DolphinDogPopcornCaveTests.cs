/*
 * Plays four mini-games from their controllers' start to the request for ResultsScene, with one
 * version that earns each game's reward and one that misses it. Each Build method wires a scene
 * inside Host.Build and returns handles to the parts the test reads. The play helpers feed one
 * finger through Input (SetTouches, Tap and Lift) at the screen points of world positions, and run
 * time through Frames. Frames also imitates physics by sending OnTriggerEnter and OnTriggerExit
 * whenever a moving collider's bounds start or stop overlapping a trigger's. The static s_inside
 * set carries that overlap state between Frames calls within one test.
 */
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// Stranded Dolphin, Give a Dog a Bone, Popcorn Chicken and Into the Cave, each played
/// from its controller's Start to the ResultsScene request, with the scene's objects wired as the
/// scene would and input given through the stand-in's device.
public class DolphinDogPopcornCaveTests : GameTest
{
	/// <summary>
	/// s_inside is static, so it must be emptied at the start of each test. Otherwise colliders
	/// remembered from an earlier test would stop their OnTriggerEnter from being sent.
	/// </summary>
	public DolphinDogPopcornCaveTests() { s_inside.Clear(); }

	// ---- shared scene helpers ----

	static void Touch(Vector3 world, TouchPhase phase)
	{
		// A single touch, finger id 0, at the screen point of the world position.
		Input.SetTouches(new Touch(0, Screen(world), phase));
	}

	/// Runs frames and, as physics would, sends OnTriggerEnter to each enabled trigger the mover's
	/// collider comes to touch (again after it has left).
	static void Frames(float seconds, Collider mover = null, IEnumerable<Collider> triggers = null)
	{
		// The callback runs on each frame. Without a mover it only advances time; with a mover,
		// triggers must also be given.
		RunFrames(seconds, () => {
			if (mover == null) return;
			// The trigger sequence is read again on every frame, so a lazy Select sees the current
			// colliders.
			foreach (Collider c in triggers.ToArray()) {
				// A collider counts as touched only if it still exists (Unity's bool conversion is
				// false for a destroyed object), is enabled, is active in the hierarchy, and its
				// bounds intersect the mover's.
				bool inside = c && c.enabled && c.gameObject.activeInHierarchy && mover.bounds.Intersects(c.bounds);
				// Enter is sent once per overlap. The exit branch removes a collider that is no
				// longer touched, and sends OnTriggerExit only if that collider still exists.
				if (inside && !s_inside.Contains(c)) { s_inside.Add(c); Host.Send(c.gameObject, "OnTriggerEnter", mover); }
				else if (!inside && s_inside.Remove(c) && c) Host.Send(c.gameObject, "OnTriggerExit", mover);
			}
		});
	}
	/// <summary>
	/// Colliders the mover is currently counted as inside.
	/// </summary>
	static readonly HashSet<Collider> s_inside = new HashSet<Collider>();

	/// One finger dragged through the world points, held at the last (not released).
	static void Drag(Vector3[] points, Collider mover = null, IEnumerable<Collider> triggers = null, bool begin = true)
	{
		// One Began frame at the first point, then five Moved frames per segment at 1/5 steps. For
		// example, three points give 1 + 10 frames. With begin false the touch continues from an
		// earlier drag, without a new Began.
		if (begin) { Touch(points[0], TouchPhase.Began); Frames(Dt, mover, triggers); }
		for (int p = 1; p < points.Length; p++)
			for (int i = 1; i <= 5; i++) {
				Touch(Vector3.Lerp(points[p - 1], points[p], i / 5f), TouchPhase.Moved);
				Frames(Dt, mover, triggers);
			}
	}

	/// A wipe plane (a 10 x 10 quad facing the camera, 100 texels a side) with a circle section at
	/// each of the given world points.
	static WipeTexture WipePlane(Vector3[] sectionsAt)
	{
		// The plane sits at z = 2 and is scaled to span -5 to 5 in x and y. At 100 texels a side
		// that is 10 texels per unit, so a point at (-3, 1) maps to texel (20, 60), and the
		// 8-texel radius covers 0.8 units.
		WipeTexture wipe = Add<WipeTexture>("WipePlane", new Vector3(0, 0, 2));
		wipe.transform.localScale = new Vector3(10, 10, 1);
		wipe.m_textureWidth = wipe.m_textureHeight = 100;
		wipe.m_wipeSections = sectionsAt.Select((p, i) => {
			CircleWipeSection s = Add<CircleWipeSection>("Section" + i, p, wipe.transform);
			s.m_textureX = Mathf.RoundToInt((p.x + 5) * 10);
			s.m_textureY = Mathf.RoundToInt((p.y + 5) * 10);
			s.m_wipeRadius = 8;
			return (WipeSection)s;
		}).ToArray();
		return wipe;
	}

	static Collider Ground(int layer)
	{
		// The thin 40 x 40 box at z = 1 is what the raycasts hit; the movers' masks use 1 << 9 to
		// select its layer.
		GameObject g = Box("Ground", new Vector3(0, 0, 1), new Vector3(40, 40, 0.1f));
		g.layer = layer;
		return g.GetComponent<Collider>();
	}

	/// <summary>
	/// A DelayComplete with the given delay. Unlike the step helper in the other test class, it
	/// records nothing.
	/// </summary>
	static DelayComplete Step(string name, float seconds, Transform parent = null)
	{
		DelayComplete c = Add<DelayComplete>(name, Vector3.zero, parent);
		c.m_delay = seconds;
		return c;
	}

	// ---- Stranded Dolphin ----

	class Dolphin
	{
		public StrandedDolphinGameController ctl;
		public StrandedDolphinGame1 game1;
		public StrandedDolphinGame2 game2;
		public WipeTexture wipe;
		public Collider finger;
		public Collider[] markers;
		public Animator dolphinAnimator;
	}

	/// <summary>
	/// The three sand patches on the wipe plane. Game 1 drags through them in this order.
	/// </summary>
	static readonly Vector3[] SandAt = { new Vector3(-3, 0, 2), new Vector3(0, 1, 2), new Vector3(3, 0, 2) };

	Dolphin BuildDolphin()
	{
		var d = new Dolphin();
		Scenes.Register();
		Host.Build(() => {
			Camera cam = MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.ToyingAround, Pup.Zuma, Pup.Rubble);
			Ground(9);

			GameObject objects1 = Go("Game1"), objects2 = Go("Game2");
			// Game 2's objects start hidden. Finishing game 1 must hide game 1's objects and show
			// these (checked at the end of PlayDolphinGame1).
			objects2.SetActive(false);

			// game 1: Rubble digs the sand away over the wipe plane
			d.wipe = WipePlane(SandAt);
			d.wipe.transform.SetParent(objects1.transform);
			GameObject g1 = Go("Game1Logic", Vector3.zero, objects1.transform);
			Idle(g1);
			d.game1 = g1.AddComponent<StrandedDolphinGame1>();
			StrandedDolphinTutorial1 tut1 = g1.AddComponent<StrandedDolphinTutorial1>();
			tut1.m_soundFx = sfx;
			tut1.m_tutorialHand = Hand();
			tut1.m_pathLocationObjects = SandAt.Select(p => Go("HandPoint", p)).ToArray();
			d.game1.m_soundFx = sfx;
			d.game1.m_wipeSections = d.wipe.m_wipeSections;
			d.game1.m_wipeParticles = Go("WipeParticles");
			d.game1.m_wipeTexture = d.wipe;
			GameObject dirt = Go("DirtParticles");
			dirt.AddComponent<ParticleSystem>();
			d.game1.m_moveParticleSystem = dirt.AddComponent<RaycastMoveParticleSystem>();
			d.game1.m_moveParticleSystem.m_camera = cam;
			// The mask lets the particle mover's raycast hit only the layer-9 ground.
			d.game1.m_moveParticleSystem.m_layerMask = 1 << 9;
			d.game1.m_rubbleAnimator = Add<Animator>("Rubble");
			d.game1.m_rubbleShovelAnimator = Add<Animator>("Shovel");

			// game 2: the finger drags Zuma's toy along the path markers, the dolphin follows
			GameObject fingerGo = Go("Finger", Vector3.zero, objects2.transform);
			d.finger = fingerGo.AddComponent<BoxCollider>();
			RaycastMoveTransform move = fingerGo.AddComponent<RaycastMoveTransform>();
			move.m_camera = cam;
			move.m_layerMask = 1 << 9;
			move.m_target = fingerGo.transform;
			GameObject path = Go("PathPoints", Vector3.zero, objects2.transform);
			ChainTrigger[] chain = Enumerable.Range(0, 10).Select(i => {
				// Ten trigger markers, one unit apart, from x = -4.5 to 4.5 at y = -2. The finger
				// collider is dragged over them.
				GameObject m = Go("Marker" + i, new Vector3(i - 4.5f, -2, 1), path.transform);
				m.AddComponent<MeshRenderer>();
				m.AddComponent<BoxCollider>().isTrigger = true;
				return m.AddComponent<ChainTrigger>();
			}).ToArray();
			// Each marker links to the next; the last one, index 9, has no next.
			for (int i = 0; i < 9; i++) chain[i].m_next = chain[i + 1];
			d.markers = chain.Select(c => c.GetComponent<Collider>()).ToArray();
			GameObject toy = Go("Toy", new Vector3(-5, -3, 1), objects2.transform);
			GameObject dolphin = Go("Dolphin", new Vector3(-6, -3, 1), objects2.transform);
			d.dolphinAnimator = dolphin.AddComponent<Animator>();
			AudioClip[] swim = { Clip("Swim") };
			var dolphinFollow = dolphin.AddComponent<DolphinSegmentFollower>();
			// The dolphin's ten segments run from x = -5 to 4, and the toy's from x = -4.5 to 4.5,
			// all at y = -3.
			dolphinFollow.m_pathSegments = Enumerable.Range(0, 10).Select(i => Go("DSeg" + i, new Vector3(i - 5, -3, 1), objects2.transform)).ToArray();
			dolphinFollow.m_objectToAnimate = dolphin;
			dolphinFollow.m_swimSFX = swim;
			dolphinFollow.m_soundFx = sfx;
			dolphinFollow.m_dolphinAnimator = d.dolphinAnimator;
			dolphinFollow.m_goalSegment = 5;
			var toyFollow = toy.AddComponent<DolphinToySegmentFollower>();
			toyFollow.m_pathSegments = Enumerable.Range(0, 10).Select(i => Go("TSeg" + i, new Vector3(i - 4.5f, -3, 1), objects2.transform)).ToArray();
			toyFollow.m_objectToAnimate = toy;
			toyFollow.m_swimSFX = swim;
			toyFollow.m_soundFx = sfx;
			toyFollow.m_dolphinSegmentFollower = dolphinFollow;

			GameObject g2 = Go("Game2Logic", Vector3.zero, objects2.transform);
			Idle(g2);
			d.game2 = g2.AddComponent<StrandedDolphinGame2>();
			StrandedDolphinTutorial2 tut2 = g2.AddComponent<StrandedDolphinTutorial2>();
			tut2.m_soundFx = sfx;
			tut2.m_tutorialHand = tut1.m_tutorialHand;
			tut2.m_pathLocationObjects = chain.Select(c => c.gameObject).ToArray();
			d.game2.m_soundFx = sfx;
			d.game2.m_pathPoints = path;
			d.game2.m_dolphin = dolphin;
			d.game2.m_dolphinRescuedPosition = Go("Rescued", new Vector3(0, -8, 1)).transform;
			d.game2.m_waterParticlesDolphinToy = Add<ParticleSystem>("ToySplash");
			d.game2.m_waterParticlesDolphin = Add<ParticleSystem>("DolphinSplash");
			d.game2.m_dolphinPathSegmentFollower = dolphinFollow;
			d.game2.m_dolphinToyPathSegmentFollower = toyFollow;
			d.game2.m_tutorialLine = Go("TutorialLine");
			d.game2.m_zumaAnimator = Add<Animator>("Zuma");
			d.game2.m_dolphinAnimator = d.dolphinAnimator;
			d.game2.m_dolphinSFX = Clip("DolphinSqueak");
			// the dive animation's tagged end calls PlayOutro2
			var callOnDive = dolphin.AddComponent<CallFunctionOnMecanimTag>();
			callOnDive.m_targetFunctions = new UnityEngine.Events.UnityEvent();
			callOnDive.m_targetFunctions.AddListener(d.game2.PlayOutro2);

			d.ctl = Add<StrandedDolphinGameController>("Controller");
			d.ctl.m_tutorial1 = tut1;
			d.ctl.m_tutorial2 = tut2;
			d.ctl.m_game1 = d.game1;
			d.ctl.m_game2 = d.game2;
			d.ctl.m_game1Objects = objects1;
			d.ctl.m_game2Objects = objects2;
			d.ctl.m_shovel = Go("Shovel");
		});
		return d;
	}

	/// Game 1 played: the sand is wiped in one stroke; then game 2 begins with its objects shown.
	void PlayDolphinGame1(Dolphin d, bool idle = false)
	{
		// One second lets the controller start and perform the level setup that is checked next.
		Frames(1f);
		AssertLevelSetup(RescueRewards.ToyingAround, Pup.Zuma, Pup.Rubble);
		if (idle) {
			// the tutorial's hand shows once; ten idle seconds later the hint shows it again
			Frames(14f);
			Assert.Equal(2, Host.Logs.Count(l => l.Contains("StrandedDolphinTutorial1::ShowHandGraphicSequence")));
		}
		// One stroke through all three patches, then release; every section must then be wiped.
		Drag(SandAt);
		Lift(Screen(SandAt[2]), true);
		Assert.All(d.wipe.m_wipeSections, s => Assert.True(s.wiped));
		Frames(2f);
		Assert.False(d.ctl.m_game1Objects.activeSelf);
		Assert.True(d.ctl.m_game2Objects.activeSelf);
	}

	Vector3[] PathPoints(Dolphin d, int from, int to)
	{
		// Inclusive range: (0, 9) gives all ten markers, while (0, 4) and (4, 9) share marker 4,
		// so a second touch starts where the first one ended.
		return d.markers.Skip(from).Take(to - from + 1).Select(m => m.transform.position).ToArray();
	}

	void FinishDolphinGame2(Dolphin d)
	{
		Frames(1f);
		// The dive trigger must be set by now. The test supplies the tagged Dive state itself, and
		// 2 s after playing it the results request must have been made.
		Assert.True(d.dolphinAnimator.IsTriggerSet("Dive"));
		d.dolphinAnimator.DefineState("Dive", "ExecuteFunction", 1f, false);
		d.dolphinAnimator.Play("Dive");
		Frames(2f);
		AssertResultsRequested();
	}

	[Fact]
	public void StrandedDolphinWipedThenToyLedInOneTouchEarnsToyingAround()
	{
		Dolphin d = BuildDolphin();
		PlayDolphinGame1(d, idle: true);
		// A single touch along all ten markers, with the finger collider as the mover, so each
		// marker receives OnTriggerEnter in turn.
		Drag(PathPoints(d, 0, 9), d.finger, d.markers);
		FinishDolphinGame2(d);
		Assert.True(Earned(RescueRewards.ToyingAround));
	}

	[Fact]
	public void StrandedDolphinSecondTouchLeadsTheToyButMissesTheReward()
	{
		Dolphin d = BuildDolphin();
		PlayDolphinGame1(d);
		Drag(PathPoints(d, 0, 4), d.finger, d.markers);
		// Lifting at marker 4 and touching again still leads the toy to the end, but the reward is
		// left unset (null).
		Lift(Screen(d.markers[4].transform.position), true);
		Drag(PathPoints(d, 4, 9), d.finger, d.markers);
		FinishDolphinGame2(d);
		Assert.Null(Earned(RescueRewards.ToyingAround));
	}

	// ---- Give a Dog a Bone ----

	class Dog
	{
		public GiveADogABoneGameController ctl;
		public WipeTexture wipe;
		public GameObject tracker, claw, bone, game2;
		public GiveADogABoneGameInactiveTutorial2 inactive2;
	}

	/// <summary>
	/// The first three patches lie over the bone at y = 2; the fourth, at (3, -3), lies elsewhere.
	/// </summary>
	static readonly Vector3[] DirtAt = { new Vector3(-3, 2, 2), new Vector3(0, 2, 2), new Vector3(3, 2, 2), new Vector3(3, -3, 2) };

	static GiveADogABonePullInSection PullSection(string name, SoundFXPlayer sfx, Dog d, Vector3 to)
	{
		var s = Add<GiveADogABonePullInSection>(name, Vector3.zero, d.game2.transform);
		s.m_soundFXPlayer = sfx;
		s.m_bonePullInSFX = AudioClip.Create("Pull", 0.2f);
		// Both pull sections move the same claw object, each toward its own destination.
		s.m_bone = d.claw;
		s.m_boneDestination = Go(name + "Destination", to, d.game2.transform);
		s.m_tapTracker = d.tracker.GetComponent<RapidTapTracker>();
		return s;
	}

	Dog BuildDog()
	{
		var d = new Dog();
		Scenes.Register();
		Host.Build(() => {
			MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.MasterDigger, Pup.Rubble);
			InactiveSignaler idle = Idle(Go("Inactivity"));
			d.wipe = WipePlane(DirtAt);
			// digging every patch, not only the three over the bone, earns MasterDigger
			Add<RewardOnWipeAll>("Reward").m_wipeSections = d.wipe.m_wipeSections;
			WipeSection[] overBone = d.wipe.m_wipeSections.Take(3).ToArray();

			d.game2 = Go("Game2");
			d.game2.SetActive(false);
			d.tracker = Go("TapArea", new Vector3(0, 0, 0), d.game2.transform);
			// The 4 x 4 tap area at the origin starts inactive; PlayDog expects it to be active
			// 1.5 s after the digging.
			d.tracker.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
			d.tracker.AddComponent<RapidTapTracker>();
			d.tracker.SetActive(false);
			d.claw = Go("Claw", new Vector3(0, 4, 0), d.game2.transform);
			d.bone = Go("Bone", new Vector3(0, -4, 0), d.game2.transform);
			GiveADogABonePullIn pull = Add<GiveADogABonePullIn>("PullIn", Vector3.zero, d.game2.transform);
			pull.m_lower = PullSection("Lower", sfx, d, new Vector3(0, -4, 0));
			pull.m_raise = PullSection("Raise", sfx, d, new Vector3(0, 4, 0));
			// Only the lowering section starts enabled, so the first set of taps lowers the claw
			// and the second raises it.
			pull.m_raise.enabled = false;
			pull.m_bone = d.bone;
			pull.m_soundFX = sfx;
			pull.m_claw = Step("ClawGrab", 0.3f);

			var tut1 = Add<GiveADogABoneGameTutorial1>("Tutorial1");
			var in1 = Add<GiveADogABoneGameInactiveTutorial1>("InactiveTutorial1");
			var tut2 = Add<GiveADogABoneGameTutorial2>("Tutorial2");
			d.inactive2 = Add<GiveADogABoneGameInactiveTutorial2>("InactiveTutorial2");
			foreach (var t in new PlayAndComplete[] { tut1, in1 }) {
				// The two tutorial types have fields with the same names, and dynamic lets one
				// loop assign them on both at run time.
				dynamic w = t;
				w.m_soundFx = sfx;
				w.m_tutorialHand = Hand();
				w.m_wipeSections = overBone;
				w.m_wipeStart = Go("WipeStart", DirtAt[0]);
				w.m_wipeEnd1 = Go("WipeEnd1", DirtAt[1]);
				w.m_wipeEnd2 = Go("WipeEnd2", DirtAt[2]);
				w.m_wipeEnd3 = Go("WipeEnd3", DirtAt[0]);
			}
			foreach (var t in new PlayAndComplete[] { tut2, d.inactive2 }) {
				dynamic w = t;
				w.m_soundFx = sfx;
				w.m_tutorialHand = Hand();
				w.m_rapidTapTracker = d.tracker.GetComponent<RapidTapTracker>();
				w.m_tapTarget = d.tracker;
			}
			tut1.m_inactivitySignaler = tut2.m_inactivitySignaler = idle;

			d.ctl = Add<GiveADogABoneGameController>("Controller");
			// A 2 s intro. PlayDog's digging in the first 0.5 s must wipe nothing.
			d.ctl.m_intro = Step("Intro", 2f);
			d.ctl.m_game1InputController = d.wipe;
			d.ctl.m_game1Complete = overBone;
			d.ctl.m_disableAfterGame1 = new[] { d.wipe.gameObject };
			d.ctl.m_enableAfterGame1 = new[] { d.game2 };
			// The same pull object is both game 2's input controller and its completion.
			d.ctl.m_game2InputController = d.ctl.m_game2Complete = pull;
			d.ctl.m_transition = Step("Transition", 1f);
			d.ctl.m_tutorial1 = tut1;
			d.ctl.m_tutorial2 = tut2;
			d.ctl.m_outro = Step("Outro", 2f);
			d.ctl.m_soundFx = sfx;
			d.ctl.m_inactiveTutorial1 = in1;
			d.ctl.m_inactiveTutorial2 = d.inactive2;
			d.ctl.m_inactivitySignaler = idle;
		});
		return d;
	}

	static void Taps(Vector3 at, int count)
	{
		for (int i = 0; i < count; i++) {
			Input.Tap(Screen(at));
			// Three frames after each tap, so the taps are separate.
			Frames(3 * Dt);
		}
	}

	void PlayDog(Dog d, Vector3[] dig)
	{
		// digging during the intro does nothing
		Frames(0.5f);
		Drag(DirtAt);
		Lift(Screen(DirtAt[0]), true);
		Assert.DoesNotContain(d.wipe.m_wipeSections, s => s.wiped);
		// Another 2 s takes the run to 2.5 s, past the 2 s intro, before the real digging.
		Frames(2f);
		AssertLevelSetup(RescueRewards.MasterDigger, Pup.Rubble);
		Drag(dig);
		Lift(Screen(dig[dig.Length - 1]), true);
		Assert.False(d.wipe.gameObject.activeSelf);
		Frames(1.5f);
		Assert.True(d.tracker.activeSelf);
		// once the tap tutorial is over, ten idle seconds bring the tap hint
		Frames(15f);
		Assert.Contains("rubble_54_4", d.inactive2.GetComponent<AudioSource>().clip.name);
		// 21 taps are expected to bring the claw all the way down to (0,-4,0); another 21 bring it
		// back up to (0,4,0), after which results are requested.
		Taps(Vector3.zero, 21);
		Frames(0.5f);
		Assert.Equal(new Vector3(0, -4, 0), d.claw.transform.position);
		Assert.True(d.bone.activeSelf);
		Taps(Vector3.zero, 21);
		Frames(3.5f);
		Assert.Equal(new Vector3(0, 4, 0), d.claw.transform.position);
		AssertResultsRequested();
	}

	[Fact]
	public void GiveADogABoneDugAndTappedEarnsMasterDiggerWhenAllIsDug()
	{
		Dog d = BuildDog();
		// The reversed path starts at (3,-3) and then sweeps the three bone patches, so all four
		// are dug.
		PlayDog(d, DirtAt.Reverse().ToArray());
		Assert.True(Earned(RescueRewards.MasterDigger));
	}

	[Fact]
	public void GiveADogABoneDugOnlyOverTheBoneMissesMasterDigger()
	{
		Dog d = BuildDog();
		// Only the three patches over the bone are dug, so the all-patches reward stays unset.
		PlayDog(d, DirtAt.Take(3).ToArray());
		Assert.Null(Earned(RescueRewards.MasterDigger));
	}

	// ---- Popcorn Chicken ----

	class Popcorn
	{
		public PopcornChickenGame1 game1;
		public PopcornChickenGame2 game2;
		public Collider drone;
		public SoundFXPlayer sfx;
	}

	Popcorn BuildPopcorn()
	{
		var p = new Popcorn();
		Scenes.Register();
		Host.Build(() => {
			Camera cam = MainCamera();
			p.sfx = Sfx();
			LevelSetup(RescueRewards.EyeInTheSky, Pup.Chase, Pup.Marshall);
			GameObject c1 = Go("Game1"), c2 = Go("Game2");

			// game 1: the drone is dragged over the ground onto one of three popcorn piles
			Ground(9).transform.SetParent(c1.transform);
			p.drone = Go("Drone", new Vector3(0, -3, 1), c1.transform).AddComponent<BoxCollider>();
			MoveWithDrag drag = Add<MoveWithDrag>("DroneInput", Vector3.zero, c1.transform);
			drag.m_camera = cam;
			drag.m_layerMask = 1 << 9;
			drag.m_target = p.drone.transform;
			GameObject g1 = Go("Game1Logic", Vector3.zero, c1.transform);
			Idle(g1);
			p.game1 = g1.AddComponent<PopcornChickenGame1>();
			var tut1 = g1.AddComponent<PopcornChickenTutorial1>();
			tut1.m_soundFx = p.game1.m_soundFx = p.sfx;
			tut1.m_tutorialHand = Hand();
			tut1.m_goggles = Go("Goggles");
			p.game1.m_piles = Enumerable.Range(0, 3).Select(i => {
				GameObject pile = Go("Pile" + i, Vector3.zero, c1.transform);
				pile.AddComponent<BoxCollider>().isTrigger = true;
				pile.AddComponent<OnTriggerEnterEmitSignal>();
				return pile;
			}).ToArray();
			// The three pile places are at x = -4, 0 and 4, y = 3. SearchPile reads each pile's
			// position only when it is called.
			p.game1.m_pilePositions = Enumerable.Range(0, 3).Select(i => Go("PilePlace" + i, new Vector3(4 * i - 4, 3, 1), c1.transform).transform).ToArray();
			p.game1.m_cameraTarget = Go("CameraTarget");
			p.game1.m_dragObject = drag.gameObject;
			p.game1.m_droneBgSource = g1.AddComponent<AudioSource>();
			p.game1.m_droneMovePitch = 1.5f;

			// game 2: Marshall wipes the popcorn off what was found
			GameObject g2 = Go("Game2Logic", Vector3.zero, c2.transform);
			Idle(g2);
			p.game2 = g2.AddComponent<PopcornChickenGame2>();
			var tut2 = g2.AddComponent<PopcornChickenTutorial2>();
			tut2.m_soundFx = p.game2.m_soundFx = p.sfx;
			tut2.m_tutorialHand = tut1.m_tutorialHand;
			tut2.m_wipeImage = Add<CanvasGroup>("WipeImage");
			GameObject area = Go("WipeArea", new Vector3(0, 0, 1), c2.transform);
			area.AddComponent<BoxCollider>().size = new Vector3(8, 6, 0.1f);
			p.game2.m_dragDist = g2.AddComponent<DragDistPercentage>();
			p.game2.m_dragDist.m_InputArea = area.GetComponent<Collider>();
			p.game2.m_dragDist.m_ViewCamera = cam;
			p.game2.m_dragDist.m_goalDistance = 1000;
			// The drag-distance tracker starts disabled.
			p.game2.m_dragDist.enabled = false;
			p.game2.m_popcornPileTrans = Go("Popcorn", Vector3.zero, c2.transform).transform;
			p.game2.m_marshallAnimator = Add<Animator>("Marshall", Vector3.zero, c2.transform);
			p.game2.m_popcornBurst = Add<ParticleSystem>("Burst", Vector3.zero, c2.transform);
			p.game2.m_chick = Add<Animator>("Chickaletta", Vector3.zero, c2.transform).gameObject;
			p.game2.m_pig = Add<Animator>("Pig", Vector3.zero, c2.transform).gameObject;
			p.game2.m_pileRandomTrigger = p.game2.m_popcornPileTrans.gameObject.AddComponent<SetTriggerRandom>();
			p.game2.m_pileRandomTrigger.m_animator = p.game2.m_marshallAnimator;
			p.game2.m_pileRandomTrigger.m_triggerName = "wiggle";
			p.game2.m_pileRandomTrigger.m_minTime = 2;
			p.game2.m_pileRandomTrigger.m_maxTime = 4;
			p.game2.m_victorySource = g2.AddComponent<AudioSource>();
			p.game2.m_pigSource = g2.AddComponent<AudioSource>();
			p.game2.m_chickSource = g2.AddComponent<AudioSource>();
			p.game2.m_popcornWipeSource = g2.AddComponent<AudioSource>();

			var ctl = Add<PopcornChickenGameController>("Controller");
			ctl.m_tutorial1 = tut1;
			ctl.m_tutorial2 = tut2;
			ctl.m_game1 = p.game1;
			ctl.m_game2 = p.game2;
			ctl.m_game1Container = c1;
			ctl.m_game2Container = c2;
			ctl.m_goggles = tut1.m_goggles;
		});
		return p;
	}

	/// Flies the drone (below the piles, across, then up) onto a pile not yet searched; the second
	/// search finds the chick when Random.value comes out under one half.
	void SearchPile(Popcorn p, bool? lowRoll = null)
	{
		// The first pile still active. Searched piles must end inactive (checked at the end of
		// this method).
		GameObject pile = p.game1.m_piles.First(x => x.activeSelf);
		Vector3 from = p.drone.transform.position, to = pile.transform.position;
		if (lowRoll != null) {
			// Finds the lowest seed from 0 to 99 whose first Random.value falls on the requested
			// side of 0.5, then reseeds with it, so the next value drawn gives that result. First
			// throws if no seed in the range fits.
			int seed = Enumerable.Range(0, 100).First(n => { Random.InitState(n); return (Random.value < 0.5f) == lowRoll; });
			Random.InitState(seed);
		}
		// The route goes straight down to y = -3, across, then up to the pile, with the drone as
		// the mover and only the piles as triggers. Three segments take 16 frames.
		Drag(new[] { from, new Vector3(from.x, -3, 1), new Vector3(to.x, -3, 1), to }, p.drone, p.game1.m_piles.Select(x => x.GetComponent<Collider>()));
		Lift(Screen(to), true);
		Frames(2f);
		Assert.False(pile.activeSelf);
	}

	/// Wipes the popcorn away with strokes over the wipe area and waits for the find to be told.
	void WipePopcorn(Popcorn p, bool chick)
	{
		Assert.Equal(chick, p.game2.m_chick.activeSelf);
		Assert.NotEqual(chick, p.game2.m_pig.activeSelf);
		// Eight points alternating between x = -3 and 3 give seven strokes of 6 units each, 42
		// units in all.
		var strokes = Enumerable.Range(0, 8).Select(i => new Vector3(i % 2 == 0 ? -3 : 3, 0, 1)).ToArray();
		Drag(strokes);
		Lift(Screen(strokes.Last()), true);
		// After the strokes, the popcorn pile's local y must be -2.6.
		Assert.Equal(-2.6f, p.game2.m_popcornPileTrans.localPosition.y, 3);
		Frames(3f);
	}

	[Fact]
	public void PopcornChickenAllThreePilesSearchedEarnsEyeInTheSky()
	{
		Popcorn p = BuildPopcorn();
		Frames(1f);
		AssertLevelSetup(RescueRewards.EyeInTheSky, Pup.Chase, Pup.Marshall);
		// idle over the piles: Ryder's hint
		Frames(15f);
		Assert.Contains("ryder_87_8_alt", p.sfx.m_audioSource.clip.name);
		SearchPile(p);
		WipePopcorn(p, false);
		// A high roll on the second search finds the pig, and the third pile holds the chick;
		// searching all three earns the reward.
		SearchPile(p, lowRoll: false);
		WipePopcorn(p, false);
		SearchPile(p);
		WipePopcorn(p, true);
		AssertResultsRequested();
		Assert.True(Earned(RescueRewards.EyeInTheSky));
	}

	[Fact]
	public void PopcornChickenChickFoundInTheSecondPileMissesEyeInTheSky()
	{
		Popcorn p = BuildPopcorn();
		Frames(1f);
		SearchPile(p);
		WipePopcorn(p, false);
		// A low roll finds the chick in the second pile, which leaves the reward unset.
		SearchPile(p, lowRoll: true);
		WipePopcorn(p, true);
		AssertResultsRequested();
		Assert.Null(Earned(RescueRewards.EyeInTheSky));
	}

	// ---- Into the Cave ----

	class Cave
	{
		public IntoTheCaveGameController ctl;
		public Collider xray, phone;
		public Collider[] tips, ends;
		public IntoTheCaveGameInactiveTutorial1 inactive1;
	}

	/// <summary>
	/// The x-ray's starting point, where each PlayCavePass drag begins.
	/// </summary>
	static readonly Vector3 XRayAt = new Vector3(0, 3, 0);

	static T Dragger<T>(string name, Collider target, Transform parent = null) where T : SelectAndDrag
	{
		T drag = Add<T>(name, Vector3.zero, parent);
		// Reads Camera.main, so the main camera must be built before any dragger. The mask makes
		// the drag raycast hit the layer-9 ground.
		drag.m_camera = Camera.main;
		drag.m_layerMask = 1 << 9;
		drag.target = target;
		return drag;
	}

	Cave BuildCave()
	{
		var c = new Cave();
		Scenes.Register();
		Host.Build(() => {
			Camera cam = MainCamera();
			SoundFXPlayer sfx = Sfx();
			LevelSetup(RescueRewards.PocketPeeker, Pup.Marshall);
			Ground(9);
			InactiveSignaler idle = Idle(Go("Inactivity"));

			// game 1: the x-ray is held over the hidden wound; passing it over the phone peeks in the pocket
			GameObject xray = Go("XRay", XRayAt);
			xray.layer = 10;
			c.xray = xray.AddComponent<BoxCollider>();
			var drag = Dragger<IntoTheCaveSelectAndDrag>("XRayInput", c.xray);
			drag.enabled = false;
			Transform phoneParent = Go("PhoneParent").transform;
			GameObject phone = Go("Phone", Vector3.zero, phoneParent);
			(c.phone = phone.AddComponent<BoxCollider>()).isTrigger = true;
			var peek = phone.AddComponent<OnTriggerEnterEmitSignal>();
			// Only the x-ray collider raises the phone's signal. Entering it earns the level's
			// reward.
			peek.m_colliders.Add(c.xray);
			phone.AddComponent<RewardOnTriggerEnter>().m_emitter = peek;
			// Two hidden wounds at x = -2 and 2. Each signals a stay only for the x-ray collider.
			var wounds = new[] { -2, 2 }.Select(x => {
				GameObject w = Go("Wound" + x, new Vector3(x, 1, 0.5f));
				w.AddComponent<BoxCollider>().isTrigger = true;
				var stay = w.AddComponent<SignalOnTriggerStay>();
				stay.m_colliders = new List<Collider> { c.xray };
				w.SetActive(false);
				return stay;
			}).ToArray();
			var xrayView = xray.AddComponent<PlayOnStaySignal>();
			// The stay player is wired here to the first wound and plays WoundFound (0.5 s), which
			// is also game 1's completion.
			xrayView.m_emitter = wounds[0];
			xrayView.m_playAndComplete = Step("WoundFound", 0.5f);

			// game 2: per wound, the bandage tip is dragged along its line to the line's end
			GameObject game2 = Go("Game2");
			game2.SetActive(false);
			var woundViews = new GameObject[2];
			var lines = new RaycastLineDraw[2];
			var completes = new PlayAndComplete[2];
			c.tips = new Collider[2];
			c.ends = new Collider[2];
			for (int i = 0; i < 2; i++) {
				// The bandage lines lie at y = -1 and -2 and run from x = -3 to 3 at z = 0.95.
				// Each tip starts 1 unit along its line, at x = -2.
				float y = -1 - i;
				woundViews[i] = Go("Bandage" + i, Vector3.zero, game2.transform);
				woundViews[i].SetActive(false);
				lines[i] = Add<RaycastLineDraw>("Line" + i, Vector3.zero, woundViews[i].transform);
				lines[i].m_lineStart = Go("Start", new Vector3(-3, y, 0.95f), woundViews[i].transform).transform;
				GameObject end = Go("End", new Vector3(3, y, 0.95f), woundViews[i].transform);
				(c.ends[i] = end.AddComponent<BoxCollider>()).isTrigger = true;
				end.AddComponent<OnCollisionEnterEmitSignal>();
				lines[i].m_lineEnd = end.transform;
				GameObject tip = Go("Tip", new Vector3(-2, y, 0.95f), woundViews[i].transform);
				tip.layer = 11;
				tip.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				c.tips[i] = tip.AddComponent<BoxCollider>();
				lines[i].m_draggableObject = tip.transform;
				// The tip's dragger is a child of its line.
				Dragger<SelectAndDrag>("TipInput", c.tips[i], lines[i].transform);
				// The 0.5 s Bandaged step plays when its line is drawn successfully; these steps
				// are game 2's completions.
				completes[i] = Step("Bandaged" + i, 0.5f, woundViews[i].transform);
				var onDrawn = lines[i].gameObject.AddComponent<PlayOnRaycastLineDrawSuccess>();
				onDrawn.m_lineDraw = lines[i];
				onDrawn.m_playAndComplete = completes[i];
			}

			var tut1 = Add<IntoTheCaveGameTutorial1>("Tutorial1");
			c.inactive1 = Add<IntoTheCaveGameInactiveTutorial1>("InactiveTutorial1");
			tut1.m_soundFx = c.inactive1.m_soundFx = sfx;
			tut1.m_tutorialHand = c.inactive1.m_tutorialHand = Hand();
			tut1.m_emitter = c.inactive1.m_emitter = drag;
			tut1.m_xray = c.inactive1.m_xray = xray;
			tut1.m_inactivitySignaler = idle;
			var tut2 = Add<IntoTheCaveGameTutorial2>("Tutorial2");
			var in2 = Add<IntoTheCaveGameInactiveTutorial2>("InactiveTutorial2");
			tut2.m_soundFx = in2.m_soundFx = sfx;
			tut2.m_tutorialHand = in2.m_tutorialHand = tut1.m_tutorialHand;
			tut2.m_inactivitySignaler = idle;

			c.ctl = Add<IntoTheCaveGameController>("Controller");
			c.ctl.m_game1Intro = Step("Intro", 1f);
			c.ctl.m_game1IntroExtra = Step("IntroExtra", 0.5f);
			c.ctl.m_game1Transition = Step("Transition", 0.5f);
			c.ctl.m_game1InputController = drag;
			c.ctl.m_game1Complete = xrayView.m_playAndComplete;
			c.ctl.m_disableAfterGame1 = new[] { xray, drag.gameObject };
			c.ctl.m_enableAfterGame1 = new[] { game2 };
			c.ctl.m_game2Completes = completes;
			c.ctl.m_tutorial1 = tut1;
			c.ctl.m_tutorial2 = tut2;
			c.ctl.m_outro = Step("Outro", 1f);
			c.ctl.m_soundFx = sfx;
			c.ctl.m_xray = xrayView;
			c.ctl.m_game1Wounds = wounds;
			c.ctl.m_game2Wounds = woundViews;
			c.ctl.m_game2FirstLines = lines;
			c.ctl.m_arrows = new[] { Hand(), Hand() };
			c.ctl.m_inactiveTutorial1 = c.inactive1;
			c.ctl.m_inactiveTutorial2 = in2;
			c.ctl.m_bandageAudioClip = Clip("Bandage");
			c.ctl.m_phoneParent = phoneParent;
			c.ctl.m_phone = phone.transform;
			c.ctl.m_sandwichParent = Go("SandwichParent").transform;
			// Phone and sandwich share the same two positions and zero rotations.
			c.ctl.m_phonePositions = c.ctl.m_sandwichPositions = new[] { new Vector3(-4, -3, 0.5f), new Vector3(4, -3, 0.5f) };
			c.ctl.m_phoneRotations = c.ctl.m_sandwichRotations = new[] { Vector3.zero, Vector3.zero };
			c.ctl.m_inactivitySignaler = idle;
		});
		return c;
	}

	/// One pass: the x-ray is dragged (by way of the phone if asked) onto the active wound and held
	/// there, then the active bandage line is traced to its end.
	void PlayCavePass(Cave c, bool peek)
	{
		Collider wound = c.ctl.m_game1Wounds.First(w => w.gameObject.activeSelf).GetComponent<Collider>();
		// Only the phone and the active wound are fed to Frames as triggers, with the x-ray as the
		// mover.
		var triggers = new[] { c.phone, wound };
		Vector3 at = wound.transform.position;
		// A peek routes the x-ray through the phone on its way to the wound.
		Drag(peek ? new[] { XRayAt, c.phone.transform.position, at } : new[] { XRayAt, at }, c.xray, triggers);
		// Holding for 1.2 s keeps the x-ray overlapping the wound, so its stay signal can fire.
		Frames(1.2f, c.xray, triggers);
		Lift(Screen(at), true);
		Frames(1.5f);
		// The bandage view now active is the one to trace.
		int i = Array.FindIndex(c.ctl.m_game2Wounds, w => w.activeSelf);
		Vector3 from = c.tips[i].transform.position, to = c.ends[i].transform.position;
		// The tip is dragged from its start to the line's end, with the end's collider as the only
		// trigger. The tip must finish within 0.01 of the end, and 1 s later the view must be
		// hidden.
		Drag(new[] { from, to }, c.tips[i], new[] { c.ends[i] });
		Lift(Screen(to), true);
		Assert.True(Vector3.Distance(to, c.tips[i].transform.position) < 0.01f);
		Frames(1f);
		Assert.False(c.ctl.m_game2Wounds[i].activeSelf);
	}

	[Fact]
	public void IntoTheCaveTwoWoundsFoundAndBandagedWithAPocketPeekEarnsPocketPeeker()
	{
		Cave c = BuildCave();
		// 2.5 s of intro before the level setup is checked.
		Frames(2.5f);
		AssertLevelSetup(RescueRewards.PocketPeeker, Pup.Marshall);
		// once the x-ray tutorial is over, ten idle seconds bring Marshall's hint
		Frames(15f);
		Assert.Contains("marshall_38_9", c.inactive1.GetComponent<AudioSource>().clip.name);
		PlayCavePass(c, peek: true);
		// Three seconds between the two passes.
		Frames(3f);
		PlayCavePass(c, peek: false);
		Frames(1.5f);
		AssertResultsRequested();
		Assert.True(Earned(RescueRewards.PocketPeeker));
	}

	[Fact]
	public void IntoTheCaveWithoutPeekingInThePocketMissesPocketPeeker()
	{
		Cave c = BuildCave();
		Frames(2.5f);
		PlayCavePass(c, peek: false);
		Frames(3f);
		// idle in the replay: Marshall's x-ray hint plays
		bool hinted = false;
		// Twenty idle seconds must bring the inactive x-ray tutorial to completion at least once.
		c.inactive1.CompletedSignal.connect(() => hinted = true);
		Frames(20f);
		Assert.True(hinted);
		PlayCavePass(c, peek: false);
		Frames(1.5f);
		AssertResultsRequested();
		Assert.Null(Earned(RescueRewards.PocketPeeker));
	}

	[Fact]
	public void IntoTheCaveXRayLetGoWhereItIsKeepsItsDepth()
	{
		Collider xray = null;
		Host.Build(() => {
			MainCamera();
			Ground(9);
			GameObject go = Go("XRay", XRayAt);
			go.layer = 10;
			xray = go.AddComponent<BoxCollider>();
			// With reset on deselect turned off, the x-ray stays where it is let go.
			Dragger<IntoTheCaveSelectAndDrag>("XRayInput", xray).m_resetPositionOnDeselect = false;
		});
		Drag(new[] { XRayAt, Vector3.zero });
		Lift(Screen(Vector3.zero), true);
		// The test expects z = 0.95 after release, the same depth as the bandage tips, rather than
		// the 0 that XRayAt starts at.
		Assert.Equal(0.95f, xray.transform.position.z, 3);
	}
}
