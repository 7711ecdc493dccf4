// Stands in for UnityEngine.Gradient: colour keys and alpha keys blended linearly by Evaluate.
// A new Gradient is white at both ends, as in Unity.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    // Keys are [SerializeField] so that Instantiate copies them.
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode = GradientMode.Blend;

        public Color Evaluate(float time)
        {
            Color c = EvaluateKeys(m_colorKeys, time, k => k.time, k => k.color, Color.white);
            Color a = EvaluateKeys(m_alphaKeys, time, k => k.time, k => new Color(k.alpha, k.alpha, k.alpha, k.alpha), Color.white);
            c.a = a.a;
            return c;
        }

        Color EvaluateKeys<T>(T[] keys, float time, Func<T, float> timeOf, Func<T, Color> colorOf, Color fallback)
        {
            if (keys == null || keys.Length == 0) return fallback;
            if (time <= timeOf(keys[0])) return colorOf(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                float t1 = timeOf(keys[i]);
                if (time <= t1)
                {
                    if (mode == GradientMode.Fixed) return colorOf(keys[i]);
                    float t0 = timeOf(keys[i - 1]);
                    float f = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
                    return Color.LerpUnclamped(colorOf(keys[i - 1]), colorOf(keys[i]), f);
                }
            }
            return colorOf(keys[keys.Length - 1]);
        }
    }
}
