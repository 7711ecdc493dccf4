/*
 * Action that moves a RectTransform by setting anchorMin and anchorMax to the same point. It steps
 * from the anchorMin found at the first update to the target over a set duration.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class MoveRect : IAction 
	{
		protected RectTransform _rect;
		protected Vector2 	_startVec;
		protected Vector2 	_endVec;
		protected Vector2	_dist;
		protected float		_duration;
		protected float		_elapsedTime;
	
		protected bool 		_bSetValues = true;

		public  MoveRect( GameObject go, float x, float y, float duration = 0 )
		{
			_rect = go.GetComponent<RectTransform>();
			_endVec = new Vector2(x, y);
			_duration = duration;
			_elapsedTime = 0;
		}

		public  float	update( float dt, GameObject actor )
		{
			if( _bSetValues )
			{
				_bSetValues = false;
				_startVec = new Vector2(_rect.anchorMin.x, _rect.anchorMin.y );
				// The start is captured only once, so later runs begin from the first run's start.
				_dist = _endVec - _startVec;
			}

			float t = 0;
			int retVal = -1;
			if( _elapsedTime + dt >= _duration )
			{
				// The last step lands exactly on the target, and the timer starts over so the move
				// can run again.
				t = 1;
				retVal = 0;
				_elapsedTime = 0;
			}
			else
			{
				_elapsedTime += dt;
				// From start (0,0) to target (1,0.5) over 2 s, 0.5 s in gives t 0.25 and the point
				// (0.25,0.125). The default duration of 0 jumps to the target on the first update.
				t = _elapsedTime / _duration;
			}
			
			Vector2 vec = _startVec + (_dist * t);
			_rect.anchorMin = vec;
			_rect.anchorMax = vec;
			return retVal;
		}
	}
}
