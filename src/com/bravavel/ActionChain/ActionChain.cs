/*
 * Runs IAction objects each frame until they finish. run wraps an action in a Handle and returns
 * it as a disposable. Update passes Time.deltaTime to each live action and drops it once it
 * returns zero or more or its handle has been disposed. stopAll disposes every handle, so the next
 * Update drops them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.bravavel.ActionChain {
    public class ActionChain : MonoBehaviour {
		/// <summary>
		/// Disposing a handle marks it removed, disposes the action if it is disposable, and clears
		/// the reference.
		/// </summary>
		protected class Handle : com.bravavel.util.IDisposable 
		{
			public IAction action;
			
			private bool _removed;
			
			public bool removed{ get { return _removed; } private set{ _removed = value; }}
			
			public Handle( IAction action )
			{
				removed = false;
				this.action = action;
			}
			
			public void	dispose()
			{
				removed = true;
				if( action is com.bravavel.util.IDisposable )
				{
					(action as com.bravavel.util.IDisposable).dispose();
				}
				
				action = null;
			}
		}
		
		private List<Handle> _handles;
		
		public 	ActionChain()
		{
			_handles = new List<Handle>();
		}
		
		public com.bravavel.util.IDisposable run( IAction action )
		{
			Handle handle = new Handle( action);
			
			_handles.Add( handle );
			
			return handle;
		}
		
		public void	stopAll()
		{
			for( int i = 0; i < _handles.Count; ++i )
			{
				_handles[i].dispose();
			}
		}
		
        public void Update () 
		{
			float deltaTime = Time.deltaTime;
			
			int i = 0;
			while( i < _handles.Count )
			{
				Handle handle =_handles[i];
				
				// removed is checked first, so the null action of a disposed handle is never
				// called. i only advances when nothing is removed, so no entry is skipped.
				if( handle.removed || handle.action.update( deltaTime, gameObject ) >= 0 )
				{
					_handles.RemoveAt(i );
				}
				else
				{
					++i;
				}
			}
		}
    }
}
