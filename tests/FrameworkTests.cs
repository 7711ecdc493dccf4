using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using com.bravavel.util;
using com.bravavel.ActionChain;
using com.bravavel.Animation;

/// <summary>
/// The framework the jobs rest on: signals, action chains, tweens.
/// </summary>
public class FrameworkTests : GameTest
{
	// Exact in binary, so frame sums carry no rounding.
	const float DT = 0.25f;

	/// <summary>
	/// Updates the action frame by frame until it finishes; returns the number of frames.
	/// </summary>
	static int FramesToFinish(IAction action, int limit = 100)
	{
		for (int frame = 1; frame <= limit; frame++) {
			if (action.update(DT, null) >= 0) {
				return frame;
			}
		}
		return -1;
	}

	[Fact]
	public void SignalEmittedWhileEmittingRunsAfterTheCurrentEmit()
	{
		var log = new List<string>();
		var signal = new Signal<int>();
		signal.connect(n => {
			log.Add("a" + n);
			if (n == 1) {
				signal.emit(2);
			}
		});
		signal.connect(n => log.Add("b" + n));

		signal.emit(1);

		Assert.Equal(new[] { "a1", "b1", "a2", "b2" }, log);
	}

	[Fact]
	public void SignalOnceAndPrioritize()
	{
		var log = new List<string>();
		var signal = new Signal();
		signal.connect(() => log.Add("a"));
		signal.connect(() => log.Add("once")).once();
		signal.connect(() => log.Add("first"), true);

		signal.emit();
		signal.emit();

		Assert.Equal("first a once first a", string.Join(" ", log));
	}

	[Fact]
	public void SignalConnectsAndDisconnectsDuringEmitTakeEffectAfterIt()
	{
		var log = new List<string>();
		var signal = new Signal();
		SignalConnection second = null;
		signal.connect(() => log.Add("once")).once();
		second = signal.connect(() => {
			log.Add("second");
			signal.disconnect(second);
		});
		signal.connect(() => {
			log.Add("third");
			if (log.Count == 3) {
				signal.connect(() => log.Add("late"));
			}
		});

		signal.emit();
		Assert.Equal("once second third", string.Join(" ", log));

		log.Clear();
		signal.emit();
		Assert.Equal("third late", string.Join(" ", log));
	}

	[Fact]
	public void SequenceHandsLeftoverFrameTimeToTheNextAction()
	{
		int calls = 0;
		var sequence = new Sequence(new Delay(0.375f), new Delay(0.375f), new CallFunction(() => calls++));

		// 0.75 s of delays end in the third 0.25 s frame only if the first delay's spare 0.125 s
		// counts toward the second.
		Assert.Equal(3, FramesToFinish(sequence));
		Assert.Equal(1, calls);
		// It starts over from the first action.
		Assert.Equal(3, FramesToFinish(sequence));
		Assert.Equal(2, calls);
	}

	[Fact]
	public void ParallelFirstOfRepeatAndDelayFinishOnTime()
	{
		var parallel = new Parallel(new Delay(0.5f), new Delay(1f));
		Assert.Equal(4, FramesToFinish(parallel));
		Assert.Equal(4, FramesToFinish(parallel));

		Assert.Equal(2, FramesToFinish(new FirstOf(new Delay(1f), new Delay(0.5f))));

		var repeat = new Repeat(new Delay(0.5f), 3);
		Assert.Equal(6, FramesToFinish(repeat));
		Assert.Equal(6, FramesToFinish(repeat));

		Assert.Equal(-1, FramesToFinish(new Repeat(new Delay(0.5f)), 40));
	}

	[Fact]
	public void MovesAndFadesTakeTheirTimeOnEveryRunAndAnInstantFadeLandsOnItsTarget()
	{
		var go = new GameObject("Panel", typeof(RectTransform));
		var move = new MoveRect3(go, 4, 8, 0, 1f);
		Assert.Equal(4, FramesToFinish(move));
		Assert.Equal(4, FramesToFinish(move));
		Assert.Equal(new Vector3(4, 8, 0), go.transform.localPosition);

		var group = go.AddComponent<CanvasGroup>();
		group.alpha = 0.25f;
		Assert.Equal(1, FramesToFinish(new CanvasGroupAlphaTo(go, 1f, 0f)));
		Assert.Equal(1f, group.alpha);
	}

