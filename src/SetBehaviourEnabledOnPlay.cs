/*
 * Sets m_behaviour's enabled flag to m_value, then completes at once.
 */
using UnityEngine;

public class SetBehaviourEnabledOnPlay : PlayAndComplete
{
	public bool m_value = true;
	public MonoBehaviour m_behaviour;
	
	public override void Play()
	{
		this.m_behaviour.enabled = m_value;
		this.Complete();
	}
}
