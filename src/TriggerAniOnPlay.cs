using UnityEngine;

public class TriggerAniOnPlay : PlayAndComplete
{
	public Animator m_target;
	public string m_trigger = "TakeOff";
	
	public override void Play()
	{
		// With no target this only logs the object's path and completes without a trigger.
		if (m_target == null)
		{
			Debug.Log ("ERROR FOUND");
			if (transform.parent != null)
			{
				Debug.Log(transform.parent.name + ", "  + name);
			}
			else
			{
				Debug.Log(name);
			}
		}
		else
		{
			// The trigger name must match a trigger on the Animator.
			this.m_target.SetTrigger (this.m_trigger);
		}
		this.Complete();
	}
}
