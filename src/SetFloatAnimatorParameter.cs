/*
 * Animator state behaviour that sets a float parameter on entering or exiting its state, as
 * m_transition picks. The value is either m_value or a random value between m_min and m_max.
 */
using UnityEngine;

public class SetFloatAnimatorParameter : StateMachineBehaviour 
{
	public AnimatorTransitions m_transition;

	public string m_parameterName;
	public float m_value;

	public bool m_random = false;
	public float m_min = 0.9f;
	public float m_max = 1.1f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Enter)
		{
			AssignValue(animator);
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Exit)
		{
			AssignValue(animator);
		}
	}

	private void AssignValue(Animator animator)
	{
		if(!m_random)
		{
			animator.SetFloat(m_parameterName, m_value);
		}
		else
		{
			// Random.Range on floats includes both ends, so the default range gives values from
			// 0.9 to 1.1.
			animator.SetFloat(m_parameterName, Random.Range(m_min, m_max));
		}
	}
}
