using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 14 mini-games (Come Home Pigs, Lost Penguins, Oh Deer, C'mon Cali), each played from its
/// controller's Start to the ResultsScene request, with the scene's objects built and wired here.
/// </summary>
public class MiniGames14Tests : GameTest
{
	const float DT = 1f / 30f;
	Camera _cam;
	SoundFXPlayer _sound;
	TutorialHand _hand;
	InactiveSignaler _idle;

	// ---- scene helpers ----

	static T Add<T>(string name, Vector3 pos = default(Vector3)) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform) == typeof(T) ? new[] { typeof(RectTransform) } : new Type[0]);
		go.transform.position = pos;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// Sets a serialized (possibly private) field as the inspector would.
	static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static T Step<T>(string name, float delay = 0.5f) where T : PlayAndComplete
	{
		T step = Add<T>(name);
		if (step is DelayComplete) ((DelayComplete)(object)step).m_delay = delay;
		return step;
	}

	/// Camera, voice player, tutorial hand and idle signaler every game scene has.
	void Common()
	{
		_cam = Add<Camera>("Main Camera", new Vector3(0, 0, -10));
		_cam.orthographic = true;
		_cam.gameObject.tag = "MainCamera";
		_sound = Add<SoundFXPlayer>("SoundFX");
		_sound.m_audioSource = _sound.gameObject.AddComponent<AudioSource>();
		_sound.m_oneShotAudioSources = new[] { _sound.gameObject.AddComponent<AudioSource>(), _sound.gameObject.AddComponent<AudioSource>() };
		_hand = new GameObject("Hand", typeof(RectTransform), typeof(TutorialHand)).GetComponent<TutorialHand>();
		_hand.m_target = _hand.GetComponent<RectTransform>();
		_hand.m_canvasGroup = _hand.gameObject.AddComponent<CanvasGroup>();
		_idle = Add<InactiveSignaler>("Idle");
		_idle.m_listenForTouch = true;
	}

	Vector2 ScreenOf(Vector3 world) { return _cam.WorldToScreenPoint(world); }

	void Tap(Vector3 world)
	{
		Input.Tap(ScreenOf(world));
		Host.Run(0.1f);
	}

	/// Touches down on from, drags to to over a few frames, and lifts.
	void Flick(Vector3 from, Vector3 to, int frames = 5)
	{
		Input.SetTouches(new Touch(0, ScreenOf(from), TouchPhase.Began));
		Host.Frame(DT);
		for (int i = 1; i <= frames; i++) {
			Input.SetTouches(new Touch(0, ScreenOf(Vector3.Lerp(from, to, i / (float)frames)), TouchPhase.Moved));
			Host.Frame(DT);
		}
		Input.SetTouches(new Touch(0, ScreenOf(to), TouchPhase.Ended));
		Host.Frame(DT);
		Input.SetTouches();
		Host.Frame(DT);
	}

	static bool ResultsRequested()
	{
		return Host.LoadedScenes.Contains("LoadingScene") && GlobalSettings.curSceneName == "ResultsScene";
	}

	/// Waits idle until the signaler fires (10 s the first time, 20 s later), and checks the hint
	/// that plays.
	void AssertIdleHintPlays(PlayAndComplete hint, float wait = 13f)
	{
		bool played = false;
		hint.CompletedSignal.connect(() => played = true).once();
		Host.Run(wait);
		Assert.True(played);
	}

	// ---- Come Home Pigs ----

	class Pigs
	{
		public ComeHomePigsGameController ctl;
		public Animator claw;
		public Vector3[] corn;
		public Flickable[] pigs;
		public PlayAndComplete intro, transition, tutorial1, tutorial2;
	}

	Pigs BuildPigs()
	{
		var s = new Pigs();
		Host.Build(() => {
			Common();
			var rewards = Add<SetActiveRewardsOnStart>("Rewards");
			rewards.m_rewards = new[] { RescueRewards.AirOinker };
			Add<SetActivePupsOnStart>("Pups").m_pups = new[] { Pup.Rubble };
			s.claw = Add<Animator>("Claw");
			s.claw.SetBool("Idle", true);
			s.corn = new[] { new Vector3(-3, 2, 0), new Vector3(0, 2, 0), new Vector3(3, 2, 0) };
			var cornColliders = new List<Collider>();
			var cornSignals = new List<OnMouseDownSignal>();
			var cornDone = new List<PlayAndComplete>();
			foreach (Vector3 p in s.corn) {
				var col = Add<BoxCollider>("Corn", p);
				var corn = col.gameObject.AddComponent<ComeHomePigsCorn>();
				corn.m_clawAnimator = s.claw;
				corn.m_playAndComplete = col.gameObject.AddComponent<DelayComplete>();
				cornColliders.Add(col);
				cornSignals.Add(col.gameObject.AddComponent<OnMouseDownSignal>());
				cornDone.Add(corn.m_playAndComplete);
			}
			var ground = Add<BoxCollider>("Ground", new Vector3(0, 0, 5));
			ground.size = new Vector3(40, 40, 1);
			ground.gameObject.layer = 8;
			var drag = Add<MultiSelectAndDrag>("Drag");
			drag.m_camera = _cam;
			drag.m_targetLayer = 1 << 9;
			drag.m_layerMask = 1 << 8;
			drag.m_dragZ = false;
			var pigs = new List<Flickable>();
			var homes = new List<PlayAndComplete>();
			for (int i = 0; i < 3; i++) {
				var col = Add<BoxCollider>("Pig" + i, new Vector3(-3 + 3 * i, -2, 0));
				GameObject pig = col.gameObject;
				pig.layer = 9;
				pig.SetActive(false);
				var f = pig.AddComponent<Flickable>();
				f.m_tracker = pig.AddComponent<MovementTracker>();
				var path = pig.AddComponent<TweenPath>();
				Set(path, "_sections", new[] { new TweenPath.TweenPathSection { m_relativeEndPosition = true, m_endPosition = new Vector3(0, -10, 0) } });
				var turn = pig.AddComponent<TweenRotation>();
				Set(turn, "_sections", new[] { new TweenRotation.TweenRotationSection { m_endRotation = new Vector3(0, 0, 90) } });
				var duration = pig.AddComponent<ComeHomePigsFlickDuration>();
				duration.m_flickable = f; duration.m_tweenPath = path; duration.m_tweenRotation = turn;
				duration.m_startVelocity = 1; duration.m_endVelocity = 10; duration.m_startDuration = 2; duration.m_endDuration = 1;
				var play = pig.AddComponent<PlayOnFlickedSignal>();
				Set(play, "m_emitter", f);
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
			sel.m_selectedPlayAndCompletes = pigs.Select(p => (PlayAndComplete)Step<DelayComplete>("Up", 0.1f)).ToArray();
			sel.m_deselectedPlayAndCompletes = pigs.Select(p => (PlayAndComplete)Step<DelayComplete>("Down", 0.1f)).ToArray();
			var reward = Add<RewardOnFlickedSignalFirst>("Reward");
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
			s.ctl.m_disableAfterGame1 = new GameObject[0];
			s.ctl.m_enableAfterGame1 = pigs.Select(p => p.gameObject).ToArray();
			s.ctl.m_game2InputController = drag;
			s.ctl.m_game2Complete = homes.ToArray();
			s.ctl.m_clawContainer = s.claw.gameObject;
		});
		return s;
	}

	void PlayPigs(Pigs s, int firstPig)
	{
		bool t1 = false, t2 = false, transition = false;
		s.tutorial1.CompletedSignal.connect(() => t1 = true);
		s.tutorial2.CompletedSignal.connect(() => t2 = true);
		s.transition.CompletedSignal.connect(() => transition = true);
		Host.Run(1f);
		Assert.Equal(new[] { RescueRewards.AirOinker }, GlobalSettings.activeRewards);
		Assert.Equal(new[] { Pup.Rubble }, GlobalSettings.activePups);
		Host.Run(5f);
		Assert.True(t1);
		AssertIdleHintPlays(s.ctl.m_inactiveTutorial1);

		// A tap while the claw is busy is ignored; the corn stays tappable.
		s.claw.SetBool("Idle", false);
		Tap(s.corn[0]);
		s.claw.SetBool("Idle", true);
		Host.Run(1f);
		Assert.False(transition);
		foreach (Vector3 corn in s.corn) Tap(corn);
		Host.Run(3f);
		Assert.True(transition);
		Assert.False(s.claw.gameObject.activeSelf);
		Host.Run(4f);
		Assert.True(t2);
		AssertIdleHintPlays(s.ctl.m_inactiveTutorial2, 23f);

		foreach (int i in new[] { firstPig, (firstPig + 1) % 3, (firstPig + 2) % 3 }) {
			Vector3 at = s.pigs[i].transform.position;
			Flick(at, at + new Vector3(3, 0, 0));
			Assert.False(s.pigs[i].enabled);
		}
		Host.Run(6f);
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
		Assert.NotEqual(true, GlobalSettings.rewardEarnedState[RescueRewards.AirOinker]);
	}
}
