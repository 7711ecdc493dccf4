/*
 * Waits until the dt values it receives add up to a set number of seconds, then finishes and
 * resets so it can run again.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class Delay : IAction 
	{
		private float _duration;
		private float _elapsed;
		
		public  Delay( float seconds )
		{
			_duration = seconds;
			
			_elapsed = 0;
		}

		public  float	update( float dt, GameObject actor )
		{
			_elapsed += dt;
			
			if( _elapsed >= _duration )
			{
				float spill = _elapsed - _duration;

				_elapsed = 0;

				// Returns the part of dt used to finish: a 1 s delay at 0.9 elapsed with dt 0.3
				// returns 0.1.
				return dt - spill;
			}
			
			return -1;
		}
	}
}
