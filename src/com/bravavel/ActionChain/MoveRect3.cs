/*
 * Action that moves a RectTransform's localPosition in a straight line to a target over a set
 * duration. The start point is read in the constructor, so any movement between construction and
 * the first update is overwritten.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class MoveRect3 : IAction 
	{
		protected RectTransform _rect;
		protected float 		_origX;
		protected float 		_origY;
		protected float 		_origZ;		
		protected float			_distX;
		protected float			_distY;
		protected float			_distZ;
		protected float			_duration;
		protected float			_elapsedTime;

		public  MoveRect3( GameObject go, float x, float y, float z, float duration )
		{
			_rect = go.GetComponent<RectTransform>();
			_origX = _rect.localPosition.x;
			_origY = _rect.localPosition.y;
			_origZ = _rect.localPosition.z;
			_distX = x - _origX;
			_distY = y - _origY;
			_distZ = z - _origZ;
			_duration = duration;
			_elapsedTime = 0;
		}

		public  float	update( float dt, GameObject actor )
		{
			float t = 0;
			int retVal = -1;
			if( _elapsedTime + dt >= _duration )
			{
				t = 1;
				retVal = 0;
				_elapsedTime = 0;
			}
			else
			{
				_elapsedTime += dt;
				// From (0,0,0) to (10,0,0) over 2 s, 0.5 s in gives t 0.25 and x 2.5. The final
				// step lands on the target and resets the timer.
				t = _elapsedTime / _duration;
			}
			
			_rect.localPosition = new Vector3(_origX + (_distX * t), _origY + (_distY * t), _origZ + (_distZ * t));
			return retVal;
		}
	}
}
