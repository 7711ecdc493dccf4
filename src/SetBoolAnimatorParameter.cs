/*
 * Animator state behaviour that sets a bool parameter to m_value when its state is entered, or
 * when it is exited if m_transition is Exit. Any other m_transition value does nothing.
 */
using UnityEngine;

public class SetBoolAnimatorParameter : StateMachineBehaviour 
{
	public AnimatorTransitions m_transition;

	public string m_parameterName;
	public bool m_value;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Enter)
		{
			animator.SetBool(m_parameterName, m_value);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Exit)
		{
			animator.SetBool(m_parameterName, m_value);
		}
	}
}
