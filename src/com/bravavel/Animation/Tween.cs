/// =========================================
/// Tween
/// =========================================
namespace com.bravavel.Animation{
/// <summary>
/// Goes from one value to another over the given seconds along an ease, linear when none is given.
/// </summary>
public class Tween : IBehavior
{
    private float _from;
    private float _to;
    private float _seconds;
    private EaseFunction _easing;
    private float _elapsed;

    public Tween(float from, float to, float seconds, EaseFunction easing = null)
    {
        _from = from;
        _to = to;
        _seconds = seconds;
        _easing = (easing == null) ? new EaseFunction(Ease.linear) : easing;
        _elapsed = 0;
    }

    /// <summary>
    /// Keeps growing past seconds, so callers can tell how far the last update overran the end.
    /// </summary>
    public float elapsed
    {
        get { return _elapsed; }
    }

    public float update(float dt)
    {
        _elapsed += dt;
        // The end value is exact, whatever the ease gives at 1.
        if (isComplete()) {
            return _to;
        }
        return _from + (_to - _from)*_easing(_elapsed/_seconds);
    }

    public bool isComplete()
    {
        return _elapsed >= _seconds;
    }
}
}
