/*
 * Behavior that on every update returns the target Value's current float, passed through fn when
 * one is given. It never completes, so a bound AnimatedFloat follows the target until assigned
 * directly or given another behavior.
 */
using UnityEngine;
using com.bravavel.util;

/// =========================================
/// Binding
/// =========================================
namespace com.bravavel.Animation{
public class Binding : IBehavior
{
    public delegate float BindingFunction(float nValue);

    private Value<float> _target;
    private BindingFunction _fn;
    public Binding(Value<float> target, BindingFunction fn = null)
    {
        _target = target;
        _fn = fn;
    }   

    public float update(float dt)
    {
        float nValue = _target._;
        return null != _fn ? _fn(nValue) : nValue;
    }

    public bool isComplete()
    {
        return false;
    }   
} 
}
