/*
 * Uses LeanTween to set m_behaviour.enabled to m_value after m_delay seconds, but completes at
 * once without waiting for the delay.
 */
using UnityEngine;

public class SetDelayBehaviourEnabledOnPlay : PlayAndComplete 
{
	public bool m_value = true;
	public MonoBehaviour m_behaviour;
	public float m_delay;
	
	public override void Play()
	{
		LeanTween.delayedCall(m_delay, delegate()
		    {
			m_behaviour.enabled = m_value;
		});
		this.Complete();
	}
}
