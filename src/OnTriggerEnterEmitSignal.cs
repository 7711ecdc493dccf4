/*
 * Re-emits trigger entries as signals: OnTriggerSignal carries the entering collider and
 * OnTriggerExtraSignal also carries this object's own collider. An empty m_colliders list lets
 * every collider through; otherwise only colliders in the list are reported.
 */
using UnityEngine;
using com.bravavel.util;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class OnTriggerEnterEmitSignal : MonoBehaviour 
{
    public Signal<Collider> OnTriggerSignal = new Signal<Collider>();
    public Signal<Collider, Collider> OnTriggerExtraSignal = new Signal<Collider, Collider>();

    public List<Collider> m_colliders = new List<Collider>();

    void OnTriggerEnter(Collider collider)
    {
        if (m_colliders.Count > 0)
        {
            if (m_colliders.Contains(collider))
            {
                OnTriggerSignal.emit(collider);
                OnTriggerExtraSignal.emit(collider, GetComponent<Collider>());
            }
        }
        else
        {
            OnTriggerSignal.emit(collider);
            OnTriggerExtraSignal.emit(collider, GetComponent<Collider>());
        }
    }
}
