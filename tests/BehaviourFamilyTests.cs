/*
 * Drives reusable behaviours (play-and-complete steps and groups, signal-driven players, velocity
 * watchers, followers, line drawing, state machine behaviours, victory loading, the pather,
 * trigger rewards, material swapping) through short scenes and checks what each does, and when.
 * Each test wires its objects inside Host.Build, then advances time with Host.Frame or Host.Run
 * and fakes physics and input events with Host.Send. Steps made through Step record each
 * completion by name in _done, so Done gives how often one has completed and _done gives the
 * order. Most tests end by requiring Host.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The reusable behaviour families no mini-game test drives, wired as a scene wires
/// them and run from their own start on the engine stand-in.
/// </summary>
public class BehaviourFamilyTests : GameTest
{
	/// <summary>
	/// Completion log, one entry per completion in the order they happened, so a name that
	/// completes twice appears twice; it starts empty in each test because xUnit creates a new
	/// instance of the class per test.
	/// </summary>
	readonly List<string> _done = new List<string>();

	/// A step that completes after the given seconds and notes its name in _done when it does.
	T Step<T>(string name, float delay = 0f) where T : PlayAndComplete
	{
		// The delay is applied only when the step is a DelayComplete; for other step types the
		// delay argument is ignored.
		T step = Add<T>(name);
		// The cast goes through object because the compiler does not allow a direct cast from the
		// type parameter T to DelayComplete.
		if (step is DelayComplete) ((DelayComplete)(object)step).m_delay = delay;
		// Connected at creation, before anything can play the step, so a completion in the very
		// first frame is still recorded.
		step.CompletedSignal.connect(() => _done.Add(name));
		return step;
	}

	/// <summary>
	/// Returns 0 for a name that has never completed.
	/// </summary>
	int Done(string name) { return _done.Count(n => n == name); }

	[Fact]
	public void GroupPlaysItsStepsAtOnceOrInTurnAndCompletesOnlyWhenAllHave()
	{
		GameObject light = null, door = null;
		AudioSource music = null;
		ParticleSystem sparkle = null;
		Transform ball = null;
		PlayAndCompleteGroup chain = null;
		CycleAudioClipsOnPlay cycle = null;
		// The "All" group runs its members at the same time; the "Chain" group runs its members
		// one after another.
		Host.Build(() => {
			light = new GameObject("Light");
			// Light starts inactive so that the Show step's effect can be observed.
			light.SetActive(false);
			var show = Step<SetGameObjectActiveOnPlay>("Show");
			show.m_gameObject = light;
			var play = Step<PlayAudioSourceOnPlay>("Music");
			play.m_target = music = Add<AudioSource>("MusicSource");
			// The clip is 3 s long, so the music is still playing when it is checked after one
			// frame.
			music.clip = AudioClip.Create("tune", 3f);
			var sparks = Step<PlayParticleSystemOnPlay>("Sparkle");
			sparks.m_target = sparkle = Add<ParticleSystem>("Sparks");
			var shrink = Step<ScaleOnPlay>("Shrink");
			// A 1 s shrink, so at about 1.13 s the scale has reached zero and the step has
			// completed.
			shrink.m_duration = 1f;
			ball = shrink.transform;
			cycle = Step<CycleAudioClipsOnPlay>("Cycle");
			cycle.m_audioClips = new[] { AudioClip.Create("a", 1f), AudioClip.Create("b", 1f) };
			var reward = Step<RewardOnPlay>("Reward");
			reward.m_reward = RescueRewards.SuperSub;
			var all = Step<PlayAndCompleteGroup>("All");
			// The group plays itself at start, so nothing in the test calls Play on "All".
			all.m_playOnStart = true;
			// "Long" at 1.5 s is the slowest member, so "All" may complete only after 1.5 s. At
			// about 1.13 s it must not have completed yet; at about 1.63 s it must have.
			all.m_members = new PlayAndComplete[] { show, play, sparks, shrink, cycle, reward, Step<DelayComplete>("Short", 0.5f), Step<DelayComplete>("Long", 1.5f) };

			door = new GameObject("Door");
			door.SetActive(false);
			var open = Step<SetGameObjectActiveOnPlay>("Open");
			open.m_gameObject = door;
			chain = Step<PlayAndCompleteGroup>("Chain");
			// With m_chain set, each member starts only after the previous one completes.
			chain.m_chain = true;
			// Worked timing: First needs 0.5 s, Open is instant, Last needs 0.5 s, so the chain
			// takes about 1.0 s in all.
			chain.m_members = new PlayAndComplete[] { Step<DelayComplete>("First", 0.5f), open, Step<DelayComplete>("Last", 0.5f) };
		});

		// all at once: every step starts in the first frame; the group waits for the longest one
		Host.Frame(1 / 30f);
		Assert.True(light.activeSelf);
		Assert.True(music.isPlaying);
		Assert.True(sparkle.isPlaying);
		// After one play the cycle's AudioSource is expected to hold the second clip, "b".
		Assert.Equal("b", cycle.GetComponent<AudioSource>().clip.name);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
		// Total elapsed time is now about 1.13 s: Short (0.5 s), Shrink (1 s) and Cycle have
		// completed, but Long (1.5 s) has not, so All has not completed either.
		Host.Run(1.1f);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Done("Short"), Done("Shrink"), Done("Cycle") });
		Assert.Equal(Vector3.zero, ball.localScale);
		Assert.Equal(0, Done("All"));
		// Total elapsed time is now about 1.63 s, past Long's 1.5 s, so All completes exactly
		// once.
		Host.Run(0.5f);
		Assert.Equal(1, Done("All"));
		Assert.Equal(1, Done("Reward"));

		// one after another: each step starts only when the one before has completed
		chain.Play();
		// At 0.3 s First (0.5 s) is still running, so Open has not run and the door stays
		// inactive.
		Host.Run(0.3f);
		Assert.False(door.activeSelf);
		// At 0.6 s First has completed and Open has run. Last needs until about 1.0 s, so the
		// chain is still incomplete.
		Host.Run(0.3f);
		Assert.True(door.activeSelf);
		Assert.Equal(0, Done("Chain"));
		// At 1.1 s every member of the chain, and the chain itself, has completed exactly once.
		Host.Run(0.5f);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Done("First"), Done("Open"), Done("Last"), Done("Chain") });
		// played again, it counts afresh and completes once more
		chain.Play();
		Host.Run(1.2f);
		Assert.Equal(2, Done("Chain"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CycleGroupPlaysInTurnAndRandomGroupNeverRepeatsItsLastPick()
	{
		CyclePlayAndCompleteGroup cycle = null;
		RandomPlayAndCompleteGroup random = null;
		Host.Build(() => {
			cycle = Step<CyclePlayAndCompleteGroup>("Cycle");
			cycle.m_playAndCompletes = new PlayAndComplete[] { Step<DelayComplete>("c0"), Step<DelayComplete>("c1"), Step<DelayComplete>("c2") };
			random = Step<RandomPlayAndCompleteGroup>("Random");
			random.m_playAndCompletes = new PlayAndComplete[] { Step<DelayComplete>("r0"), Step<DelayComplete>("r1"), Step<DelayComplete>("r2") };
		});
		// Four plays over three members: the fourth wraps back to c0. In the expected order, each
		// "Cycle" entry comes before the member it played.
		for (int i = 0; i < 4; i++) {
			cycle.Play();
			Host.Frame(1 / 30f);
		}
		Assert.Equal(new[] { "Cycle", "c0", "Cycle", "c1", "Cycle", "c2", "Cycle", "c0" }, _done.ToArray());
		_done.Clear();
		// Forty plays over three members. Each play must complete the group once and exactly one
		// member once.
		for (int i = 0; i < 40; i++) {
			random.Play();
			Host.Frame(1 / 30f);
		}
		Assert.Equal(40, Done("Random"));
		// Only member completions are kept here, so 40 means exactly one pick per play.
		string[] picks = _done.Where(n => n != "Random").ToArray();
		Assert.Equal(40, picks.Length);
		// All three members must be picked at least once, and the Zip check requires every pair of
		// neighbouring picks to differ.
		Assert.Equal(3, picks.Distinct().Count());
		Assert.All(picks.Zip(picks.Skip(1), (a, b) => a != b), Assert.True);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PlaylistsPlayEachClipInTurnThenCompleteOnce()
	{
		PlayAll playAll = null;
		SimpleLipSyncPlayAll lipSync = null;
		Animator mouth = null;
		Host.Build(() => {
			playAll = Add<PlayAll>("Narrator");
			// Narrator clips last 1 s and 0.5 s, so the narrator playlist runs for about 1.5 s in
			// total.
			playAll.m_audioClips = new[] { AudioClip.Create("n1", 1f), AudioClip.Create("n2", 0.5f) };
			var talker = new GameObject("Ryder");
			talker.AddComponent<simpleLipSync>().Sounds = new[] { AudioClip.Create("r1", 1f), AudioClip.Create("r2", 0.5f) };
			lipSync = talker.AddComponent<SimpleLipSyncPlayAll>();
			// The lip-synced playlist is expected to complete after the narrator's. At 1.7 s only
			// the narrator has completed; by 2.2 s the lip-synced one has too.
			lipSync.m_isTalkingDelay = 0.5f;
			lipSync.m_setTalking = true;
			lipSync.m_animator = mouth = talker.AddComponent<Animator>();
		});
		int narrated = 0, talked = 0;
		playAll.CompletedSignal.connect(() => narrated++);
		lipSync.CompletedSignal.connect(() => talked++);
		AudioSource narrator = playAll.GetComponent<AudioSource>(), ryder = lipSync.GetComponent<AudioSource>();
		// At 0.5 s both playlists are on their first clip and the mouth animator's Talking
		// parameter is set.
		Host.Run(0.5f);
		Assert.Equal("n1", narrator.clip.name);
		Assert.Equal("r1", ryder.clip.name);
		Assert.True(mouth.GetBool("Talking"));
		// At 1.2 s both have moved on to their second clip, and neither has completed.
		Host.Run(0.7f);
		Assert.Equal("n2", narrator.clip.name);
		Assert.Equal("r2", ryder.clip.name);
		Assert.Equal(0, narrated + talked);
		Host.Run(0.5f);
		Assert.Equal(1, narrated);
		Assert.False(mouth.GetBool("Talking"));
		Assert.Equal(0, talked);
		Host.Run(0.5f);
		Assert.Equal(1, talked);
		Assert.False(lipSync.GetComponent<simpleLipSync>().isTalking);
		// After 2 more seconds each count is still 1, so neither playlist loops or completes
		// again.
		Host.Run(2f);
		Assert.Equal(new[] { 1, 1 }, new[] { narrated, talked });
		// played again, the lip-synced playlist starts over from its first clip
		lipSync.Play();
		Host.Run(0.5f);
		Assert.Equal("r1", ryder.clip.name);
		Assert.Equal(1, talked);
		Host.Run(2f);
		Assert.Equal(2, talked);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SignalTriggersPlayTheirStepOnceWhenOneShot()
	{
		GameObject rock = null, button = null, zone = null;
		Collider pup = null;
		Animator ani = null;
		Rigidbody ball = null;
		EmitSignalOnMecanimTag tag = null;
		// Steps expected to complete exactly once over the two rounds, even though every trigger
		// fires in both rounds.
		var once = new List<string> { "Bump", "Click", "Mecanim", "Stay", "Slow" };
		Host.Build(() => {
			pup = Add<BoxCollider>("Pup");
			rock = new GameObject("Rock");
			var hit = rock.AddComponent<OnCollisionEnterEmitSignal>();
			var bump = rock.AddComponent<PlayOnCollisionSignal>();
			bump.m_emitter = hit;
			bump.m_playAndComplete = Step<DelayComplete>("Bump");
			var every = rock.AddComponent<PlayOnCollisionSignal>();
			every.m_emitter = hit;
			// A second player on the same emitter with m_oneShot off completes in both rounds,
			// giving EveryBump a count of 2.
			every.m_oneShot = false;
			every.m_playAndComplete = Step<DelayComplete>("EveryBump");

			button = Add<BoxCollider>("Button").gameObject;
			var click = button.AddComponent<PlayOnMouseDownSignal>();
			// The emitter is assigned through the Set helper by field name rather than by direct
			// assignment.
			Set(click, "m_emitter", button.AddComponent<OnMouseDownSignal>());
			click.m_playAndComplete = Step<DelayComplete>("Click");

			ani = Add<Animator>("Chase");
			tag = ani.gameObject.AddComponent<EmitSignalOnMecanimTag>();
			var mecanim = ani.gameObject.AddComponent<PlayOnMecanimSignal>();
			mecanim.m_emitter = tag;
			mecanim.m_playAndComplete = Step<DelayComplete>("Mecanim");

			zone = Add<BoxCollider>("Zone").gameObject;
			var stay = zone.AddComponent<SignalOnTriggerStay>();
			stay.m_colliders = new List<Collider> { pup };
			// The stay must last 0.5 s; the 0.6 s run inside the zone exceeds that.
			stay.m_duration = 0.5f;
			var onStay = zone.AddComponent<PlayOnStaySignal>();
			onStay.m_emitter = stay;
			onStay.m_playAndComplete = Step<DelayComplete>("Stay");

			var slow = Add<PlayWhenUnderVelocity>("Ball");
			slow.m_play = Step<DelayComplete>("Slow");
			ball = slow.GetComponent<Rigidbody>();
			// Gravity is off so the ball's velocity stays exactly as the test sets it.
			ball.useGravity = false;
		});
		Host.Frame(1 / 30f);
		for (int i = 0; i < 2; i++) {
			Host.Send(rock, "OnCollisionEnter", new Collision(pup));
			Host.Send(button, "OnMouseDown");
			// Each round uses a new state name tagged EmitSignal, so every round counts as
			// entering a fresh tagged state.
			ani.SetState("Cheer" + i, "EmitSignal");
			tag.enabled = true; // the emitter rearms; the one-shot player does not
			Host.Send(zone, "OnTriggerEnter", pup);
			Host.Run(0.6f);
			Host.Send(zone, "OnTriggerExit", pup);
			// The ball is fast for one frame and then at rest, so it passes from moving to under
			// the velocity limit.
			ball.velocity = new Vector3(3, 0, 0);
			Host.Frame(1 / 30f);
			ball.velocity = Vector3.zero;
			Host.Run(1.2f);
		}
		Assert.Equal(2, Done("EveryBump"));
		// Each name is compared with its count appended (for example "Bump1" expected, "Bump2" if
		// it played twice), so a failure shows which step went wrong.
		Assert.Equal(once.Select(n => n + 1), once.Select(n => n + Done(n)));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VelocityBehavioursShowWhileFastAndSignalOnlyAfterMoving()
	{
		GameObject wake = null;
		Rigidbody boat = null;
		SignalWhenUnderVelocity slow = null;
		Host.Build(() => {
			wake = new GameObject("Wake");
			boat = Add<Rigidbody>("Boat");
			boat.useGravity = false;
			// The new Wake object starts active. Resting from the start must hide it without
			// raising UnderVelocitySignal.
			boat.gameObject.AddComponent<SetGameObjectActiveWhileOverVelocity>().m_target = wake;
			slow = boat.gameObject.AddComponent<SignalWhenUnderVelocity>();
		});
		int stopped = 0;
		slow.UnderVelocitySignal.connect(() => stopped++);
		// at rest from the start: the wake shown at load is hidden, and nothing is signalled
		Host.Run(0.2f);
		Assert.False(wake.activeSelf);
		// At 2 units/s the boat counts as fast, which shows the wake; at rest the wake is hidden
		// and one signal is raised.
		boat.velocity = new Vector3(2, 0, 0);
		Host.Run(0.1f);
		Assert.True(wake.activeSelf);
		boat.velocity = Vector3.zero;
		Host.Run(0.1f);
		Assert.False(wake.activeSelf);
		Assert.Equal(1, stopped);
		// rearmed at rest, it signals again only after the body has moved again
		slow.enabled = true;
		Host.Run(0.2f);
		Assert.Equal(1, stopped);
		boat.velocity = new Vector3(2, 0, 0);
		Host.Frame(Dt);
		boat.velocity = Vector3.zero;
		Host.Run(0.1f);
		Assert.Equal(2, stopped);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FollowersMoveByTheTargetsWorldMovementWhateverTheirRotation()
	{
		Transform pup = null, cam = null, balloon = null;
		Host.Build(() => {
			pup = Go("Pup", new Vector3(1, 1, 0)).transform;
			var simple = Add<SimpleFollower>("Camera", new Vector3(1, 1, -10));
			simple.transform.rotation = Quaternion.Euler(0, 90, 0);
			simple.m_objectToFollow = pup;
			cam = simple.transform;
			var padded = Add<PaddedFollower>("Balloon", new Vector3(3, 3, 2));
			padded.transform.rotation = Quaternion.Euler(0, 0, 90);
			padded.m_objectToFollow = pup;
			balloon = padded.transform;
		});
		// Two tenths of a second first, so each follower has started and taken its offset from the
		// pup: (0,0,-10) for the camera and (2,2,2) for the balloon.
		Host.Run(0.2f);
		// Thirty steps of 0.1 units move the pup 3 units along world x. Both offsets must hold to
		// three decimals, even though the camera is turned 90 degrees about y and the balloon 90
		// degrees about z.
		for (int i = 0; i < 30; i++) {
			pup.position += new Vector3(0.1f, 0, 0);
			Host.Frame(Dt);
		}
		Assert.Equal(0f, Vector3.Distance(pup.position + new Vector3(0, 0, -10), cam.position), 3);
		Assert.Equal(0f, Vector3.Distance(pup.position + new Vector3(2, 2, 2), balloon.position), 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnimTransformKeepsAnAnimationGivenInCodeBeforeStart()
	{
		AnimTransform cloud = null;
		Host.Build(() => {
			cloud = Add<AnimTransform>("Cloud");
			// The animation is requested inside Build, before the component's Start. After 1.2 s,
			// x must have reached 4.
			cloud.x.animateTo(4f, 1f);
		});
		Host.Run(1.2f);
		Assert.Equal(4f, cloud.transform.localPosition.x, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LineDrawPlaysOnHalfwayOnLeavingItsPathAndOnReachingItsEnd()
	{
		Transform handle = null;
		GameObject end = null;
		RaycastLineDraw line = null;
		Host.Build(() => {
			var cam = Add<Camera>("Main Camera");
			// The tag makes this camera Camera.main.
			cam.gameObject.tag = "MainCamera";
			line = Add<RaycastLineDraw>("Line");
			var drag = new GameObject("Drag").AddComponent<SelectAndDrag>();
			drag.transform.SetParent(line.transform);
			drag.m_camera = cam;
			var col = Add<BoxCollider>("Handle");
			col.size = new Vector3(0.5f, 0.5f, 0.5f);
			col.gameObject.layer = 8;
			drag.target = col;
			handle = line.m_draggableObject = col.transform;
			// Start is at y = -3, the handle at y = -2 and the end at y = 3, so the path is 6
			// units long.
			handle.position = new Vector3(0, -2, 0);
			line.m_lineStart = new GameObject("Start").transform;
			line.m_lineStart.position = new Vector3(0, -3, 0);
			end = Add<BoxCollider>("End").gameObject;
			end.AddComponent<OnCollisionEnterEmitSignal>();
			line.m_lineEnd = end.transform;
			end.transform.position = new Vector3(0, 3, 0);
			var half = Add<PlayOnRaycastLineDrawPercentage>("OnHalf");
			half.m_lineDraw = line;
			// One-shot, so "Half" is logged once, even when the handle later passes the middle
			// again.
			half.m_oneShot = true;
			half.m_playAndComplete = Step<DelayComplete>("Half");
			var fail = Add<PlayOnRaycastLineDrawFailure>("OnFail");
			fail.m_lineDraw = line;
			fail.m_playAndComplete = Step<DelayComplete>("Fail");
			var win = Add<PlayOnRaycastLineDrawSuccess>("OnWin");
			win.m_lineDraw = line;
			win.m_playAndComplete = Step<DelayComplete>("Win");
		});
		Host.Frame(1 / 30f);
		// At y = 0.5 the progress is (0.5 - (-3)) / 6, about 0.58, which falls inside the 0.5 to
		// 0.7 range checked below.
		handle.position = new Vector3(0, 0.5f, 0);
		Host.Run(0.1f);
		Assert.InRange(line.m_percentComplete, 0.5f, 0.7f);
		Assert.Equal(new[] { "Half" }, _done.ToArray());
		// At x = 4 the handle is off the path. It must return to (0,-2,0) and play "Fail".
		handle.position = new Vector3(4, 0.5f, 0);
		Host.Run(0.1f);
		// leaving the path drops the handle back at its start, to draw again
		Assert.Equal(new Vector3(0, -2, 0), handle.position);
		Assert.Equal(new[] { "Half", "Fail" }, _done.ToArray());
		handle.position = new Vector3(0, 2.5f, 0);
		Host.Run(0.1f);
		// When the end trigger is entered by the handle, "Win" plays, the handle snaps to the end,
		// and the line object is destroyed. Unity's overloaded == makes a destroyed line compare
		// equal to null.
		Host.Send(end, "OnTriggerEnter", handle.GetComponent<Collider>());
		Host.Run(0.1f);
		Assert.Equal(new[] { "Half", "Fail", "Win" }, _done.ToArray());
		Assert.Equal(end.transform.position, handle.position);
		Assert.True(line == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MovementRotationUnderATurnedParentFacesTheWayItMoves()
	{
		Transform boat = null, pup = null;
		Host.Build(() => {
			boat = Go("Boat").transform;
			// The parent is turned 90 degrees about y, so local +x movement corresponds to the
			// parent's world right.
			boat.rotation = Quaternion.Euler(0, 90, 0);
			MovementRotation turn = Add<MovementRotation>("Pup", Vector3.zero, boat);
			// The high turn speed lets the facing settle within the half second of movement.
			turn.m_turnSpeed = 1000;
			pup = turn.transform;
		});
		Host.Frame(Dt);
		RunFrames(0.5f, () => pup.localPosition += new Vector3(0.1f, 0, 0));
		// The pup is expected to face its movement in world space, that is, the parent's right,
		// rather than local +x.
		Assert.True(Vector3.Distance(boat.TransformDirection(Vector3.right), pup.forward) < 0.01f);
	}

	[Fact]
	public void StateMachineBehavioursActOnEnteringOrLeavingTheirState()
	{
		Animator ani = null;
		AudioSource voice = null;
		Host.Build(() => {
			voice = Add<AudioSource>("Voice");
			// The bark clip is expected to play on this source, found by its tag.
			voice.gameObject.tag = "GenericAudioSource";
			ani = Add<Animator>("Pup");
		});
		var setBool = ScriptableObject.CreateInstance<SetBoolAnimatorParameter>();
		setBool.m_parameterName = "Happy";
		setBool.m_value = true;
		var setFloat = ScriptableObject.CreateInstance<SetFloatAnimatorParameter>();
		// Both setFloat and turn act on Exit. The other behaviours have no transition set, and the
		// test expects them to act on entering Jump.
		setFloat.m_transition = AnimatorTransitions.Exit;
		setFloat.m_parameterName = "Speed";
		setFloat.m_random = true;
		var setPos = ScriptableObject.CreateInstance<SetPositionOnTransition>();
		setPos.m_value = new Vector3(1, 2, 3);
		var turn = ScriptableObject.CreateInstance<SetRotationOnTransition>();
		turn.m_transition = AnimatorTransitions.Exit;
		turn.m_value = new Vector3(0, 90, 0);
		var bark = ScriptableObject.CreateInstance<PlayOneShotAnimatorSound>();
		bark.m_audioClip = AudioClip.Create("bark", 1f);
		// All five behaviours are attached to the Jump state.
		foreach (StateMachineBehaviour b in new StateMachineBehaviour[] { setBool, setFloat, setPos, turn, bark })
			ani.AddBehaviour(b, "Jump");
		Host.Frame(1 / 30f);
		ani.Play("Jump");
		Assert.True(ani.GetBool("Happy"));
		Assert.Equal(new Vector3(1, 2, 3), ani.transform.position);
		Assert.True(voice.isPlaying);
		// Right after entering Jump, only the enter-time behaviours have acted: Speed is still 0
		// and the rotation is still the identity.
		Assert.Equal(0f, ani.GetFloat("Speed"));
		Assert.Equal(Quaternion.identity, ani.transform.rotation);
		// Leaving Jump for Run triggers the exit behaviours: a random Speed expected between 0.9
		// and 1.1, and a 90 degree turn about y.
		ani.Play("Run");
		Assert.InRange(ani.GetFloat("Speed"), 0.9f, 1.1f);
		Assert.Equal(90f, ani.transform.rotation.eulerAngles.y, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VictoryLoadsTheNextSceneTheWayItsLoadTypeSays()
	{
		GameObject finish = null;
		Collider pup = null;
		Host.Build(() => {
			pup = Add<BoxCollider>("Pup");
			finish = Add<BoxCollider>("Finish").gameObject;
			Add<LevelManager>("LevelManager").m_finish = finish.AddComponent<OnTriggerEnterEmitSignal>();
			var load = Add<LoadSceneOnVictory>("LoadOnVictory");
			load.m_sceneName = "MapScene";
			// With LoadType.Mission the first scene loaded must be MissionLoadingScene, while
			// GlobalSettings.curSceneName holds the target, MapScene.
			load.m_loadType = LoadType.Mission;
		});
		// Nothing is loaded before the finish trigger is entered.
		Host.Run(0.5f);
		Assert.Empty(Host.LoadedScenes);
		Host.Send(finish, "OnTriggerEnter", pup);
		Host.Run(0.5f);
		Assert.Equal("MissionLoadingScene", Host.LoadedScenes.First());
		Assert.Equal("MapScene", GlobalSettings.curSceneName);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PatherDisabledAndEnabledBeforeItsStartStillWinsFromStartToEnd()
	{
		Pather pather = null;
		GameObject start = null, path = null, end = null;
		Collider pup = null;
		Host.Build(() => {
			pup = Add<BoxCollider>("Pup");
			start = Add<BoxCollider>("Start").gameObject;
			path = Add<BoxCollider>("Path").gameObject;
			end = Add<BoxCollider>("End").gameObject;
			pather = Add<Pather>("Pather");
			pather.m_start = start.AddComponent<OnTriggerEnterEmitSignal>();
			pather.m_counter = path.AddComponent<CurrentTriggerCounter>();
			pather.m_end = end.AddComponent<OnTriggerEnterEmitSignal>();
		});
		int won = 0;
		pather.VictorySignal.connect(() => won++);
		Host.Frame(Dt);
		// Toggling the component off and on must not stop a later start, path, end sequence from
		// winning exactly once.
		pather.enabled = false;
		pather.enabled = true;
		Host.Send(start, "OnTriggerEnter", pup);
		Host.Send(path, "OnTriggerEnter", pup);
		Host.Send(end, "OnTriggerEnter", pup);
		Assert.Equal(1, won);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TriggerEmittersAndRewardsActOnlyOnTheirRule()
	{
		GameObject gate = null, first = null, other = null, zone = null, lamp = null;
		Collider pup = null, kitty = null;
		CurrentTriggerCounter counter = null;
		int empty = 0;
		Host.Build(() => {
			pup = Add<BoxCollider>("Pup");
			kitty = Add<BoxCollider>("Kitty");
			gate = Add<BoxCollider>("Gate").gameObject;
			var reward = gate.AddComponent<RewardOnTriggerEnter>();
			reward.m_rescueReward = RescueRewards.IcySliders;
			reward.m_emitter = gate.AddComponent<OnTriggerEnterEmitSignal>();

			first = Add<OnTriggerEnterEmitSignal>("First").gameObject;
			other = Add<OnTriggerEnterEmitSignal>("Other").gameObject;
			var race = Add<RewardOnTriggerEnterSignalFirst>("Race");
			race.m_reward = RescueRewards.AirOinker;
			race.m_first = first.GetComponent<OnTriggerEnterEmitSignal>();
			race.m_others = new[] { other.GetComponent<OnTriggerEnterEmitSignal>() };

			zone = Add<BoxCollider>("Zone").gameObject;
			counter = zone.AddComponent<CurrentTriggerCounter>();
			counter.NoCollidersSignal.connect(() => empty++);
			lamp = new GameObject("Lamp");
			lamp.SetActive(false);
			var show = zone.AddComponent<SetGameObjectActiveOnTriggerSignal>();
			show.m_target = lamp;
			show.m_enterEmitter = zone.AddComponent<OnTriggerEnterEmitSignal>();
			show.m_exitEmitter = zone.AddComponent<OnTriggerExitEmitSignal>();
		});
		Host.Frame(1 / 30f);
		// The reward state is a nullable bool, and ?? false treats an unset entry as not earned.
		Assert.False(GlobalSettings.rewardEarnedState[RescueRewards.IcySliders] ?? false);
		Host.Send(gate, "OnTriggerEnter", pup);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.IcySliders]);
		// another trigger entered first ends the race with no reward
		Host.Send(other, "OnTriggerEnter", pup);
		Host.Send(first, "OnTriggerEnter", pup);
		Assert.False(GlobalSettings.rewardEarnedState[RescueRewards.AirOinker] ?? false);

		Host.Send(zone, "OnTriggerEnter", pup);
		Assert.True(lamp.activeSelf);
		Host.Send(zone, "OnTriggerEnter", kitty);
		// The exit emitter hides the lamp as soon as the pup leaves, even though the kitty is
		// still inside; the counter keeps 1 and raises nothing.
		Host.Send(zone, "OnTriggerExit", pup);
		Assert.Equal(new[] { 1, 0 }, new[] { counter.Count, empty });
		Assert.False(lamp.activeSelf);
		// The last collider leaving brings the count to 0 and raises NoCollidersSignal exactly
		// once.
		Host.Send(zone, "OnTriggerExit", kitty);
		Assert.Equal(new[] { 0, 1 }, new[] { counter.Count, empty });
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MaterialSwapperPutsItsMaterialOnAndTheOldOneBack()
	{
		MeshRenderer rock = null;
		Material dark = new Material(Shader.Find("Standard")) { name = "Dark" }, lit = new Material(Shader.Find("Standard")) { name = "Lit" };
		MaterialSwapper swapper = null;
		Host.Build(() => {
			rock = Add<MeshRenderer>("Rock");
			rock.sharedMaterial = dark;
			swapper = rock.gameObject.AddComponent<MaterialSwapper>();
			swapper.m_material = lit;
		});
		swapper.Swap();
		// The first Swap puts exactly the lit instance onto the renderer.
		Assert.Same(lit, rock.sharedMaterial);
		swapper.Swap();
		// The second Swap is checked only by a name beginning with "Dark", not by identity with
		// the dark instance.
		Assert.StartsWith("Dark", rock.sharedMaterial.name);
		Assert.Empty(Host.Exceptions);
	}
}
