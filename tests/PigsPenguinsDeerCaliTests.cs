/*
 * Four mini-games are driven end to end, each from its controller's Start to the ResultsScene
 * request. Each Build method assembles one scene inside Host.Build: it calls Common first, wires
 * components into the controller, and returns a small holder of the pieces its Play routine needs.
 * Play routines advance simulated time with Run and Frame, feed taps and flicks through Input, and
 * assert on completion signals, object activity, logged voice lines, the ResultsScene request and
 * an empty Host.Exceptions. Frame also stands in for trigger physics for the collider pairs
 * registered with Watch. The [Fact] methods then check whether the game's reward was earned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Come Home Pigs, Lost Penguins, Oh Deer and C'mon Cali, each played from its
/// controller's Start to the ResultsScene request, with the scene's objects built and wired here.
/// </summary>
public class PigsPenguinsDeerCaliTests : GameTest
{
	/// <summary>
	/// Set by Common inside each Build; Tap and Flick project world points to the screen through
	/// it, so they only work after a Build has run.
	/// </summary>
	Camera _cam;
	SoundFXPlayer _sound;
	TutorialHand _hand;
	/// <summary>
	/// One idle signaler is shared by the controller and the regular tutorials; AssertIdleHintPlays
	/// depends on it firing.
	/// </summary>
	InactiveSignaler _idle;

	// ---- scene helpers ----

	static T Step<T>(string name, float delay = 0.5f) where T : PlayAndComplete
	{
		// Only a DelayComplete gets the delay, so for any other PlayAndComplete the delay argument
		// is ignored. The cast goes through object because C# will not convert a type parameter
		// straight to a derived class.
		T step = Add<T>(name);
		if (step is DelayComplete) ((DelayComplete)(object)step).m_delay = delay;
		return step;
	}

	/// Camera, voice player, tutorial hand and idle signaler every game scene has.
	void Common()
	{
		_cam = MainCamera();
		_sound = Add<SoundFXPlayer>("SoundFX");
		// The player gets one main source and two one-shot sources, all on the same GameObject.
		_sound.m_audioSource = _sound.gameObject.AddComponent<AudioSource>();
		_sound.m_oneShotAudioSources = new[] { _sound.gameObject.AddComponent<AudioSource>(), _sound.gameObject.AddComponent<AudioSource>() };
		_hand = Hand();
		_idle = Idle(Go("Idle"));
	}

	// Trigger pairs the engine's physics would watch: OnTriggerEnter goes to the trigger's object
	// when a mover's bounds come to overlap it.
	readonly List<KeyValuePair<Collider, Collider>> _triggers = new List<KeyValuePair<Collider, Collider>>();
	/// <summary>
	/// Pairs whose bounds overlapped on the last check. Without this set, OnTriggerEnter would be
	/// resent on every frame the bounds stay overlapped. Removing a pair once the overlap ends lets
	/// a later re-entry fire again.
	/// </summary>
	readonly HashSet<KeyValuePair<Collider, Collider>> _inside = new HashSet<KeyValuePair<Collider, Collider>>();

	/// <summary>
	/// Pairs are checked in registration order, so triggers hit in the same frame are sent in that
	/// order.
	/// </summary>
	void Watch(Collider mover, Collider trigger) { _triggers.Add(new KeyValuePair<Collider, Collider>(mover, trigger)); }

	void Frame()
	{
		Host.Frame(Dt);
		foreach (var pair in _triggers) {
			// Unity's bool conversion is false for destroyed colliders, so a destroyed, disabled
			// or inactive collider counts as not overlapping. The check runs after Host.Frame, so
			// it uses positions from the end of that frame.
			bool overlap = pair.Key && pair.Value && pair.Key.enabled && pair.Value.enabled && pair.Key.gameObject.activeInHierarchy
				&& pair.Value.gameObject.activeInHierarchy && pair.Key.bounds.Intersects(pair.Value.bounds);
			// The trigger's object receives the mover's collider as the argument, as Unity passes
			// the other collider to OnTriggerEnter.
			if (overlap && _inside.Add(pair)) Host.Send(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
			else if (!overlap) _inside.Remove(pair);
		}
	}

	void Run(float seconds)
	{
		// Steps about seconds/Dt frames, rounded up, give or take one from float accumulation;
		// every step goes through Frame, so trigger emulation keeps running.
		for (float t = 0; t < seconds; t += Dt) Frame();
	}

	void Tap(Vector3 world)
	{
		// The 0.1 s run after the tap gives handlers several frames to react before the caller
		// checks anything.
		Input.Tap(Screen(world, _cam));
		Run(0.1f);
	}

	/// Touches down on from, drags to to over a few frames, and lifts.
	void Flick(Vector3 from, Vector3 to, int frames = 5)
	{
		// Takes frames + 3 frames in all: one Began, frames Moved, one Ended and one with no
		// touches. With the default 5, the Moved touches sit at 20%, 40%, 60%, 80% and 100% of the
		// way, so the last move lands exactly on to.
		Input.SetTouches(new Touch(0, Screen(from, _cam), TouchPhase.Began));
		Frame();
		for (int i = 1; i <= frames; i++) {
			Input.SetTouches(new Touch(0, Screen(Vector3.Lerp(from, to, i / (float)frames), _cam), TouchPhase.Moved));
			Frame();
		}
		Input.SetTouches(new Touch(0, Screen(to, _cam), TouchPhase.Ended));
		Frame();
		// Clearing the touches makes the next frame see no finger, so an Ended touch is not read
		// twice.
		Input.SetTouches();
		Frame();
	}

	static bool ResultsRequested()
	{
		// True only when both hold: LoadingScene has been loaded and curSceneName names
		// ResultsScene.
		return Host.LoadedScenes.Contains("LoadingScene") && GlobalSettings.curSceneName == "ResultsScene";
	}

	/// Waits idle until the signaler fires (10 s the first time, 20 s later), and checks the hint
	/// that plays.
	void AssertIdleHintPlays(PlayAndComplete hint, float wait = 13f)
	{
		bool played = false;
		// once() detaches the handler after the first completion, so connecting again in a later
		// call does not leave old handlers behind.
		hint.CompletedSignal.connect(() => played = true).once();
		// The hint must complete within wait. The default 13 s covers the first 10 s idle period
		// plus the hint's own steps; callers pass 23 s or 28 s after the signaler has already
		// fired once.
		Run(wait);
		Assert.True(played);
	}

	// ---- Come Home Pigs ----

	class Pigs
	{
		public ComeHomePigsGameController ctl;
		public Animator claw;
		public Vector3[] corn;
		/// <summary>
		/// Index-aligned with corn and with the controller's arrays; pig i starts at x = -3 + 3i.
		/// </summary>
		public Flickable[] pigs;
		public PlayAndComplete intro, transition, tutorial1, tutorial2;
	}

	Pigs BuildPigs()
	{
		var s = new Pigs();
		Host.Build(() => {
			Common();
			var rewards = Add<SetActiveRewardsOnStart>("Rewards");
			// Read back into GlobalSettings.activeRewards and activePups, which PlayPigs checks
			// after the first second.
			rewards.m_rewards = new[] { RescueRewards.AirOinker };
			Add<SetActivePupsOnStart>("Pups").m_pups = new[] { Pup.Rubble };
			s.claw = Add<Animator>("Claw");
			// Corn taps are only accepted while the claw reports Idle; PlayPigs clears this to
			// check that a tap is ignored.
			s.claw.SetBool("Idle", true);
			s.corn = new[] { new Vector3(-3, 2, 0), new Vector3(0, 2, 0), new Vector3(3, 2, 0) };
			var cornColliders = new List<Collider>();
			var cornSignals = new List<OnMouseDownSignal>();
			var cornDone = new List<PlayAndComplete>();
			// Each corn gets a collider, a ComeHomePigsCorn with its own DelayComplete, and an
			// OnMouseDownSignal. The three lists stay in corn order so input, completion and
			// tutorial arrays line up.
			foreach (Vector3 p in s.corn) {
				var col = Add<BoxCollider>("Corn", p);
				var corn = col.gameObject.AddComponent<ComeHomePigsCorn>();
				corn.m_clawAnimator = s.claw;
				corn.m_playAndComplete = col.gameObject.AddComponent<DelayComplete>();
				cornColliders.Add(col);
				cornSignals.Add(col.gameObject.AddComponent<OnMouseDownSignal>());
				cornDone.Add(corn.m_playAndComplete);
			}
			// A 40×40 plane on layer 8, placed behind the pieces at z = 5; the drag's m_layerMask
			// (1 << 8 = 256) selects this layer.
			var ground = Add<BoxCollider>("Ground", new Vector3(0, 0, 5));
			ground.size = new Vector3(40, 40, 1);
			ground.gameObject.layer = 8;
			var drag = Add<MultiSelectAndDrag>("Drag");
			drag.m_camera = _cam;
			// 1 << 9 = 512 selects layer 9, the layer each pig is put on below.
			drag.m_targetLayer = 1 << 9;
			drag.m_layerMask = 1 << 8;
			drag.m_dragZ = false;
			var pigs = new List<Flickable>();
			var homes = new List<PlayAndComplete>();
			for (int i = 0; i < 3; i++) {
				var col = Add<BoxCollider>("Pig" + i, new Vector3(-3 + 3 * i, -2, 0));
				GameObject pig = col.gameObject;
				pig.layer = 9;
				// Pigs start inactive; m_enableAfterGame1 turns them on after the corn game.
				pig.SetActive(false);
				var f = pig.AddComponent<Flickable>();
				f.m_tracker = pig.AddComponent<MovementTracker>();
				var path = pig.AddComponent<TweenPath>();
				// _sections is not public, so it is set through reflection. The path moves the pig
				// 10 units down relative to where it starts.
				Set(path, "_sections", new[] { new TweenPath.TweenPathSection { m_relativeEndPosition = true, m_endPosition = new Vector3(0, -10, 0) } });
				var turn = pig.AddComponent<TweenRotation>();
				Set(turn, "_sections", new[] { new TweenRotation.TweenRotationSection { m_endRotation = new Vector3(0, 0, 90) } });
				var duration = pig.AddComponent<ComeHomePigsFlickDuration>();
				duration.m_flickable = f; duration.m_tweenPath = path; duration.m_tweenRotation = turn;
				// Maps flick speed to tween time: speed 1 gets 2 s and speed 10 gets 1 s.
				duration.m_startVelocity = 1; duration.m_endVelocity = 10; duration.m_startDuration = 2; duration.m_endDuration = 1;
				var play = pig.AddComponent<PlayOnFlickedSignal>();
				Set(play, "m_emitter", f);
				// A flick plays the pig's path. The same path goes into homes, which becomes
				// m_game2Complete.
				play.m_playAndComplete = path;
				drag.m_availableTargets.Add(col);
				pigs.Add(f);
				homes.Add(path);
			}
			s.pigs = pigs.ToArray();
			var sel = Add<ComeHomePigsSelectionHandler>("Selection");
			sel.m_selectAndDrag = drag;
			sel.m_flickables = pigs;
			sel.m_colliders = drag.m_availableTargets;
			// One 0.1 s Up step and one Down step per pig, in the same order as pigs.
			sel.m_selectedPlayAndCompletes = pigs.Select(p => (PlayAndComplete)Step<DelayComplete>("Up", 0.1f)).ToArray();
			sel.m_deselectedPlayAndCompletes = pigs.Select(p => (PlayAndComplete)Step<DelayComplete>("Down", 0.1f)).ToArray();
			var reward = Add<RewardOnFlickedSignalFirst>("Reward");
			// Only pig 0 counts as first. PlayPigs with firstPig 0 earns AirOinker; with 1 the
			// order is 1, 2, 0.
			reward.m_first = pigs[0];
			reward.m_others = new[] { pigs[1], pigs[2] };

			var t1 = Add<ComeHomePigsGameTutorial1>("Tutorial1");
			t1.m_soundFx = _sound; t1.m_tutorialHand = _hand; t1.m_inactivitySignaler = _idle; t1.m_corn = cornSignals.ToArray();
			var t2 = Add<ComeHomePigsGameTutorial2>("Tutorial2");
			t2.m_soundFx = _sound; t2.m_tutorialHand = _hand; t2.m_inactivitySignaler = _idle; t2.m_flickables = s.pigs;
			var i1 = Add<ComeHomePigsGameInactiveTutorial1>("Inactive1");
			i1.m_soundFx = _sound; i1.m_tutorialHand = _hand; i1.m_corn = cornSignals;
			var i2 = Add<ComeHomePigsGameInactiveTutorial2>("Inactive2");
			i2.m_soundFx = _sound; i2.m_tutorialHand = _hand; i2.m_flickables = pigs;

			s.ctl = Add<ComeHomePigsGameController>("Controller");
			s.ctl.m_soundFx = _sound;
			s.ctl.m_inactivitySignaler = _idle;
			s.ctl.m_intro = s.intro = Step<DelayComplete>("Intro");
			s.ctl.m_transition = s.transition = Step<DelayComplete>("Transition", 2f);
			s.ctl.m_outro = Step<DelayComplete>("Outro");
			s.ctl.m_tutorial1 = s.tutorial1 = t1;
			s.ctl.m_tutorial2 = s.tutorial2 = t2;
			s.ctl.m_inactiveTutorial1 = i1;
			s.ctl.m_inactiveTutorial2 = i2;
			s.ctl.m_game1InputController = cornColliders.ToArray();
			s.ctl.m_game1Complete = cornDone.ToArray();
			// Empty, so nothing is switched off after the corn game.
			s.ctl.m_disableAfterGame1 = new GameObject[0];
			s.ctl.m_enableAfterGame1 = pigs.Select(p => p.gameObject).ToArray();
			s.ctl.m_game2InputController = drag;
			s.ctl.m_game2Complete = homes.ToArray();
			// PlayPigs expects this object to be inactive once the transition has completed.
			s.ctl.m_clawContainer = s.claw.gameObject;
		});
		return s;
	}

	void PlayPigs(Pigs s, int firstPig)
	{
		bool t1 = false, t2 = false, transition = false;
		// Connected before any time passes so that no completion is missed.
		s.tutorial1.CompletedSignal.connect(() => t1 = true);
		s.tutorial2.CompletedSignal.connect(() => t2 = true);
		s.transition.CompletedSignal.connect(() => transition = true);
		Run(1f);
		Assert.Equal(new[] { RescueRewards.AirOinker }, GlobalSettings.activeRewards);
		Assert.Equal(new[] { Pup.Rubble }, GlobalSettings.activePups);
		// Six seconds in, tutorial 1 must be done; the idle hint check follows.
		Run(5f);
		Assert.True(t1);
		AssertIdleHintPlays(s.ctl.m_inactiveTutorial1);

		// A tap while the claw is busy is ignored; the corn stays tappable.
		s.claw.SetBool("Idle", false);
		Tap(s.corn[0]);
		// Idle is restored before the next Run, so the corn taps below are accepted.
		s.claw.SetBool("Idle", true);
		Run(1f);
		Assert.True(s.ctl.m_game1InputController[0].enabled);
		// Tapping all three corn completes m_game1Complete; three seconds later the 2 s transition
		// has finished and the claw container is off.
		foreach (Vector3 corn in s.corn) Tap(corn);
		Run(3f);
		Assert.True(transition);
		Assert.False(s.claw.gameObject.activeSelf);
		// Gives tutorial 2 time to finish before the second idle period.
		Run(4f);
		Assert.True(t2);
		// 23 s covers the 20 s later idle period plus the hint.
		AssertIdleHintPlays(s.ctl.m_inactiveTutorial2, 23f);

		// Each pig is visited once, starting at firstPig and wrapping mod 3; firstPig 1 gives 1,
		// 2, 0.
		foreach (int i in new[] { firstPig, (firstPig + 1) % 3, (firstPig + 2) % 3 }) {
			Vector3 at = s.pigs[i].transform.position;
			Flick(at, at + new Vector3(3, 0, 0));
			// Each flicked pig's Flickable is expected to be disabled straight after its flick.
			Assert.False(s.pigs[i].enabled);
		}
		// Six seconds lets the last path, the outro and the scene request play out.
		Run(6f);
		Assert.True(ResultsRequested());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ComeHomePigsTapsCornThenFlicksPigsHomeToResultsWithReward()
	{
		PlayPigs(BuildPigs(), 0);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.AirOinker]);
	}

	[Fact]
	public void ComeHomePigsWithoutTheFirstPigFirstEarnsNoReward()
	{
		PlayPigs(BuildPigs(), 1);
		// Comparing against true lets the check pass whether the stored value is false or any
		// other non-true value.
		Assert.NotEqual(true, GlobalSettings.rewardEarnedState[RescueRewards.AirOinker]);
	}

	// ---- Lost Penguins ----

	class Penguins
	{
		public LostPenguinsGameController ctl;
		/// <summary>
		/// The hook sits on layer 9 at (-4, 3); the iceberg sits at (4, 3).
		/// </summary>
		public Collider hook, iceberg;
		public Rigidbody[] penguins;
		public GameObject slideSound;
		public PlayAndComplete outro;
	}

	Penguins BuildPenguins()
	{
		var s = new Penguins();
		Host.Build(() => {
			Common();
			var ground = Add<BoxCollider>("Ground", new Vector3(0, 0, 5));
			ground.size = new Vector3(40, 40, 1);
			ground.gameObject.layer = 8;
			s.hook = Add<BoxCollider>("Hook", new Vector3(-4, 3, 0));
			s.hook.gameObject.layer = 9;
			s.iceberg = Add<BoxCollider>("Iceberg", new Vector3(4, 3, 0));
			// The iceberg's emitter lists only the hook collider, so only the hook entering it
			// plays the Hooked step, which is m_game1Complete.
			var hooked = s.iceberg.gameObject.AddComponent<OnTriggerEnterEmitSignal>();
			hooked.m_colliders.Add(s.hook);
			var onHooked = s.iceberg.gameObject.AddComponent<PlayOnTriggerEnterSignal>();
			onHooked.m_emitter = hooked;
			onHooked.m_playAndComplete = Step<DelayComplete>("Hooked");
			// Without this Watch nothing would send OnTriggerEnter, because the physics engine is
			// not stepping here.
			Watch(s.hook, s.iceberg);
			var drag1 = Add<SelectAndDrag>("Drag1");
			// drag1 keeps the hook where it is dropped. drag2 below leaves
			// m_resetPositionOnDeselect at its default.
			drag1.m_camera = _cam; drag1.m_layerMask = 1 << 8; drag1.m_dragZ = false; drag1.m_resetPositionOnDeselect = false;
			drag1.target = s.hook;

			var target = Add<BoxCollider>("Target", new Vector3(5, -3, 0));
			// A tall 1×10 strip at x = 5 that catches penguins at any height. Its emitter gets no
			// colliders and serves only as the fail handler's flick target.
			target.size = new Vector3(1, 10, 1);
			var reached = target.gameObject.AddComponent<OnTriggerEnterEmitSignal>();
			var drag2 = Add<SelectAndDrag>("Drag2");
			drag2.m_camera = _cam; drag2.m_layerMask = 1 << 8; drag2.m_dragZ = false;
			var swapper = Add<LostPenguinsFlickSwapper>("Swapper");
			swapper.m_selectAndDrag = drag2;
			var fail = Add<LostPenguinsFailHandler>("Fail");
			fail.m_soundFX = _sound;
			fail.m_flickTarget = reached;
			s.slideSound = new GameObject("SlideSound");
			// Starts off; PenguinsGame2 asserts it is active right after each flick.
			s.slideSound.SetActive(false);
			var slide = Add<LostPenguinsSlideSoundController>("Slide");
			slide.m_audioSource = s.slideSound;
			s.penguins = new Rigidbody[3];
			for (int i = 0; i < 3; i++) {
				// The penguins are stacked at x = -5, at y = -2, -3.5 and -5, on layer 10.
				var col = Add<BoxCollider>("Penguin" + i, new Vector3(-5, -2 - 1.5f * i, 0));
				GameObject p = col.gameObject;
				p.layer = 10;
				var rb = p.AddComponent<Rigidbody>();
				rb.drag = 3;
				var f = p.AddComponent<Flickable>();
				f.m_target = rb;
				f.m_tracker = p.AddComponent<MovementTracker>();
				// Only the x part of the flick velocity is scaled (×15), so penguins slide
				// sideways toward the target.
				f.m_velocityMultiplier = new Vector3(15, 0, 0);
				// The penguin's own home trigger at the target completes its turn.
				var home = Add<BoxCollider>("Home" + i, target.transform.position);
				home.size = target.size;
				var homeSignal = home.gameObject.AddComponent<OnTriggerEnterEmitSignal>();
				homeSignal.m_colliders.Add(col);
				var onHome = home.gameObject.AddComponent<PlayOnTriggerEnterSignal>();
				onHome.m_emitter = homeSignal;
				onHome.m_playAndComplete = Step<DelayComplete>("Saved" + i, 0.3f);
				Watch(col, target);
				Watch(col, home);
				// Concat grows the swapper arrays so that index i holds penguin i's flickable,
				// collider, Saved step and slide-in, and the fail handler's velocity signal.
				swapper.m_flickables = swapper.m_flickables.Concat(new[] { f }).ToArray();
				swapper.m_colliders = swapper.m_colliders.Concat(new Collider[] { col }).ToArray();
				swapper.m_playAndCompletes = swapper.m_playAndCompletes.Concat(new[] { onHome.m_playAndComplete }).ToArray();
				swapper.m_aniIns = swapper.m_aniIns.Concat(new[] { Step<DelayComplete>("SlideIn" + i, 0.2f) }).ToArray();
				fail.m_underVelocity = fail.m_underVelocity.Concat(new[] { p.AddComponent<SignalWhenUnderVelocity>() }).ToArray();
				s.penguins[i] = rb;
			}
			// drag2 starts on penguin 0's collider.
			drag2.target = swapper.m_colliders[0];
			slide.m_flickables = swapper.m_flickables;
			slide.m_playAndCompletes = swapper.m_playAndCompletes;
			var follower = Add<LostPenguinsConstrainedFollower>("CameraRig");
			follower.m_objectToFollow = s.penguins[0].transform;
			// PenguinsGame2 checks that the rig's z has moved off 0 once all penguins are home.
			follower.m_minZ = -20;

			var t1 = Add<LostPenguinsGameTutorial1>("Tutorial1");
			t1.m_soundFx = _sound; t1.m_tutorialHand = _hand; t1.m_inactivitySignaler = _idle;
			t1.m_selectAndDrag = drag1; t1.m_hook = s.hook.gameObject; t1.m_iceberg = s.iceberg.gameObject;
			var i1 = Add<LostPenguinsGameInactiveTutorial1>("Inactive1");
			i1.m_soundFx = _sound; i1.m_tutorialHand = _hand;
			i1.m_selectAndDrag = drag1; i1.m_hook = s.hook.gameObject; i1.m_iceberg = s.iceberg.gameObject;
			var t2 = Add<LostPenguinsGameTutorial2>("Tutorial2");
			t2.m_soundFx = _sound; t2.m_tutorialHand = _hand; t2.m_inactivitySignaler = _idle;
			t2.m_flickable = swapper.m_flickables[0]; t2.m_flickStart = s.penguins[0].gameObject;
			var i2 = Add<LostPenguinsGameInactiveTutorial2>("Inactive2");
			i2.m_soundFx = _sound; i2.m_tutorialHand = _hand;
			i2.m_flickable = swapper.m_flickables[0]; i2.m_flickStart = s.penguins[0].gameObject;

			s.ctl = Add<LostPenguinsGameController>("Controller");
			s.ctl.m_soundFx = _sound;
			s.ctl.m_inactivitySignaler = _idle;
			s.ctl.m_tutorial1 = t1; s.ctl.m_tutorial2 = t2;
			s.ctl.m_inactiveTutorial1 = i1; s.ctl.m_inactiveTutorial2 = i2;
			s.ctl.m_game1InputController = drag1;
			// Game 1 ends when the Hooked step completes.
			s.ctl.m_game1Complete = onHooked.m_playAndComplete;
			s.ctl.m_disableAfterGame1 = new[] { s.hook.gameObject };
			s.ctl.m_enableAfterGame1 = new GameObject[0];
			s.ctl.m_game2InputController = drag2;
			s.ctl.m_game2Controller2 = swapper;
			// The swapper is both the second game controller and its completion, so game 2 ends
			// when the swapper completes.
			s.ctl.m_game2Complete = swapper;
			s.ctl.m_transition = Step<DelayComplete>("Transition", 1f);
			s.ctl.m_outro = s.outro = Step<DelayComplete>("Outro", 1f);
		});
		return s;
	}

	/// Drags the hook to the iceberg (after the first idle hint if asked).
	void PenguinsGame1(Penguins s, bool idle)
	{
		// Four seconds covers the controller start and tutorial 1.
		Run(4f);
		if (idle) AssertIdleHintPlays(s.ctl.m_inactiveTutorial1);
		// Ten move frames drag the hook onto the iceberg so that Frame sees the overlap.
		Flick(s.hook.transform.position, s.iceberg.transform.position, 10);
		Run(6f);
		// m_disableAfterGame1 lists the hook, so after 6 s it must be inactive.
		Assert.False(s.hook.gameObject.activeSelf);
	}

	/// Flicks every penguin home, one by one, to the outro and the ResultsScene request.
	void PenguinsGame2(Penguins s)
	{
		foreach (Rigidbody p in s.penguins) {
			// The half second before each flick lets the next penguin slide in.
			Run(0.5f);
			Flick(p.position, p.position + new Vector3(3, 0, 0));
			Assert.True(s.slideSound.activeSelf);
			Run(1f);
			// Each penguin is expected to be kinematic one second after reaching home.
			Assert.True(p.isKinematic);
		}
		// FindObjectOfType returns the one rig built here.
		Assert.NotEqual(0f, UnityEngine.Object.FindObjectOfType<LostPenguinsConstrainedFollower>().transform.position.z);
		bool outro = false;
		s.outro.CompletedSignal.connect(() => outro = true);
		Run(3f);
		Assert.True(outro);
		Assert.True(ResultsRequested());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LostPenguinsHooksTheIcebergAndFlicksPenguinsHomeInTimeForTheReward()
	{
		Penguins s = BuildPenguins();
		PenguinsGame1(s, false);
		PenguinsGame2(s);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.IcySliders]);
	}

	[Fact]
	public void LostPenguinsShortFlickPlaysTheFailLineAndLateFinishEarnsNoReward()
	{
		Penguins s = BuildPenguins();
		// The failing path spends more than 23 s in game 1 and then waits out a 23 s idle hint, so
		// well over 30 s of simulated time pass before the last penguin.
		s.ctl.m_rewardTime = 30f;
		PenguinsGame1(s, true);
		Rigidbody p = s.penguins[0];
		// A 0.5-unit flick is too short to reach the target, so the penguin stays non-kinematic
		// and the fail line is logged.
		Flick(p.position, p.position + new Vector3(0.5f, 0, 0));
		Run(4f);
		Assert.False(p.isKinematic);
		Assert.Contains(Host.Logs, l => l.EndsWith("plays English/Chase/chase_30_7"));
		AssertIdleHintPlays(s.ctl.m_inactiveTutorial2, 23f);
		PenguinsGame2(s);
		Assert.NotEqual(true, GlobalSettings.rewardEarnedState[RescueRewards.IcySliders]);
	}

	// ---- Oh Deer ----

	class Deer
	{
		public OhDeerGameController ctl;
		public Vector3[] ice;
		public Animator jackhammer;
		public Rigidbody sled;
		public PlayAndComplete[] outs;
	}

	Deer BuildDeer()
	{
		var s = new Deer();
		Host.Build(() => {
			Common();
			// Used as the prefab OhDeerIce instantiates when a block breaks.
			var breakFx = new GameObject("IceBreak");
			s.ice = new[] { new Vector3(-3, 2, 0), new Vector3(3, 2, 0) };
			var trackers = new List<RapidTapTracker>();
			var counters = new List<SignalOnTapCount>();
			var clicks = new List<OnMouseDownSignal>();
			foreach (Vector3 p in s.ice) {
				var col = Add<BoxCollider>("Ice", p);
				var tracker = col.gameObject.AddComponent<RapidTapTracker>();
				// The trackers start disabled; they are handed to the controller as
				// m_game1InputControllers.
				tracker.enabled = false;
				clicks.Add(col.gameObject.AddComponent<OnMouseDownSignal>());
				var count = col.gameObject.AddComponent<SignalOnTapCount>();
				// Three taps on one block fire its counter.
				count.m_taps = 3;
				count.m_tapTrackers = new[] { tracker };
				var ice = col.gameObject.AddComponent<OhDeerIce>();
				ice.m_emitter = count; ice.m_destroyPrefab = breakFx; ice.m_instantiatePosition = col.transform;
				trackers.Add(tracker);
				counters.Add(count);
			}
			var all = Add<SignalOnTapCount>("AllIce");
			// Six taps across both trackers, three per block, completes game 1.
			all.m_taps = 6;
			all.m_tapTrackers = trackers.ToArray();
			var reward = Add<RewardOnTapCompleteOrder>("Reward");
			reward.m_reward = RescueRewards.TapHammer;
			// The emitters are in block order 0, 1. PlayDeer with order 1, 0 is the case that
			// expects no TapHammer reward.
			reward.m_emitters = counters.ToArray();
			var rubble = Add<OhDeerJackhammer>("Rubble", new Vector3(0, -1, 0));
			rubble.m_rubble = rubble.gameObject.AddComponent<Animator>();
			rubble.m_jackhammer = s.jackhammer = Add<Animator>("Jackhammer");
			// The ice clicks are handed to the rubble; PlayDeer expects the Jackhammer bool set
			// after a block's first tap.
			rubble.m_ice = clicks.ToArray();

			var ground = Add<BoxCollider>("Ground", new Vector3(0, 0, 5));
			ground.size = new Vector3(40, 40, 1);
			ground.gameObject.layer = 8;
			var sledCol = Add<BoxCollider>("Sled", new Vector3(-5, -3, 0));
			sledCol.gameObject.layer = 10;
			s.sled = sledCol.gameObject.AddComponent<Rigidbody>();
			s.sled.drag = 3;
			var flick = sledCol.gameObject.AddComponent<Flickable>();
			flick.m_target = s.sled;
			flick.m_tracker = sledCol.gameObject.AddComponent<MovementTracker>();
			flick.m_velocityMultiplier = new Vector3(15, 0, 0);
			var slow = sledCol.gameObject.AddComponent<SignalWhenUnderVelocity>();
			var snap = sledCol.gameObject.AddComponent<SnapBackToStart>();
			snap.m_target = sledCol.gameObject;
			// Reaching x = 3 counts as far enough; the Watch below delivers that trigger.
			var far = Add<BoxCollider>("FarEnough", new Vector3(3, -3, 0));
			var farSignal = far.gameObject.AddComponent<OnTriggerEnterEmitSignal>();
			Watch(sledCol, far);
			var drag = Add<SelectAndDrag>("Drag");
			drag.m_camera = _cam; drag.m_layerMask = 1 << 8; drag.m_dragZ = false;
			drag.target = sledCol;
			var fc = Add<OhDeerFlickController>("FlickController");
			fc.m_soundFXPlayer = _sound; fc.m_sledVelocitySignal = slow; fc.m_flickable = flick; fc.m_snapBackToStart = snap;
			fc.m_rigidbody = s.sled; fc.m_flickedFarEnoughSignal = farSignal; fc.m_selectAndDrag = drag;
			var done = Add<OhDearFlickCompleteHandler>("FlickComplete");
			done.m_selectAndDrag = drag; done.m_flickController = fc; done.m_sled = snap; done.m_endCollider = far;
			done.m_setup = Step<DelayComplete>("Setup", 0.2f);
			// Two deer, each with an in and out step; the out steps are kept in outs so PlayDeer
			// can check that each deer is saved.
			done.m_inAnimations = new PlayAndComplete[] { Step<DelayComplete>("DeerIn0"), Step<DelayComplete>("DeerIn1") };
			done.m_outAnimations = s.outs = new PlayAndComplete[] { Step<DelayComplete>("DeerOut0"), Step<DelayComplete>("DeerOut1") };

			var t1 = Add<OhDeerGameTutorial1>("Tutorial1");
			t1.m_soundFx = _sound; t1.m_tutorialHand = _hand; t1.m_inactivitySignaler = _idle; t1.m_tapTrackers = trackers.ToArray();
			var i1 = Add<OhDeerGameInactiveTutorial1>("Inactive1");
			i1.m_soundFx = _sound; i1.m_tutorialHand = _hand; i1.m_tapTrackers = trackers.ToArray(); i1.m_completeEmitters = counters;
			var t2 = Add<OhDeerGameTutorial2>("Tutorial2");
			t2.m_soundFx = _sound; t2.m_tutorialHand = _hand; t2.m_inactivitySignaler = _idle; t2.m_flickable = flick;
			var i2 = Add<OhDeerGameInactiveTutorial2>("Inactive2");
			i2.m_soundFx = _sound; i2.m_tutorialHand = _hand; i2.m_flickable = flick;

			s.ctl = Add<OhDeerGameController>("Controller");
			s.ctl.m_soundFx = _sound;
			s.ctl.m_inactivitySignaler = _idle;
			s.ctl.m_tutorial1 = t1; s.ctl.m_tutorial2 = t2;
			s.ctl.m_inactiveTutorial1 = i1; s.ctl.m_inactiveTutorial2 = i2;
			s.ctl.m_game1InputControllers = trackers.ToArray();
			s.ctl.m_game1Complete = all;
			// The rubble is switched off after game 1.
			s.ctl.m_disableAfterGame1 = new[] { rubble.gameObject };
			s.ctl.m_enableAfterGame1 = new GameObject[0];
			s.ctl.m_game2InputController = drag;
			s.ctl.m_game2Complete = done;
			s.ctl.m_transition = Step<DelayComplete>("Transition", 1f);
		});
		return s;
	}

	/// Taps the ice blocks free in the given order, then flicks the sled far once per deer; the
	/// failing path waits for the idle hints and first flicks the sled short.
	void PlayDeer(Deer s, int[] order, bool failing)
	{
		Run(4f);
		if (failing) AssertIdleHintPlays(s.ctl.m_inactiveTutorial1);
		foreach (int i in order) {
			// The first tap starts the jackhammer. After 1.5 s two more taps make three, and the
			// block at that spot must be gone.
			Tap(s.ice[i]);
			Run(1.5f);
			Assert.True(s.jackhammer.GetBool("Jackhammer"));
			Tap(s.ice[i]);
			Tap(s.ice[i]);
			Run(0.5f);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<OhDeerIce>(), ice => ice.transform.position == s.ice[i]);
		}
		// Four seconds covers the transition and tutorial 2.
		Run(4f);
		if (failing) {
			AssertIdleHintPlays(s.ctl.m_inactiveTutorial2, 23f);
			Vector3 start = s.sled.position;
			// A 0.5-unit flick never reaches FarEnough at x = 3. After 5 s the fail line must be
			// logged and the sled back exactly at its start.
			Flick(start, start + new Vector3(0.5f, 0, 0));
			Run(5f);
			Assert.Contains(Host.Logs, l => l.EndsWith("plays English/Everest/everest_44_9"));
			Assert.Equal(start, s.sled.position);
		}
		foreach (PlayAndComplete deerOut in s.outs) {
			bool saved = false;
			deerOut.CompletedSignal.connect(() => saved = true);
			// Flicks 3 units right from wherever the sled now is. Each deer's out step must
			// complete within 6 s.
			Flick(s.sled.position, s.sled.position + new Vector3(3, 0, 0));
			Run(6f);
			Assert.True(saved);
		}
		Run(2f);
		Assert.True(ResultsRequested());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OhDeerTapsTheIceFreeAndFlicksTheSledPerDeerToResultsWithReward()
	{
		PlayDeer(BuildDeer(), new[] { 0, 1 }, false);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.TapHammer]);
	}

	[Fact]
	public void OhDeerShortFlickSnapsBackAndIceOutOfOrderEarnsNoReward()
	{
		Deer s = BuildDeer();
		PlayDeer(s, new[] { 1, 0 }, true);
		Assert.NotEqual(true, GlobalSettings.rewardEarnedState[RescueRewards.TapHammer]);
	}

	// ---- C'mon Cali ----

	class Cali
	{
		public CmonCaliGameController ctl;
		public GameObject intro, reel, penguin;
		public Rigidbody buoy;
		public Vector3 buoyStart;
	}

	Cali BuildCali()
	{
		var s = new Cali();
		Host.Build(() => {
			Common();
			// One short clip is shared by all the sound effects.
			AudioClip sfx = AudioClip.Create("sfx", 0.2f);
			s.intro = new GameObject("CameraIntro");
			// Receives the aniComplete message that PlayCali sends to end the camera intro.
			s.intro.AddComponent<GenericAnimationComplete>();
			var ground = Add<BoxCollider>("Sea", new Vector3(0, 0, 5));
			ground.size = new Vector3(40, 40, 1);
			ground.gameObject.layer = 8;
			// The start is kept so PlayCali can flick from it and check returns to it.
			var buoyCol = Add<BoxCollider>("Buoy", s.buoyStart = new Vector3(-5, -3, 0));
			buoyCol.gameObject.layer = 10;
			s.buoy = buoyCol.gameObject.AddComponent<Rigidbody>();
			s.buoy.drag = 6;
			var flick = buoyCol.gameObject.AddComponent<Flickable>();
			flick.m_target = s.buoy;
			flick.m_tracker = buoyCol.gameObject.AddComponent<MovementTracker>();
			flick.m_velocityMultiplier = new Vector3(15, 0, 0);
			var slow = buoyCol.gameObject.AddComponent<SignalWhenUnderVelocity>();
			// The buoy counts as stopped once its speed drops below 0.3; drag 6 slows it quickly.
			slow.m_underVelocity = 0.3f;
			var snap = buoyCol.gameObject.AddComponent<SnapBackToStart>();
			snap.m_target = buoyCol.gameObject;
			snap.m_duration = 0.5f;
			// FarEnough at x = 0 is 5 units from the start, so a 3-unit flick, scaled ×15 on x,
			// reaches it and a 0.5-unit flick is asserted to fall short.
			var far = Add<BoxCollider>("FarEnough", new Vector3(0, -3, 0));
			var farSignal = far.gameObject.AddComponent<OnTriggerEnterEmitSignal>();
			Watch(buoyCol, far);
			var drag = Add<SelectAndDrag>("Drag");
			drag.m_camera = _cam; drag.m_layerMask = 1 << 8; drag.m_dragZ = false;
			drag.target = buoyCol;
			var fc = Add<CmonCaliFlickController>("FlickController");
			// The flick controller starts disabled, as does the pull-in below.
			fc.enabled = false;
			fc.m_soundFXPlayer = fc.m_soundFX = _sound; fc.m_buoyFlickSFX = fc.m_buoyImpactSFX = sfx;
			fc.m_buoyVelocitySignal = slow; fc.m_buoy = buoyCol.gameObject; fc.m_flickedFarEnoughSignal = farSignal; fc.m_selectAndDrag = drag;
			s.reel = Add<BoxCollider>("Reel", new Vector3(4, 3, 0)).gameObject;
			// The reel starts inactive. PlayCali expects it active after a far flick and inactive
			// after 21 taps.
			s.reel.SetActive(false);
			var pull = Add<CmonCaliBuoyPullIn>("PullIn");
			pull.enabled = false;
			pull.m_soundFXPlayer = _sound; pull.m_buoyReelSFX = sfx; pull.m_buoy = buoyCol.gameObject;
			pull.m_buoyDestination = new GameObject("Boat");
			// The destination is the buoy's start, which is why the buoy is expected back at
			// buoyStart after each reel-in.
			pull.m_buoyDestination.transform.position = s.buoyStart;
			// This tracker on the reel is shared with both round-2 tutorials.
			pull.m_tapTracker = s.reel.AddComponent<RapidTapTracker>();
			var objects = Add<CmonCaliBuoyObjectManager>("BuoyObjects");
			objects.m_soundFXPlayer = _sound; objects.m_characterSplashSFX = sfx;
			objects.m_splashParticles = Add<ParticleSystem>("Splash");
			var kitty = Step<DelayComplete>("SnowKitty").gameObject;
			s.penguin = new GameObject("Penguin");
			s.penguin.AddComponent<Animator>();
			s.penguin.AddComponent<GenericAnimationComplete>();
			var cali = new GameObject("Cali");
			Add<Animator>("CaliModel").transform.parent = cali.transform;
			// One object per round, in order; the penguin at index 1 matches PlayCali sending it
			// aniComplete in round 1.
			objects.m_objectsInBuoy = new[] { kitty, s.penguin, cali };

			var t1 = Add<CmonCaliGameTutorial1>("Tutorial1");
			t1.m_soundFx = _sound; t1.m_tutorialHand = _hand; t1.m_inactivitySignaler = _idle; t1.m_flickable = flick; t1.m_tutorialHandFlickDestination = far.gameObject;
			var i1 = Add<CmonCaliGameInactiveTutorial1>("Inactive1");
			i1.m_soundFx = _sound; i1.m_tutorialHand = _hand; i1.m_flickable = flick;
			var t2 = Add<CmonCaliGameTutorial2>("Tutorial2");
			t2.m_soundFx = _sound; t2.m_tutorialHand = _hand; t2.m_inactivitySignaler = _idle; t2.m_rapidTapTracker = pull.m_tapTracker; t2.m_tapTarget = s.reel;
			var i2 = Add<CmonCaliGameInactiveTutorial2>("Inactive2");
			i2.m_soundFx = _sound; i2.m_tutorialHand = _hand; i2.m_rapidTapTracker = pull.m_tapTracker; i2.m_tapTarget = s.reel;

			s.ctl = Add<CmonCaliGameController>("Controller");
			s.ctl.m_soundFx = _sound;
			s.ctl.m_inactivitySignaler = _idle;
			s.ctl.m_tutorial1 = t1; s.ctl.m_tutorial2 = t2;
			s.ctl.m_inactiveTutorial1 = i1; s.ctl.m_inactiveTutorial2 = i2;
			s.ctl.m_flickController = fc; s.ctl.m_buoyPullIn = pull; s.ctl.m_buoyObjectManager = objects;
			// The intro animator sits on the same object that receives aniComplete.
			s.ctl.m_cameraIntroAni = s.intro.AddComponent<Animator>();
			s.ctl.m_ZumaAnimator = Add<Animator>("Zuma");
			s.ctl.m_everestAnimator = Add<Animator>("Everest");
			s.ctl.m_caliIntroView = new GameObject("CaliIntro");
			s.ctl.m_camera = _cam;
		});
		return s;
	}

	/// Flicks the buoy out and reels it in three times (the failing path waits for the idle hints
	/// and first flicks short).
	void PlayCali(Cali s, bool failing)
	{
		Run(1f);
		// Ends the camera intro. Unity's bool conversion makes the assertion after it pass once
		// the intro view is destroyed.
		Host.Send(s.intro, "aniComplete");
		Run(1.5f);
		Assert.False(s.ctl.m_caliIntroView);
		for (int round = 0; round < 3; round++) {
			// Only round 0 on the failing path waits for the idle hint, checks the logged voice
			// line, and flicks 0.5 units, which must snap the buoy back to its start.
			if (failing && round == 0) {
				Run(3f);
				AssertIdleHintPlays(s.ctl.m_inactiveTutorial1);
				Assert.Contains(Host.Logs, l => l.EndsWith("plays English/Ryder/ryder_57_5"));
				Flick(s.buoyStart, s.buoyStart + new Vector3(0.5f, 0, 0));
				Run(2f);
				Assert.Contains(Host.Logs, l => l.EndsWith("plays English/Ryder/ryder_56_3"));
				Assert.Equal(s.buoyStart, s.buoy.position);
			}
			Flick(s.buoyStart, s.buoyStart + new Vector3(3, 0, 0));
			Run(1f);
			Assert.True(s.reel.activeSelf);
			// 28 s covers a later 20 s idle period plus this hint.
			if (failing && round == 0) AssertIdleHintPlays(s.ctl.m_inactiveTutorial2, 28f);
			for (int tap = 0; tap < 21; tap++) {
				// Each tap gets two frames instead of Tap's 0.1 s run, so the 21 taps come in
				// quick succession.
				Input.Tap(Screen(s.reel.transform.position, _cam));
				Frame();
				Frame();
			}
			Assert.False(s.reel.activeSelf);
			Run(0.3f);
			Assert.Equal(s.buoyStart, s.buoy.position);
			// The penguin object only finishes when told, so round 1 sends its aniComplete by
			// hand.
			if (round == 1) Host.Send(s.penguin, "aniComplete");
			Run(0.7f);
		}
		// Two seconds lets the outro and the scene request play out.
		Run(2f);
		Assert.True(ResultsRequested());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CmonCaliFlicksAndReelsInTheBuoyThreeTimesInTimeForTheReward()
	{
		PlayCali(BuildCali(), false);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.ReelHerIn]);
	}

	[Fact]
	public void CmonCaliShortFlickSnapsBackAndSlowGameEarnsNoReward()
	{
		PlayCali(BuildCali(), true);
		// The idle hints and the short flick slow this game down enough that ReelHerIn is expected
		// not to be earned.
		Assert.NotEqual(true, GlobalSettings.rewardEarnedState[RescueRewards.ReelHerIn]);
	}
}
