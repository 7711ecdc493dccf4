/*
 * Action that updates all its child actions every frame and finishes once every one of them has
 * finished. Finished children move from _runningActions to _completedActions. When the group
 * completes, the completed list becomes the running list, so the whole group can run again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.bravavel.ActionChain	
{
	public class Parallel : IAction, com.bravavel.util.IDisposable
	{
		private List<IAction> 	_runningActions;
		private List<IAction> 	_completedActions;

		public 	Parallel( params IAction[] actions )
		{
			_completedActions = new List<IAction>();
			_runningActions = (actions == null || actions.Length == 0) ? new List<IAction>() : new List<IAction>( actions );
		}
		
		public void	add( IAction action )
		{
			_runningActions.Add( action );
		}

		public bool remove(IAction action)
		{
			int index = _runningActions.IndexOf(action);
			
			if( index < 0 )
			{
				// An action that has already finished is looked for in the completed list instead.
				return _completedActions.Remove(action);
			}
			
			// The slot is set to null rather than removed, so update skips it without shifting
			// later entries.
			_runningActions[ index ] = null;

			return true;
		}
		
		public void	removeAll()
		{
			_runningActions = new List<IAction>();
			_completedActions = new List<IAction>();
		}
		
		public  float	update( float dt, GameObject actor )
		{
			// Stays true only if no child returned below zero this frame, so an empty group
			// finishes at once with 0.
			bool completed = true;
			float remaining = 0;

			for( int i = 0; i < _runningActions.Count; ++i )
			{
				IAction action = _runningActions[i];
				if( action != null )
				{
					float actionRemaining = action.update( dt, actor );

					if( actionRemaining >= 0 )
					{
						_runningActions[ i ] = null;
						_completedActions.Add( action );

						// The group returns the largest child result from the final frame:
						// children returning 0.02 and 0.05 give 0.05.
						if( actionRemaining > remaining )
						{
							remaining = actionRemaining;
						}
					}
					else
					{
						completed = false;
					}
				}
			}
			
			if( completed == true )
			{
				// On the next run the children come back in the order they finished, and any
				// nulled slots are left behind.
				_runningActions = _completedActions;
				_completedActions = new List<IAction>();
				
				return remaining;
			}
			
			return -1;
		}
		
		/// <summary>
		/// Disposes the actions still running and those that finished this round.
		/// </summary>
		public void dispose()
		{
			foreach( IAction action in System.Linq.Enumerable.Concat( _runningActions, _completedActions ) )
			{
				if( action is com.bravavel.util.IDisposable )
				{
					(action as com.bravavel.util.IDisposable).dispose();
				}
			}
		}
	}
}
