/*
 * Action that starts an Animator state from its beginning on the first update. It finishes once
 * that layer is no longer in the state or has played it through.
 */
using UnityEngine;

namespace com.bravavel.ActionChain	
{
	public class PlayAnimation : IAction 
	{
		private Animator _animator;
		private string _sAnimationName;
		private int _nLayerIndex;
		
		private bool _started;
		
		public 	PlayAnimation( Animator animator, string sAnimName, int nLayerIndex = 0 )
		{
			_animator = animator;
			_sAnimationName = sAnimName;
			_nLayerIndex = nLayerIndex;
		}
		
		public  float	update( float dt, GameObject actor )
		{
			if(!_started)
			{
				_animator.Play(_sAnimationName, _nLayerIndex, 0);
				_started = true;
			}
			else
			{
				AnimatorStateInfo ai = _animator.GetCurrentAnimatorStateInfo(_nLayerIndex);
				// normalizedTime reaches 1 at the end of the first pass, so a looping state also
				// finishes after one pass. Resetting _started lets the action run again.
				if(!ai.IsName(_sAnimationName) || ai.normalizedTime >= 1.0f)
				{
					_started = false;
					return 0;
				}
			}

			return -1;
		}
	}
}
