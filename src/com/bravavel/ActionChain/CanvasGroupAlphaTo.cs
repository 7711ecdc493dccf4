/*
 * Action that fades a CanvasGroup's alpha toward a target over a set duration by adding a share of
 * the full change each frame.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class CanvasGroupAlphaTo : IAction 
	{
		protected CanvasGroup	_canvasGroup;
		protected float			_alphaRange = 0f;
		protected float			_duration = 0f;
		protected float			_elapsedTime = 0f;
		protected float 		_toAlpha = 0f;
	
		protected bool			_bSetValues = true;
	
		public  CanvasGroupAlphaTo( GameObject go, float toAlpha, float duration )
		{
			_canvasGroup = go.GetComponent<CanvasGroup>();
			_duration = duration;
			_elapsedTime = 0;
			_toAlpha = toAlpha;
		}

		public  float	update( float dt, GameObject actor )
		{
			if( _bSetValues )
			{
				_bSetValues = false;
				// The range comes from the alpha at the first update only; later runs reuse that
				// same range.
				_alphaRange = _toAlpha - _canvasGroup.alpha;
			}

			float t = 0;
			int retVal = -1;
			if( _elapsedTime + dt >= _duration )
			{
				// The last step adds only the share not yet applied. Fading from 0 to 1 over 1 s
				// in 0.4 s frames gives 0.4, then 0.8, then adds 0.2 to land on 1. A zero duration
				// jumps in one step.
				t = _duration > 0 ? (_duration - _elapsedTime) / _duration : 1;
				retVal = 0;
				_elapsedTime = 0;
			}
			else
			{
				_elapsedTime += dt;
				t = dt / _duration;
			}
			
			_canvasGroup.alpha += _alphaRange * t;
			
			return retVal;
		}
	}
}
