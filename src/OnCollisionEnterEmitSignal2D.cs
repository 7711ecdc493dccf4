using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Listens for a collision and dispatches a signal. 
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class OnCollisionEnterEmitSignal2D : MonoBehaviour
{
    public List<Collider2D> m_colliders;

    /// <summary>Signal dispatched on a collision with one of the listed colliders</summary>
    public Signal<Collision2D> OnCollisionSignal = new Signal<Collision2D>();

    /// <summary>
    /// Dispatches a signal if there was a 2d collision with one of the listed colliders.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Collisions with colliders not in the list are ignored, so an empty list never emits.
        if ( m_colliders.Any(c => c == collision.collider))
        {
            OnCollisionSignal.emit(collision);
        }
    }
}
