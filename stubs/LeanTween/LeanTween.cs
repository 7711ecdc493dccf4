// Stand-in for LeanTween (plug-in not available here): a small tween engine on the frame loop.
// Like the plug-in, LeanTween is a MonoBehaviour on a hidden "~LeanTween" GameObject kept across
// scene loads; its Update advances every tween by Time.deltaTime (Time.unscaledDeltaTime with
// setUseEstimatedTime(true); manual-time tweens never advance). The object is made again when
// needed after it was destroyed (Host.Reset), dropping the tweens of before. A tween whose
// GameObject was destroyed is dropped without its onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> s_tweens = new List<LTDescr>();
	static LeanTween s_runner;

	void Update()
	{
		foreach (LTDescr d in s_tweens.ToArray()) {
			if (!d.active) continue;
			if (!ReferenceEquals(d.target, null) && d.target == null) {
				Remove(d);
				continue;
			}
			d.Step(d.manualTime ? 0f : d.estimatedTime ? Time.unscaledDeltaTime : Time.deltaTime);
		}
	}

	internal static void Add(LTDescr d)
	{
		if (s_runner == null) {
			s_tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<LeanTween>();
		}
		if (d.active) return;
		d.active = true;
		s_tweens.Add(d);
	}

	internal static void Remove(LTDescr d)
	{
		d.active = false;
		s_tweens.Remove(d);
	}

	static LTDescr Make(GameObject target, float time, Action begin, Action<float> apply)
	{
		LTDescr d = new LTDescr { target = target, time = time, begin = begin, apply = apply };
		Add(d);
		return d;
	}

	static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

	/// The plug-in's nearest equivalent of an angle, so rotations take the short way round.
	static float ClosestRot(float from, float to)
	{
		float minusWhole = to - 360f, plusWhole = to + 360f;
		float toDiff = Math.Abs(to - from), minusDiff = Math.Abs(minusWhole - from), plusDiff = Math.Abs(plusWhole - from);
		if (toDiff < minusDiff && toDiff < plusDiff) return to;
		return minusDiff < plusDiff ? minusWhole : plusWhole;
	}

	static Vector3 ClosestRot(Vector3 from, Vector3 to)
	{
		return new Vector3(ClosestRot(from.x, to.x), ClosestRot(from.y, to.y), ClosestRot(from.z, to.z));
	}

	// ---- moves ----

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Make(gameObject, time, () => from = t.position, r => t.position = Lerp(from, to, r));
	}

	/// A bezier path: each four points are start, end handle, start handle, end.
	public static LTDescr move(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject.transform;
		return MakePath(gameObject, path, time, p => t.position = p);
	}

	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		Vector2 from = Vector2.zero;
		return Make(rectTrans.gameObject, time, () => from = rectTrans.anchoredPosition,
			r => rectTrans.anchoredPosition = new Vector2(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r)));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Make(gameObject, time, () => from = t.localPosition, r => t.localPosition = Lerp(from, to, r));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject.transform;
		return MakePath(gameObject, path, time, p => t.localPosition = p);
	}

	static LTDescr MakePath(GameObject gameObject, Vector3[] pts, float time, Action<Vector3> set)
	{
		if (pts.Length < 4 || pts.Length % 4 != 0) {
			Debug.LogError("LeanTween - When passing values for a vector path, you must pass four or more values divisible by four!");
			return null;
		}
		int count = pts.Length / 4;
		return Make(gameObject, time, null, r => {
			int i = Math.Min((int)(r * count), count - 1);
			if (r < 0f) i = 0;
			float u = r * count - i;
			Vector3 a = pts[i * 4], c1 = pts[i * 4 + 2], c2 = pts[i * 4 + 1], b = pts[i * 4 + 3];
			float v = 1f - u;
			set(a * (v * v * v) + c1 * (3f * v * v * u) + c2 * (3f * v * u * u) + b * (u * u * u));
		});
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.position.x, r => { Vector3 p = t.position; p.x = Lerp(from, to, r); t.position = p; });
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.position.y, r => { Vector3 p = t.position; p.y = Lerp(from, to, r); t.position = p; });
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.localPosition.x, r => { Vector3 p = t.localPosition; p.x = Lerp(from, to, r); t.localPosition = p; });
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.localPosition.y, r => { Vector3 p = t.localPosition; p.y = Lerp(from, to, r); t.localPosition = p; });
	}

	public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.localPosition.z, r => { Vector3 p = t.localPosition; p.z = Lerp(from, to, r); t.localPosition = p; });
	}

	// ---- scale ----

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Make(gameObject, time, () => from = t.localScale, r => t.localScale = Lerp(from, to, r));
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return scale(rectTrans.gameObject, to, time);
	}

	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.localScale.x, r => { Vector3 s = t.localScale; s.x = Lerp(from, to, r); t.localScale = s; });
	}

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Make(gameObject, time, () => from = t.localScale.y, r => { Vector3 s = t.localScale; s.y = Lerp(from, to, r); t.localScale = s; });
	}

	// ---- rotation ----

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero, end = to;
		return Make(gameObject, time, () => { from = t.eulerAngles; end = ClosestRot(from, to); }, r => t.eulerAngles = Lerp(from, end, r));
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero, end = to;
		return Make(gameObject, time, () => { from = t.localEulerAngles; end = ClosestRot(from, to); }, r => t.localEulerAngles = Lerp(from, end, r));
	}

	public static LTDescr rotateX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f, end = to;
		return Make(gameObject, time, () => { from = t.eulerAngles.x; end = ClosestRot(from, to); },
			r => { Vector3 e = t.eulerAngles; e.x = Lerp(from, end, r); t.eulerAngles = e; });
	}

	/// Many turns are allowed: rotateY(go, 360 * 30, 7) spins about thirty times.
	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f, end = to;
		return Make(gameObject, time, () => { from = t.eulerAngles.y; end = ClosestRot(from, to); },
			r => { Vector3 e = t.eulerAngles; e.y = Lerp(from, end, r); t.eulerAngles = e; });
	}

	/// Turns by degrees about a world axis through the object's own position.
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Transform t = gameObject.transform;
		Quaternion from = Quaternion.identity;
		return Make(gameObject, time, () => from = t.rotation, r => t.rotation = Quaternion.AngleAxis(add * r, axis) * from);
	}

	public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time)
	{
		return rotateAround(rectTrans.gameObject, axis, add, time);
	}

	// ---- alpha and values ----

	/// Fades the object's CanvasGroup or, without one, the colour alpha of its UI graphics and its
	/// children's. A time of 0 applies at once.
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		CanvasGroup group = rectTrans.GetComponent<CanvasGroup>();
		float from = 1f;
		Action<float> set = a => {
			if (group != null) {
				group.alpha = a;
				return;
			}
			foreach (Graphic g in rectTrans.GetComponentsInChildren<Graphic>(true)) {
				Color c = g.color;
				c.a = a;
				g.color = c;
			}
		};
		Action begin = () => {
			Graphic g = rectTrans.GetComponent<Graphic>();
			from = group != null ? group.alpha : g != null ? g.color.a : 1f;
		};
		if (time <= 0f) set(to);
		return Make(rectTrans.gameObject, time, begin, r => set(Lerp(from, to, r)));
	}

	/// Calls callback (and any setOnUpdate) each frame with the value going from → to.
	public static LTDescr value(GameObject gameObject, Action<float> callback, float from, float to, float time)
	{
		LTDescr d = null;
		d = Make(gameObject, time, null, r => {
			float v = Lerp(from, to, r);
			callback(v);
			if (d.onUpdate != null) d.onUpdate(v);
		});
		return d;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = null;
		d = Make(gameObject, time, null, r => { if (d.onUpdate != null) d.onUpdate(Lerp(from, to, r)); });
		return d;
	}

	/// Calls callback once after delayTime seconds.
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Make(null, delayTime, null, null);
		d.onComplete = callback;
		return d;
	}

	// ---- by GameObject ----

	/// Stops every tween of the GameObject without calling their onComplete.
	public static void cancel(GameObject gameObject)
	{
		if (ReferenceEquals(gameObject, null)) return;
		foreach (LTDescr d in s_tweens.ToArray()) if (ReferenceEquals(d.target, gameObject)) d.cancel();
	}

	public static void pause(GameObject gameObject)
	{
		foreach (LTDescr d in s_tweens) if (ReferenceEquals(d.target, gameObject)) d.pause();
	}

	public static void resume(GameObject gameObject)
	{
		foreach (LTDescr d in s_tweens) if (ReferenceEquals(d.target, gameObject)) d.resume();
	}
}
