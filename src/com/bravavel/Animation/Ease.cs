/*
 * Easing curves as pure static functions with no shared state. Each Out curve is its In curve
 * mirrored, 1 - In(1 - t), so both meet 0 and 1 at the same ends. Each InOut curve runs an In
 * shape over the first half of t and an Out shape over the second. Each half is scaled to half the
 * output, so they meet at 0.5 when t is 0.5. expo and elastic return the end values outright at t
 * <= 0 and t >= 1, because their formulas alone miss them slightly.
 */
using System;

/// =========================================
/// Ease
/// =========================================
namespace com.bravavel.Animation{
/// <summary>
/// Maps progress t, from 0 to 1, to eased progress; 0 gives 0 and 1 gives 1.
/// </summary>
public delegate float EaseFunction(float t);

/// <summary>
/// The usual easing curves. In starts slow, Out ends slow, InOut does both. back overshoots,
/// elastic springs and bounce bounces, past 0 or 1 on the way.
/// </summary>
public static class Ease
{
    private const float PI = MathF.PI;
    /// <summary>
    /// With this value, backIn dips to about -0.1 near t = 0.42.
    /// </summary>
    private const float BACK = 1.70158f;
    /// <summary>
    /// Used by backInOut, whose halves are halved; with it, backInOut still dips to about -0.1.
    /// </summary>
    private const float BACK_INOUT = BACK*1.525f;
    /// <summary>
    /// With 10t in the sine, one swing lasts 0.3 of t. ELASTIC_INOUT with 20t gives 0.225.
    /// </summary>
    private const float ELASTIC = 2*PI/3;
    private const float ELASTIC_INOUT = 2*PI/4.5f;

    public static float linear(float t) { return t; }

    public static float quadIn(float t) { return t*t; }
    public static float quadOut(float t) { return 1 - quadIn(1 - t); }
    /// <summary>
    /// For example, quadInOut(0.25) = 0.125.
    /// </summary>
    public static float quadInOut(float t) { return t < 0.5f ? 2*t*t : 1 - 2*(1 - t)*(1 - t); }

    public static float cubeIn(float t) { return t*t*t; }
    public static float cubeOut(float t) { return 1 - cubeIn(1 - t); }
    public static float cubeInOut(float t) { return t < 0.5f ? 4*t*t*t : 1 - 4*cubeIn(1 - t); }

    public static float quartIn(float t) { return t*t*t*t; }
    public static float quartOut(float t) { return 1 - quartIn(1 - t); }
    public static float quartInOut(float t) { return t < 0.5f ? 8*quartIn(t) : 1 - 8*quartIn(1 - t); }

    public static float quintIn(float t) { return t*t*t*t*t; }
    public static float quintOut(float t) { return 1 - quintIn(1 - t); }
    public static float quintInOut(float t) { return t < 0.5f ? 16*quintIn(t) : 1 - 16*quintIn(1 - t); }

    public static float sineIn(float t) { return 1 - MathF.Cos(t*PI/2); }
    public static float sineOut(float t) { return MathF.Sin(t*PI/2); }
    public static float sineInOut(float t) { return (1 - MathF.Cos(t*PI))/2; }

    public static float bounceIn(float t) { return 1 - bounceOut(1 - t); }
    public static float bounceOut(float t)
    {
        // Four falling arcs, each a parabola, the last ones smaller.
        const float n = 7.5625f;
        // n is d squared, so the first arc reaches exactly 1 at t = 1/d ≈ 0.364. Each later arc is
        // lifted back to 1 at its edges; for the last at t = 1, n·(0.125/d)² = 0.015625, plus
        // 0.984375 gives 1.
        const float d = 2.75f;
        if (t < 1/d) {
            return n*t*t;
        } else if (t < 2/d) {
            t -= 1.5f/d;
            return n*t*t + 0.75f;
        } else if (t < 2.5f/d) {
            t -= 2.25f/d;
            return n*t*t + 0.9375f;
        }
        t -= 2.625f/d;
        return n*t*t + 0.984375f;
    }
    public static float bounceInOut(float t) { return t < 0.5f ? (1 - bounceOut(1 - 2*t))/2 : (1 + bounceOut(2*t - 1))/2; }

    public static float circIn(float t) { return 1 - MathF.Sqrt(1 - t*t); }
    public static float circOut(float t) { return MathF.Sqrt(1 - (t - 1)*(t - 1)); }
    public static float circInOut(float t)
    {
        return t < 0.5f ? (1 - MathF.Sqrt(1 - 4*t*t))/2 : (1 + MathF.Sqrt(1 - (2*t - 2)*(2*t - 2)))/2;
    }

    /// <summary>
    /// Without the guard, expoIn(0) would be 2^-10 ≈ 0.001.
    /// </summary>
    public static float expoIn(float t) { return t <= 0 ? 0 : MathF.Pow(2, 10*t - 10); }
    public static float expoOut(float t) { return t >= 1 ? 1 : 1 - MathF.Pow(2, -10*t); }
    public static float expoInOut(float t)
    {
        if (t <= 0) return 0;
        if (t >= 1) return 1;
        return t < 0.5f ? MathF.Pow(2, 20*t - 10)/2 : (2 - MathF.Pow(2, 10 - 20*t))/2;
    }

    public static float backIn(float t) { return t*t*((BACK + 1)*t - BACK); }
    public static float backOut(float t) { return 1 - backIn(1 - t); }
    public static float backInOut(float t)
    {
        float u = 2*t;
        if (u < 1) {
            return u*u*((BACK_INOUT + 1)*u - BACK_INOUT)/2;
        }
        u -= 2;
        // Shifting u to the range -1 to 0 makes this half give 0.5 at t = 0.5 and 1 at t = 1.
        return (u*u*((BACK_INOUT + 1)*u + BACK_INOUT) + 2)/2;
    }

    public static float elasticIn(float t)
    {
        if (t <= 0) return 0;
        if (t >= 1) return 1;
        return -MathF.Pow(2, 10*t - 10)*MathF.Sin((10*t - 10.75f)*ELASTIC);
    }
    public static float elasticOut(float t)
    {
        if (t <= 0) return 0;
        // Without this guard, t = 1 would give 1 + 2^-10 × 0.5 ≈ 1.0005.
        if (t >= 1) return 1;
        return MathF.Pow(2, -10*t)*MathF.Sin((10*t - 0.75f)*ELASTIC) + 1;
    }
    public static float elasticInOut(float t)
    {
        if (t <= 0) return 0;
        if (t >= 1) return 1;
        float s = MathF.Sin((20*t - 11.125f)*ELASTIC_INOUT);
        return t < 0.5f ? -MathF.Pow(2, 20*t - 10)*s/2 : MathF.Pow(2, 10 - 20*t)*s/2 + 1;
    }
}
}