	[Fact]
	public void ValueEmitsOnChangeAndCanHoldNull()
	{
		var log = new List<string>();
		var name = new Value<string>("Skye", (now, was) => log.Add(was + ">" + (now ?? "null")));
		name._ = "Skye";
		name._ = null;
		name._ = null;
		Assert.Null(name.value);
		Assert.Equal("Skye>null", string.Join(" ", log));
	}

	[Fact]
	public void TweensReachTheirTargetAlongTheirEase()
	{
		var tween = new Tween(0, 10, 1, Ease.quadIn);
		Assert.Equal(2.5f, tween.update(0.5f));
		Assert.False(tween.isComplete());
		Assert.Equal(10f, tween.update(0.75f));
		Assert.True(tween.isComplete());
		Assert.Equal(1.25f, tween.elapsed);

		var changes = new List<float>();
		var value = new AnimatedFloat(4, (now, old) => changes.Add(now));
		value.animateTo(8, 1, Ease.quadOut);
		value.update(0.5f);
		Assert.Equal(7f, value._);
		value.update(0.5f);
		Assert.Equal(8f, value._);
		Assert.Null(value.behavior);
		Assert.Equal(new[] { 7f, 8f }, changes);

		// Yoyo: out and back is one cycle.
		var yoyo = new RepeatTween(0, 10, 1, 1, true, null);
		Assert.Equal(5f, yoyo.update(0.5f));
		Assert.Equal(5f, yoyo.update(1f));
		Assert.Equal(0f, yoyo.update(1f));
		Assert.True(yoyo.isComplete());

		var loop = new RepeatTween(0, 10, 1, 0, false, Ease.linear);
		Assert.Equal(5f, loop.update(100.5f));
		Assert.False(loop.isComplete());

		// A sine of whole cycles comes to rest where it started.
		var sine = new Sine(0, 10, 1, 1);
		Assert.Equal(new[] { 5f, 10f, 5f, 0f }, new[] { 0.5f, 0.5f, 0.5f, 0.5f }.Select(t => (float)Math.Round(sine.update(t), 3)));
		Assert.True(sine.isComplete());
	}

	[Fact]
	public void EveryEaseRunsFromZeroToOne()
	{
		var eases = typeof(Ease).GetMethods(BindingFlags.Public | BindingFlags.Static)
			.ToDictionary(m => m.Name, m => (EaseFunction)m.CreateDelegate(typeof(EaseFunction)));
		Assert.Equal(31, eases.Count);
		foreach (var ease in eases) {
			Assert.True(Math.Abs(ease.Value(0)) < 1e-3, ease.Key + "(0)");
			Assert.True(Math.Abs(ease.Value(1) - 1) < 1e-3, ease.Key + "(1)");
		}
		// Out mirrors In, and InOut is half way at the half.
		foreach (var name in eases.Keys.Where(n => n.EndsWith("In"))) {
			string curve = name.Substring(0, name.Length - 2);
			Assert.True(Math.Abs(eases[curve + "In"](0.3f) + eases[curve + "Out"](0.7f) - 1) < 1e-4, curve);
			Assert.True(Math.Abs(eases[curve + "InOut"](0.5f) - 0.5f) < 1e-4, curve + "InOut");
		}
	}

	[Fact]
	public void PlaySoundFinishesWhenItsClipHasEnded()
	{
		var clip = AudioClip.Create("line", 1f);
		var actor = new GameObject("voice");
		var chain = actor.AddComponent<ActionChain>();
		int done = 0;
		var sequence = new Sequence(new PlaySound(clip, 0.5f), new CallFunction(() => done++));

		chain.run(sequence);
		Host.Frame(DT);
		var source = actor.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Same(clip, source.clip);
		Assert.Equal(0.5f, source.volume);
		Host.Run(0.5f, DT);
		Assert.Equal(0, done);
		Host.Run(1f, DT);
		Assert.Equal(1, done);
		Assert.False(source.isPlaying);

		// The same actions play again.
		chain.run(sequence);
		Host.Frame(DT);
		Assert.True(source.isPlaying);

		Assert.Equal(0f, new PlaySound(null).update(DT, actor));
	}
}
