/*
 * Sets the Animator bool parameter named m_parameter to m_value and completes in the same call.
 */
using UnityEngine;

public class SetAniBoolOnPlay : PlayAndComplete
{
	public Animator m_target;
	public string m_parameter = "Running";
	public bool m_value = true;
	
	public override void Play()
	{
		this.m_target.SetBool (this.m_parameter, this.m_value);
		this.Complete();
	}
}
