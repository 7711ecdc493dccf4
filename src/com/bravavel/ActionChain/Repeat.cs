/*
 * Wraps an action and reports it finished only after the inner action has completed count times,
 * then resets the counter so the repeat can run again; it returns -1 while unfinished, and a count
 * of 0 finishes at once without running the action.
 */
using System;
using UnityEngine;


namespace com.bravavel.ActionChain
{
public class Repeat :  IAction, com.bravavel.util.IDisposable
{
    private IAction _action;
    private int _count;
    private int _remaining;
    /// <summary>
    /// repeat an action a number of times.
    /// </summary>
    /// <param name="action">Action.</param>
    /// <param name="count">Count.</param>
	public Repeat(IAction action, int count = -1)
	{
	   _action = action;
	   _count      = count;
	   _remaining = count;
	}
	
    public float update(float dt, GameObject actor)
    {
		if (_count == 0) return 0;
		
        float nDt = _action.update(dt, actor);
		// Completions count only for a positive count, so the default -1 never finishes. With
		// count 3, the first two completions return -1 and the third returns the inner result.
		if (_count > 0 && nDt >= 0)
		{	
	        if(-- _remaining == 0)
	        {
	           _remaining = _count;//reset the repeat count.
	           return nDt;
	        }	    
		}
		
		return -1;
    }

    public void dispose()
    {       
        if(_action is com.bravavel.util.IDisposable)
        {
            (_action as com.bravavel.util.IDisposable).dispose();
        }
    }    
} 
}
