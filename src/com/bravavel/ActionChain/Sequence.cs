using System;
using System.Collections.Generic;
using UnityEngine;


namespace com.bravavel.ActionChain
{
/// <summary>
/// Runs its actions one after another, giving each the time left in the frame, and wraps to the
/// first after the last.
/// </summary>
public class Sequence :  IAction, com.bravavel.util.IDisposable
{
    private List<IAction> _runningActions;
    private int _idx;   
    /// <summary>
    /// create a sequence of actions.  
    /// </summary>
    /// <param name="actions">Actions.</param>
	public Sequence(params IAction[] actions)
	{
	   _idx = 0;
	   _runningActions = (null != actions && actions.Length > 0) ? new List<IAction>(actions) : new List<IAction>();
	}
	
	/// <summary>
	/// Add the action.
	/// </summary>
	/// <param name="action">The action to add.</param>
	public void add(IAction action)
	{
	    _runningActions.Add(action);
	}
	
	/// <summary>
	/// Removes the specified action.
	/// </summary>
	/// <param name="action">The action.</param>
	public bool remove(IAction action)
	{
	     int idx = _runningActions.IndexOf(action);
		 if (idx < 0) return false;
		 
		 // Nulls the slot rather than removing it, so indices and _idx stay valid. Null slots are
		 // skipped in update.
		 _runningActions[idx] = null;
		 return true;
	}
	
	/// <summary>
	/// Removes the alll actions.
	/// </summary>
	public void removeAll()
	{
		// Restart from the first slot so _idx never points past the new empty list.
		_idx = 0;
		_runningActions = new List<IAction>();
	}
	
    public float update(float dt, GameObject actor)
    {
		if (_runningActions.Count == 0) return 0;
		
		float nUsedDt = 0f;	
		// Several short actions can finish in one frame. Each gets dt minus the time already used:
		// with dt 0.1, if the first uses 0.03, the second gets 0.07.
		while(true)
		{
		    IAction action = _runningActions[_idx];
			// Acts as an if; a null slot falls through to advancing _idx.
			while (null != action)
			{
			    float nDt = action.update(dt - nUsedDt, actor);
				if (nDt < 0) return -1;//current running action is not complete.
								
				nUsedDt += nDt;//how much seconds used by current running action.	
				break;
			}
			
            // Passing the end resets to the first action and returns the time used this frame,
            // which marks the sequence complete.
            if(++_idx >= _runningActions.Count){
                _idx = 0;
                break;
            }
			
			// Once the frame's time is spent, the remaining actions start next frame.
			if (nUsedDt > dt) return -1;			
		}
        return nUsedDt;
    }

    public void dispose()
    {	
        foreach(IAction action in _runningActions) {
            if(action is com.bravavel.util.IDisposable) {
                (action as com.bravavel.util.IDisposable).dispose();
            }
        }
    }    
} 
}
