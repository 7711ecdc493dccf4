/*
 * Animator state behaviour that moves the animator's transform to the world position m_value on
 * entering or exiting its state, as m_transition picks.
 */
using UnityEngine;

public class SetPositionOnTransition : StateMachineBehaviour 
{
	public AnimatorTransitions m_transition;

	public Vector3 m_value;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Enter)
		{
			animator.transform.position = m_value;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Exit)
		{
			animator.transform.position = m_value;
		}
	}
}
