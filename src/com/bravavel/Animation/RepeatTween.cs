/// =========================================
/// RepeatTween
/// =========================================
namespace com.bravavel.Animation{
/// <summary>
/// Repeats a tween from one value to another. A cycle is one pass of seconds, or with yoyo a pass
/// there and the same curve back. cycles of 0 or less repeat forever; a fraction stops part way.
/// </summary>
public class RepeatTween : IBehavior
{
    private float _from;
    private float _to;
    private float _seconds;
    private float _cycles;
    private bool _yoyo;
    private EaseFunction _easing;
    private float _elapsed;

    public RepeatTween(float from, float to, float seconds, float cycles, bool yoyo, EaseFunction easing)
    {
        _from = from;
        _to = to;
        _seconds = seconds;
        _cycles = cycles;
        _yoyo = yoyo;
        _easing = (easing == null) ? new EaseFunction(Ease.linear) : easing;
        _elapsed = 0;
    }

    public float update(float dt)
    {
        _elapsed += dt;
        float period = _yoyo ? 2*_seconds : _seconds;
        float time = isComplete() ? _cycles*period : _elapsed;
        // Where in the current cycle; a cycle's end counts as its end, not the next one's start,
        // so the last value is the end of the last cycle.
        float phase = time % period;
        if (phase == 0 && time > 0) {
            phase = period;
        }
        if (phase > _seconds) {
            phase = period - phase;
        }
        return _from + (_to - _from)*_easing(phase/_seconds);
    }

    public bool isComplete()
    {
        return _cycles > 0 && _elapsed >= _cycles*(_yoyo ? 2*_seconds : _seconds);
    }
}
}
