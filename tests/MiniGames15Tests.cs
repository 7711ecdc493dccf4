using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Issue 15: Unsink the Cap'n, Water Kitty, Monkey Business and Sleepy Bees, each played from its
/// controller's Start to the ResultsScene request, with the scene's objects wired as the scene
/// would and input given through the stand-in's device.
public class MiniGames15Tests : GameTest
{
	const float Dt = 1f / 30f;
	Camera _cam;
	SoundFXPlayer _sfx;
	/// Pairs (mover, trigger/obstacle) watched each frame: a first touch is delivered as physics would.
	readonly List<KeyValuePair<Collider, Collider>> _watch = new List<KeyValuePair<Collider, Collider>>();
	readonly HashSet<Collider> _touched = new HashSet<Collider>();

	// ---- shared scene helpers ----

	static GameObject Go(string name, Vector3 pos = default(Vector3), Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		go.transform.position = pos;
		return go;
	}

	static T Add<T>(string name, Vector3 pos = default(Vector3)) where T : Component
	{
		return Go(name, pos).AddComponent<T>();
	}

	/// A collider of the given size (a trigger unless solid) with the given behaviour.
	static T Box<T>(string name, Vector3 pos, Vector3 size, Transform parent = null, bool trigger = true) where T : Component
	{
		GameObject go = Go(name, pos, parent);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go.AddComponent<T>();
	}

	void Common(RescueRewards reward, Pup pup)
	{
		Scenes.Register();
		GameObject cam = Go("MainCamera", new Vector3(0, 0, -10));
		cam.tag = "MainCamera";
		_cam = cam.AddComponent<Camera>();
		_cam.orthographic = true;
		GameObject sfx = Go("SoundFX");
		sfx.AddComponent<AudioSource>();
		_sfx = sfx.AddComponent<SoundFXPlayer>();
		Add<SetActiveRewardsOnStart>("Rewards").m_rewards = new[] { reward };
		Add<SetActivePupsOnStart>("Pups").m_pups = new[] { pup };
	}

	static TutorialHand Hand()
	{
		var go = new GameObject("Hand", typeof(RectTransform));
		TutorialHand hand = go.AddComponent<TutorialHand>();
		hand.m_target = (RectTransform)go.transform;
		hand.m_canvasGroup = go.AddComponent<CanvasGroup>();
		hand.m_canvasGroup.alpha = 0;
		return hand;
	}

	static InactiveSignaler Idle(GameObject on)
	{
		InactiveSignaler idle = on.AddComponent<InactiveSignaler>();
		idle.m_listenForTouch = true;
		return idle;
	}

	PlayLocalizedSound Voice(string name, string clip)
	{
		PlayLocalizedSound voice = Add<PlayLocalizedSound>(name);
		voice.m_soundFX = _sfx;
		voice.m_sound = clip;
		return voice;
	}

	void Watch(Collider mover, IEnumerable<Collider> others)
	{
		foreach (Collider c in others) _watch.Add(new KeyValuePair<Collider, Collider>(mover, c));
	}

	/// One frame, then the first touch of each watched pair is delivered as physics would.
	void Step()
	{
		Host.Frame(Dt);
		foreach (var pair in _watch.ToArray()) {
			Collider c = pair.Value;
			if (!c || !c.enabled || !c.gameObject.activeInHierarchy || _touched.Contains(c) || !pair.Key.bounds.Intersects(c.bounds)) continue;
			_touched.Add(c);
			if (c.isTrigger) Host.Send(c.gameObject, "OnTriggerEnter", pair.Key);
			else Host.Send(c.gameObject, "OnCollisionEnter", new Collision(pair.Key));
		}
	}

	void Steps(float seconds) { for (int i = 0; i < Mathf.CeilToInt(seconds / Dt); i++) Step(); }

	void StepUntil(Func<bool> done, float limit = 30f)
	{
		for (int i = 0; !done(); i++) {
			Assert.True(i * Dt < limit, "timed out");
			Step();
		}
	}

	Vector2 ScreenOf(Vector3 world) { return _cam.WorldToScreenPoint(world); }

	/// A one-finger drag through world points, one frame a step, held at the end.
	void Drag(Vector3 from, params Vector3[] through)
	{
		Input.SetTouches(new Touch(0, ScreenOf(from), TouchPhase.Began));
		Step();
		foreach (Vector3 to in through) {
			for (int i = 1; i <= 8; i++) {
				Input.SetTouches(new Touch(0, ScreenOf(Vector3.Lerp(from, to, i / 8f)), TouchPhase.Moved));
				Step();
			}
			from = to;
		}
	}

