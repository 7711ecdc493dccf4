using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 18: the reusable behaviour families no mini-game test drives, wired as a scene wires
/// them and run from their own start on the engine stand-in.
/// </summary>
public class BehaviourFamilyTests : GameTest
{
	readonly List<string> _done = new List<string>();

	static T Add<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// A step that completes after the given seconds and notes its name in _done when it does.
	T Step<T>(string name, float delay = 0f) where T : PlayAndComplete
	{
		T step = Add<T>(name);
		if (step is DelayComplete) ((DelayComplete)(object)step).m_delay = delay;
		step.CompletedSignal.connect(() => _done.Add(name));
		return step;
	}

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
		Host.Build(() => {
			light = new GameObject("Light");
			light.SetActive(false);
			var show = Step<SetGameObjectActiveOnPlay>("Show");
			show.m_gameObject = light;
			var play = Step<PlayAudioSourceOnPlay>("Music");
			play.m_target = music = Add<AudioSource>("MusicSource");
			music.clip = AudioClip.Create("tune", 3f);
			var sparks = Step<PlayParticleSystemOnPlay>("Sparkle");
			sparks.m_target = sparkle = Add<ParticleSystem>("Sparks");
			var shrink = Step<ScaleOnPlay>("Shrink");
			shrink.m_duration = 1f;
			ball = shrink.transform;
			cycle = Step<CycleAudioClipsOnPlay>("Cycle");
			cycle.m_audioClips = new[] { AudioClip.Create("a", 1f), AudioClip.Create("b", 1f) };
			var reward = Step<RewardOnPlay>("Reward");
			reward.m_reward = RescueRewards.SuperSub;
			var all = Step<PlayAndCompleteGroup>("All");
			all.m_playOnStart = true;
			all.m_members = new PlayAndComplete[] { show, play, sparks, shrink, cycle, reward, Step<DelayComplete>("Short", 0.5f), Step<DelayComplete>("Long", 1.5f) };

			door = new GameObject("Door");
			door.SetActive(false);
			var open = Step<SetGameObjectActiveOnPlay>("Open");
			open.m_gameObject = door;
			chain = Step<PlayAndCompleteGroup>("Chain");
			chain.m_chain = true;
			chain.m_members = new PlayAndComplete[] { Step<DelayComplete>("First", 0.5f), open, Step<DelayComplete>("Last", 0.5f) };
		});

		// all at once: every step starts in the first frame; the group waits for the longest one
		Host.Frame(1 / 30f);
		Assert.True(light.activeSelf);
		Assert.True(music.isPlaying);
		Assert.True(sparkle.isPlaying);
		Assert.Equal("b", cycle.GetComponent<AudioSource>().clip.name);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
		Host.Run(1.1f);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Done("Short"), Done("Shrink"), Done("Cycle") });
		Assert.Equal(Vector3.zero, ball.localScale);
		Assert.Equal(0, Done("All"));
		Host.Run(0.5f);
		Assert.Equal(1, Done("All"));
		Assert.Equal(1, Done("Reward"));

		// one after another: each step starts only when the one before has completed
		chain.Play();
		Host.Run(0.3f);
		Assert.False(door.activeSelf);
		Host.Run(0.3f);
		Assert.True(door.activeSelf);
		Assert.Equal(0, Done("Chain"));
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
		for (int i = 0; i < 4; i++) {
			cycle.Play();
			Host.Frame(1 / 30f);
		}
		Assert.Equal(new[] { "Cycle", "c0", "Cycle", "c1", "Cycle", "c2", "Cycle", "c0" }, _done.ToArray());
		_done.Clear();
		for (int i = 0; i < 40; i++) {
			random.Play();
			Host.Frame(1 / 30f);
		}
		Assert.Equal(40, Done("Random"));
		string[] picks = _done.Where(n => n != "Random").ToArray();
		Assert.Equal(40, picks.Length);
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
			playAll.m_audioClips = new[] { AudioClip.Create("n1", 1f), AudioClip.Create("n2", 0.5f) };
			var talker = new GameObject("Ryder");
			talker.AddComponent<simpleLipSync>().Sounds = new[] { AudioClip.Create("r1", 1f), AudioClip.Create("r2", 0.5f) };
			lipSync = talker.AddComponent<SimpleLipSyncPlayAll>();
			lipSync.m_isTalkingDelay = 0.5f;
			lipSync.m_setTalking = true;
			lipSync.m_animator = mouth = talker.AddComponent<Animator>();
		});
		int narrated = 0, talked = 0;
		playAll.CompletedSignal.connect(() => narrated++);
		lipSync.CompletedSignal.connect(() => talked++);
		AudioSource narrator = playAll.GetComponent<AudioSource>(), ryder = lipSync.GetComponent<AudioSource>();
		Host.Run(0.5f);
		Assert.Equal("n1", narrator.clip.name);
		Assert.Equal("r1", ryder.clip.name);
		Assert.True(mouth.GetBool("Talking"));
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
		Host.Run(2f);
		Assert.Equal(new[] { 1, 1 }, new[] { narrated, talked });
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SignalTriggersPlayTheirStepOnceWhenOneShot()
	{
		GameObject rock = null, button = null, zone = null;
		Collider pup = null;
		Animator ani = null;
		Rigidbody ball = null;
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
			every.m_oneShot = false;
			every.m_playAndComplete = Step<DelayComplete>("EveryBump");

			button = Add<BoxCollider>("Button").gameObject;
			var click = button.AddComponent<PlayOnMouseDownSignal>();
			click.emitter = button.AddComponent<OnMouseDownSignal>();
			click.m_playAndComplete = Step<DelayComplete>("Click");

			ani = Add<Animator>("Chase");
			var tag = ani.gameObject.AddComponent<EmitSignalOnMecanimTag>();
			var mecanim = ani.gameObject.AddComponent<PlayOnMecanimSignal>();
			mecanim.m_emitter = tag;
			mecanim.m_playAndComplete = Step<DelayComplete>("Mecanim");

			zone = Add<BoxCollider>("Zone").gameObject;
			var stay = zone.AddComponent<SignalOnTriggerStay>();
			stay.m_colliders = new List<Collider> { pup };
			var onStay = zone.AddComponent<PlayOnStaySignal>();
			onStay.m_emitter = stay;
			onStay.m_playAndComplete = Step<DelayComplete>("Stay");

			var slow = Add<PlayWhenUnderVelocity>("Ball");
			slow.m_play = Step<DelayComplete>("Slow");
			ball = slow.GetComponent<Rigidbody>();
			ball.useGravity = false;
		});
		for (int i = 0; i < 2; i++) {
			Host.Send(rock, "OnCollisionEnter", new Collision(pup));
			Host.Send(button, "OnMouseDown");
			ani.SetState("Cheer" + i, "EmitSignal");
			Host.Send(zone, "OnTriggerEnter", pup);
			Host.Run(0.6f);
			Host.Send(zone, "OnTriggerExit", pup);
			ball.velocity = new Vector3(3, 0, 0);
			Host.Frame(1 / 30f);
			ball.velocity = Vector3.zero;
			Host.Run(1.2f);
		}
		Assert.Equal(2, Done("EveryBump"));
		Assert.Equal(once.Select(n => n + 1), once.Select(n => n + Done(n)));
		Assert.Empty(Host.Exceptions);
	}
}
