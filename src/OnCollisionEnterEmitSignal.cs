using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Listens for a collision and dispatches a signal. 
/// </summary>
[RequireComponent(typeof(Collider))]
public class OnCollisionEnterEmitSignal : MonoBehaviour
{
    /// <summary>Signal dispatched on a 3d collision</summary>
    public Signal<Collision> OnCollisionSignal = new Signal<Collision>();

    /// <summary>
    /// Fires for trigger colliders, which is what RaycastLineDraw listens for.
    /// </summary>
    public Signal<Collider> OnTriggerSignal = new Signal<Collider>();

    /// <summary>
    /// Dispatches a signal if there was a 3d collision.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        OnCollisionSignal.emit(collision);
    }

    /// <summary>
    /// Dispatches a signal if a collider entered the trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        OnTriggerSignal.emit(other);
    }
}
