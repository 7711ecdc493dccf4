/*
 * Action that drives an existing LeanTween tween from an action chain. The tween is paused in the
 * constructor and runs only while update receives a positive dt. Its completion callback marks the
 * action done, the next update returns 0, and the update after that rewinds the tween for another
 * run.
 */
using UnityEngine;
using com.bravavel.util;

namespace com.bravavel.ActionChain	
{
	public class PlayLTween : IAction, com.bravavel.util.IDisposable
	{
		private LTDescr		_leanTweenDescr;
		private bool		_complete = false;
		
		private Value<bool> _paused;

		private bool _reset = true;
		
		private int _totalLoopCount = 1;

		public 	PlayLTween( LTDescr leanTweenDesc )
		{
			// The flag starts true to match the pause applied next. onPausedChange pauses the
			// tween for true and resumes it for false.
			_paused = new Value<bool>( true, onPausedChange );
			_leanTweenDescr = leanTweenDesc;
			_leanTweenDescr.pause();
			_totalLoopCount = _leanTweenDescr.loopCount;

			// On completion the tween is paused, passed is set to the full time, and the flag that
			// update checks is set.
			_leanTweenDescr.setOnComplete( () => { _paused._ = true; _leanTweenDescr.passed = _leanTweenDescr.time; _complete = true; } );
		}

		public float update( float dt, GameObject actor )
		{
			if( _complete )
			{
				_complete = false;
				_reset = true;
				return 0f;
			}

			if( _reset )
			{
				_leanTweenDescr.passed = 0f;
				// Restores the loop count captured in the constructor, so every run loops the same
				// number of times.
				_leanTweenDescr.loopCount = _totalLoopCount;
				_leanTweenDescr.toggle = true;
				_reset = false;
			}

			// A dt of zero or less pauses the tween; the next positive dt resumes it.
			if( _paused._ == false && dt <= 0 )
			{
				_paused._ = true;
			}
			else if( _paused._ == true && dt > 0 )
			{
				_paused._ = false;
			}

			return -1;
		}
	
		private void	onPausedChange( bool bNewVal, bool bOldVal )
		{
			if( bNewVal == true )
			{
				_leanTweenDescr.pause();
			}
			else
			{
				_leanTweenDescr.resume();
			}
		}
		
		public void	dispose()
		{
			_leanTweenDescr.cancel();
		}
	}
}
