/*
 * Action that animates an AnimatedFloat to a fixed target over a set time, starting from the value
 * it holds at the first update. It installs a Tween as the value's behavior and finishes once
 * another behavior has replaced it.
 */
using System;

namespace com.bravavel.ActionChain	
{
	public class AnimateTo : IAction 
	{
		private com.bravavel.Animation.Tween	_tween = null;

		private com.bravavel.Animation.AnimatedFloat 	_value = null;
		private float						_to;
		private float						_seconds;
		private com.bravavel.Animation.EaseFunction	_easing;
		
		public  AnimateTo( com.bravavel.Animation.AnimatedFloat value, float to, float seconds, com.bravavel.Animation.EaseFunction easing = null )
		{
			_value = value;
			_to = to;
			_seconds = seconds;
			_easing = easing;
		}

		public  float	update( float dt, UnityEngine.GameObject actor )
		{
			float val;
		
			if( _tween == null )
			{
				_tween = new com.bravavel.Animation.Tween( _value._, _to, _seconds, _easing );
				
				_value.behavior = _tween;
				
				_value.update( dt );
			}
			
			if( _value.behavior != _tween )
			{
				// The result is dt minus the overshoot, clamped at zero, or zero when there is no
				// overshoot. With seconds 2, elapsed 2.05 and dt 0.1, the action returns 0.05.
				val = _tween.elapsed - _seconds;
				
				_tween = null;
				
				return ( val > 0 ) ? Math.Max(0f, dt - val ) : 0;
			}
			
			return -1;
		}
	}
}
