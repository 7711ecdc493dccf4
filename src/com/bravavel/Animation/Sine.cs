/*
 * Swings a value between start and end along a sine. The phase starts at PI/2, where the value
 * equals start, and advances by PI every speed seconds, so one sweep from start to end takes speed
 * seconds. With cycles above 0 it completes after that many full cycles and then returns the value
 * at that exact phase.
 */
using UnityEngine;

/// =========================================
/// Sine
/// =========================================
namespace com.bravavel.Animation{
public class Sine : IBehavior
{
    static float HALF_PI = UnityEngine.Mathf.PI*0.5f;

    public float  end;
    public float  start;
    public float cycles;
    public AnimatedFloat speed;

    private float _count;
    private float _distance;
    private float _center;
    
    public Sine(float start, float end, float speed = 1.0f, float cycles = 0, float offset = 0)
    {
        this.start = start;
        this.end   = end;
        this.cycles = cycles;
        this.speed = new AnimatedFloat(speed);
        // Offset is in seconds: offset 0.5 with speed 1 starts the phase at PI, at the midpoint
        // between start and end.
        _count     = HALF_PI + offset * (Mathf.PI/speed); 
        _distance  = (start - end)*0.5f;
        _center    = end + _distance;
    }

    public float update(float dt)
    {
        speed.update(dt);
        _count += dt*(Mathf.PI/speed._);
        return isComplete() ? _center + Mathf.Sin(HALF_PI + cycles*2*Mathf.PI)*_distance : _center + Mathf.Sin(_count)*_distance;
    }

    public bool isComplete()
    {
        return cycles > 0 && (_count - HALF_PI)/Mathf.PI*0.5 >= cycles;
    }      
} 
}