	void Release()
	{
		Input.SetTouches(new Touch(0, Input.mousePosition, TouchPhase.Ended));
		Step();
	}

	static void AssertResultsRequested()
	{
		Assert.Equal("ResultsScene", GlobalSettings.curSceneName);
		Assert.Equal(new[] { "LoadingScene", "ResultsScene" }, Host.LoadedScenes.ToArray());
		Assert.Empty(Host.Exceptions);
	}

	static void AssertLevelSetup(RescueRewards reward, Pup pup)
	{
		Assert.Equal(new[] { reward }, GlobalSettings.activeRewards);
		Assert.Equal(new[] { pup }, GlobalSettings.activePups);
	}

	// ---- Unsink the Cap'n ----

	class Unsink
	{
		public GameObject pup, handle, buoy, ropeTarget, listener;
		public Button tap;
		public Collider lineEnd;
		public List<Collider> weeds = new List<Collider>();
		public TutorialHand hand2;
	}

	Unsink BuildUnsink()
	{
		var s = new Unsink();
		Host.Build(() => {
			Common(RescueRewards.ZoominZuma, Pup.Zuma);
			PlayLocalizedSound t1 = Voice("Tutorial1", "Ryder/ryder_13_1");
			PlayLocalizedSound t2 = Voice("Tutorial2", "Ryder/ryder_15_1");

			// game 1: Zuma swims forward (into the screen) in two lanes past seaweed to the end trigger
			UnsinkTheCapnGame1 g1 = Add<UnsinkTheCapnGame1>("Game1");
			Idle(g1.gameObject);
			s.pup = Go("Zuma", new Vector3(-2, 0, 0));
			s.pup.AddComponent<Rigidbody>().useGravity = false;
			BoxCollider pupCol = s.pup.AddComponent<BoxCollider>();
			s.pup.AddComponent<ForceMove>().m_direction = Vector3.forward;
			GameObject weeds = Go("Seaweed"), fish = Go("Fish"), cheers = Go("Encourage");
			s.weeds.Add(Box<OnTriggerEnterEmitSignal>("Weed1", new Vector3(-2, 0, 15), new Vector3(1.5f, 1, 1), weeds.transform).GetComponent<Collider>());
			s.weeds.Add(Box<OnTriggerEnterEmitSignal>("Weed2", new Vector3(2, 0, 30), new Vector3(1.5f, 1, 1), weeds.transform).GetComponent<Collider>());
			Box<OnTriggerEnterEmitSignal>("Fish1", new Vector3(-2, 0, 40), Vector3.one, fish.transform);
			Box<OnTriggerEnterEmitSignal>("Cheer1", new Vector3(0, 0, 20), new Vector3(10, 1, 1), cheers.transform);
			Box<OnTriggerEnterEmitSignal>("Cheer2", new Vector3(0, 0, 35), new Vector3(10, 1, 1), cheers.transform);
			g1.m_endTrigger = Box<OnTriggerEnterEmitSignal>("End", new Vector3(0, 0, 50), new Vector3(10, 10, 1));
			Watch(pupCol, new[] { weeds, fish, cheers }.SelectMany(c => c.GetComponentsInChildren<Collider>()).Concat(new[] { g1.m_endTrigger.GetComponent<Collider>() }));
			s.listener = new GameObject("TapListener", typeof(RectTransform));
			s.tap = s.listener.AddComponent<Button>();
			s.tap.onClick.AddListener(g1.HandleClick);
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
			g1.m_tutorialHand = Hand();
			g1.m_clickListener = s.listener;

			// game 2: a rope handle dragged up the line from Zuma's launcher to the buoy's target
			UnsinkTheCapnGame2 g2 = Add<UnsinkTheCapnGame2>("Game2");
			Idle(g2.gameObject);
			GameObject plane = Go("DragPlane", new Vector3(0, 0, 1));
			plane.AddComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
			plane.layer = 9;
			GameObject lineRoot = Go("LineDraw");
			RaycastLineDraw line = lineRoot.AddComponent<RaycastLineDraw>();
			s.handle = Go("Handle", new Vector3(0, -2.5f, 0));
			s.handle.layer = 8;
			s.handle.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			SelectAndDrag drag = Go("Drag", Vector3.zero, lineRoot.transform).AddComponent<SelectAndDrag>();
			drag.m_camera = _cam;
			drag.m_layerMask = 1 << 9;
			drag.m_dragZ = false;
			drag.target = s.handle.GetComponent<Collider>();
			line.m_lineStart = Go("LineStart", new Vector3(0, -3, 0)).transform;
			s.lineEnd = Box<OnCollisionEnterEmitSignal>("LineEnd", new Vector3(0, 3, 0), Vector3.one).GetComponent<Collider>();
			line.m_lineEnd = s.lineEnd.transform;
			line.m_draggableObject = s.handle.transform;
			lineRoot.SetActive(false);
			Watch(s.handle.GetComponent<Collider>(), new[] { s.lineEnd });
			s.buoy = Go("Buoy", new Vector3(0, -3.5f, 0));
			StretchBetweenTransforms rope = Add<StretchBetweenTransforms>("Rope");
			rope.m_target = Go("RopeMesh").transform;
			rope.m_start = Go("Launcher", new Vector3(0, -4, 0)).transform;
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
				f.enabled = false;
			}
			g2.m_buoy = s.buoy;
			g2.m_pupAnimator = Go("Zuma2Model").AddComponent<Animator>();
			g2.m_fishAnimator = Go("FishSchool").AddComponent<Animator>();
			g2.m_soundFx = _sfx;
			g2.m_buoyLaunchSFX = AudioClip.Create("launch", 0.5f);
			g2.m_attachedSFX = AudioClip.Create("attached", 0.5f);
			g2.m_swimUpSFX = AudioClip.Create("swimUp", 0.5f);
			g2.m_tutorialHand = s.hand2 = Hand();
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
	void TapBeside(Unsink s, float dx)
	{
		Vector2 at = ScreenOf(s.pup.transform.position + new Vector3(dx, 0, 0));
		Input.Click(at);
		Assert.True(s.tap.Click());
		Step();
	}

	/// Game 2: the rope handle dragged up the line to the buoy's target; the rope and the climb follow.
	void DrawRope(Unsink s)
	{
		Vector3 start = s.handle.transform.position;
		Drag(start, s.lineEnd.transform.position);
		Assert.Contains(s.lineEnd, _touched);
		Release();
		Steps(2f);
		Assert.Equal(s.ropeTarget.transform, s.buoy.transform.parent);
		Steps(6f);
	}

	[Fact]
	public void UnsinkTheCapnDodgingSeaweedThenDrawingTheRopeEarnsTheReward()
	{
		Unsink s = BuildUnsink();
		Steps(1.5f);
		AssertLevelSetup(RescueRewards.ZoominZuma, Pup.Zuma);
		Assert.True(s.listener.activeSelf);
		StepUntil(() => s.pup.transform.position.z > 5);
		TapBeside(s, 3);
		StepUntil(() => s.pup.transform.position.z > 20);
		Assert.Equal(2f, s.pup.transform.position.x);
		TapBeside(s, -3);
		TapBeside(s, 0.01f);	// inside the dead zone: ignored
		StepUntil(() => !s.listener.activeSelf);
		Assert.Equal(-2f, s.pup.transform.position.x);
		Assert.Empty(_touched.Intersect(s.weeds));
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);

		// idle before drawing: the hint hand shows
		Steps(13f);
		Assert.True(s.hand2.m_canvasGroup.alpha > 0.1f);
		DrawRope(s);
		AssertResultsRequested();
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);
	}

	[Fact]
	public void UnsinkTheCapnHittingSeaweedAndDrawingOffTheLineEarnsNoReward()
	{
		Unsink s = BuildUnsink();
		StepUntil(() => !s.listener.activeSelf && s.pup.transform.position.z > 50);
		Assert.Contains(s.weeds[0], _touched);
		Steps(2.5f);
		// off the line: the handle goes back to its start
		Vector3 start = s.handle.transform.position;
		Drag(start, new Vector3(0, -1, 0), new Vector3(3, -1, 0));
		Assert.Equal(start, s.handle.transform.position);
		Release();
		DrawRope(s);
		AssertResultsRequested();
		Assert.Null(GlobalSettings.rewardEarnedState[RescueRewards.ZoominZuma]);
	}
}
