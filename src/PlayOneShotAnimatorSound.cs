using UnityEngine;

/// <summary>
/// Plays a clip through a tagged scene audio source when this animator state is entered or exited,
/// chosen by m_transition.
/// </summary>
public class PlayOneShotAnimatorSound : StateMachineBehaviour
{
	public AnimatorTransitions m_transition;
	public AudioClip m_audioClip;
	public string m_audioSourceTag = "GenericAudioSource";
	
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The tagged source is looked up on every entry; with no tagged object or no AudioSource
		// on it, this throws.
		if(m_transition == AnimatorTransitions.Enter)
			GameObject.FindGameObjectWithTag(m_audioSourceTag).GetComponent<AudioSource>().PlayOneShot(m_audioClip);
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(m_transition == AnimatorTransitions.Exit)
			GameObject.FindGameObjectWithTag(m_audioSourceTag).GetComponent<AudioSource>().PlayOneShot(m_audioClip);
	}
}
