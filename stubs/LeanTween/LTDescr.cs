// Stand-in for LeanTween (plug-in not available here): one tween and its chainable settings.
// LeanTween advances it each frame; it reads its start values when it starts (after its delay),
// applies the eased ratio through the setter it was made with, and calls onComplete once at the end.
// A finished or cancelled tween is off (toggle false) and its onComplete is null.
using System;
using UnityEngine;

public class LTDescr
{
	public float passed;
	public float time;
	public int loopCount;
	public Action onComplete;

	internal GameObject target;          // null for delayedCall
	internal Action begin;               // reads the start values
	internal Action<float> apply;        // sets the value for an eased ratio
	internal Action<float> onUpdate;
	internal float delay;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal LeanTweenType loopType = LeanTweenType.once;
	internal bool estimatedTime, manualTime, paused, started, active;
	internal float direction = 1f;

	/// True while LeanTween runs it; setting it true again re-arms a finished tween.
	public bool toggle {
		get { return active; }
		set { if (value) LeanTween.Add(this); else LeanTween.Remove(this); }
	}

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setOnComplete(Action callback) { onComplete = callback; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { estimatedTime = useEstimatedTime; return this; }
	public LTDescr setOnUpdate(Action<float> callback) { onUpdate = callback; return this; }
	public LTDescr setLoopType(LeanTweenType type) { loopType = type; return this; }
	public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
	public LTDescr pause() { paused = true; return this; }
	public LTDescr resume() { paused = false; return this; }

	public void cancel()
	{
		if (active) {
			LeanTween.Remove(this);
			onComplete = null;
		}
	}

	/// One frame of dt seconds.
	internal void Step(float dt)
	{
		if (paused) return;
		if (delay > 0f) {
			delay -= dt;
			if (delay > 0f) return;
			dt = 0f;
		}
		if (!started) {
			started = true;
			if (begin != null) begin();
		}
		passed += dt * direction;
		bool finished = direction > 0f ? passed >= time : passed <= 0f;
		if (finished) passed = direction > 0f ? time : 0f;
		if (apply != null) apply(Ease(ease, time > 0f ? passed / time : 1f));
		if (!finished) return;

		if (loopType == LeanTweenType.once || loopCount == 1) {
			Action callback = onComplete;
			LeanTween.Remove(this);
			onComplete = null;
			if (callback != null) callback();
			return;
		}
		if (loopCount > 1) loopCount--;
		if (loopType == LeanTweenType.pingPong) direction = -direction;
		else passed = 0f;
	}

	/// The eased ratio (0..1, may overshoot) for the types the game uses; others run linear.
	internal static float Ease(LeanTweenType type, float t)
	{
		const float s = 1.70158f;
		switch (type) {
			case LeanTweenType.easeOutQuad: return -t * (t - 2f);
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case LeanTweenType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case LeanTweenType.easeOutSine: return MathF.Sin(t * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
			case LeanTweenType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
			default: return t;
		}
	}
}
