/*
 * On any collision, optionally zeroes the assigned rigidbody's velocity, then applies a fixed
 * force in the chosen mode.
 */
using UnityEngine;

public class ApplyForceOnCollision : MonoBehaviour 
{
    public Rigidbody m_rigidbody;
    public Vector3 m_force;
    public bool m_resetPriorVelocity;
    public ForceMode m_forceMode = ForceMode.Impulse;

    private void OnCollisionEnter( Collision collision )
    {
        if ( m_rigidbody == null ) return;

        if (m_resetPriorVelocity)
        {
            // Zeroing first makes the push independent of any prior motion.
            m_rigidbody.velocity = Vector3.zero;
        }
        
        m_rigidbody.AddForce( m_force, m_forceMode ); 
    }
}
