/*
 * Activates or deactivates m_gameObject according to m_value, then completes at once.
 */
using UnityEngine;

public class SetGameObjectActiveOnPlay : PlayAndComplete
{
	public bool m_value = true;
	public GameObject m_gameObject;
	
	public override void Play()
	{
		this.m_gameObject.SetActive(this.m_value);
		this.Complete();
	}
}
