using UnityEngine;
using com.bravavel.util;

/// <summary>
/// When OnTriggerExit is called, we emit our OnTriggerSignal.
/// </summary>
[RequireComponent(typeof(Collider))]
public class OnTriggerExitEmitSignal : MonoBehaviour
{
	/// <summary>
	/// Emitted when OnTriggerExit is called.
	/// </summary>
	public Signal<Collider> OnTriggerSignal = new Signal<Collider>();

	/// <summary>
	/// Emits for any collider leaving the trigger; listeners do their own filtering.
	/// </summary>
	void OnTriggerExit(Collider collider)
	{
		OnTriggerSignal.emit (collider);
	}
}
