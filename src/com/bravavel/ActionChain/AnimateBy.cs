/*
 * Action that changes an AnimatedFloat by a fixed amount from the value it holds at the first
 * update. It installs a Tween as the value's behavior and finishes once the value's behavior is no
 * longer that tween.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class AnimateBy : IAction 
	{
		private com.bravavel.Animation.Tween	_tween = null;

		private com.bravavel.Animation.AnimatedFloat 	_value = null;
		private float						_by;
		private float						_seconds;
		private com.bravavel.Animation.EaseFunction	_easing;
		
		public  AnimateBy( com.bravavel.Animation.AnimatedFloat value, float by, float seconds, com.bravavel.Animation.EaseFunction easing = null )
		{
			_value = value;
			_by = by;
			_seconds = seconds;
			_easing = easing;
		}

		public  float	update( float dt, GameObject actor )
		{
			float val = -1;
		
			if( _tween == null )
			{
				_tween = new com.bravavel.Animation.Tween( _value._, _value._ + _by, _seconds, _easing );
				
				_value.behavior = _tween;
				
				// Only this first update advances the value here; later updates only check whether
				// the behavior has changed.
				_value.update( dt );
			}
			
			if( _value.behavior != _tween )
			{
				// val is the overshoot past the set time. With a 1 s tween, 1.1 s elapsed and dt
				// 0.25, val is 0.1 and the action returns 0.15. Clearing _tween lets a rerun start
				// from the new value.
				val = _tween.elapsed - _seconds;
				
				_tween = null;
				
				return ( val > 0 ) ? Mathf.Max(0f, dt - val ) : 0;
			}
			
			return val;
		}
	}
}
