/*
 * Action that updates its child actions in order each frame and finishes as soon as one of them
 * finishes, returning that child's result. Children after the finishing one are not updated that
 * frame, and the rest stay where they stopped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.bravavel.ActionChain	
{
	public class FirstOf : IAction 
	{
		private List<IAction>	_runningActions;

		public 	FirstOf( params IAction[] actions )
		{
			_runningActions = (actions == null || actions.Length == 0) ? new List<IAction>() : new List<IAction>( actions );
		}
		
		public void	add( IAction action )
		{
			_runningActions.Add( action );
		}

		public bool	remove(IAction action)
		{
			int index = _runningActions.IndexOf(action);
			
			if( index < 0 )
			{
				return false;
			}
			
			// The slot is set to null rather than removed, and update skips null entries.
			_runningActions[ index ] = null;

			return true;
		}
		
		public void	removeAll()
		{
			_runningActions = new List<IAction>();
		}
		
		public  float	update( float dt, GameObject actor )
		{
			foreach( IAction action in _runningActions )
			{
				if( action != null )
				{
					float remaining = action.update( dt, actor );

					if( remaining >= 0 )
					{
						return remaining;
					}
				}
			}
			
			// With no children, or only nulled ones, the action never finishes.
			return -1;
		}
	}
}
