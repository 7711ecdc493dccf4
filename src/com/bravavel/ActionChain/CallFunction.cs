/*
 * Action that calls a delegate on each update and finishes at once, returning zero.
 */
using System;

namespace com.bravavel.ActionChain	
{
	public class CallFunction : IAction 
	{
		private Action	_fn;
		
		public  CallFunction( Action fn )
		{
			_fn = fn;
		}

		public  float	update( float dt, UnityEngine.GameObject actor )
		{
			_fn();
			
			return 0;
		}
	}
}
