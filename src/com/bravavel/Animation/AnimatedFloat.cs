/*
 * Holds a float that an IBehavior can drive: update(dt) stores the behavior's next value and drops
 * the behavior once it reports complete, while a direct assignment to _ cancels it. The animate
 * helpers build Tweens, linear by default, that start from the current value, and bindTo makes the
 * value follow another Value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using com.bravavel.util;

/// =========================================
/// AnimatedFloat
/// =========================================
namespace com.bravavel.Animation{
public class AnimatedFloat : Value<float>{
	
	public AnimatedFloat(float value, System.Action<float, float> listener = null) 
        : base(value, listener)
    {
	}
	
	private IBehavior _behavior;
    public IBehavior behavior 
    {
		get { return _behavior; }
		// Running update(0) here moves the value to the behavior's first value at once instead of
		// on the next frame.
		set { _behavior = value; update(0); }
    }

    public override float _ {
        set
        {
            _behavior = null;
            base._ = value;
        }
    }   
    
    public void update(float dt)
    {
        if(_behavior  != null){
            base._ = _behavior.update(dt);
            if(_behavior.isComplete()){
                _behavior = null;
            }
        }
    }
	
    public void animate(float from, float to, float seconds, EaseFunction easing = null){
        easing = (easing == null) ? new EaseFunction(Ease.linear): easing;            
        _ = from;
        animateTo(to, seconds, easing);
    }
	
    public void animateTo(float to, float seconds, EaseFunction easing = null){
        easing = (easing == null) ? new EaseFunction(Ease.linear): easing;  
        behavior = new Tween(_value, to, seconds, easing);
    }
	
    public void animateBy(float by, float seconds, EaseFunction easing = null){
        easing = (easing == null) ? new EaseFunction(Ease.linear): easing;  
        // Example: a current value of 2 and by 3 tween from 2 to 5.
        behavior = new Tween(_value, _value + by, seconds, easing);
    }

  
    public void bindTo(Value<float> to, Binding.BindingFunction fn = null) {
        behavior = new Binding(to, fn);
    }
}
}
