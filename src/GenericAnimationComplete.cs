/*
 * Relays the private aniTrigger and aniComplete methods, reachable only by calling them by name,
 * to two signals.
 */
using UnityEngine;
using com.bravavel.util;

public class GenericAnimationComplete : MonoBehaviour
{
	public Signal aniTriggerSignal = new Signal();
	public Signal aniCompleteSignal = new Signal();
	
	private void aniTrigger()
	{
		aniTriggerSignal.emit();
	}

	private void aniComplete()
	{
		aniCompleteSignal.emit();
	}
}
