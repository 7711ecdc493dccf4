/*
 * Animator state behaviour that turns the animator's transform by the Euler offset m_value on
 * entering or exiting its state, as m_transition picks. The offset is added to the current angles,
 * so each pass turns further: (0,90,0) applied twice turns 180 degrees.
 */
using UnityEngine;

public class SetRotationOnTransition : StateMachineBehaviour 
{
	public AnimatorTransitions m_transition;

	public Vector3 m_value;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Enter)
		{
			animator.transform.rotation = Quaternion.Euler(animator.transform.rotation.eulerAngles + m_value);
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Exit)
		{
			animator.transform.rotation = Quaternion.Euler(animator.transform.rotation.eulerAngles + m_value);
		}
	}
}
