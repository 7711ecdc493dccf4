// Stands in for UnityEngine.Rigidbody: no physics simulation. Each fixed step a non-kinematic body
// takes the forces added since the last step, loses speed to drag, keeps the rest of its velocity
// and moves by it (gravity is not applied: with no ground to stop them, bodies would fall forever).
// Constraints freeze axes. MovePosition happens at the next fixed step, as in Unity.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// This is a field, unlike Unity's property, so rb.velocity.x = 1 changes the body here but
        /// is a compile error against Unity.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public float maxAngularVelocity = 7f;

        Vector3 m_velocityChange;
        Vector3 m_angularChange;
        bool m_hasMove, m_hasRotate, m_sleeping;
        Vector3 m_movePosition;
        Quaternion m_moveRotation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 position)
        {
            m_movePosition = position;
            m_hasMove = true;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_velocityChange += Change(force, mode);
            m_sleeping = false;
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (m_hasMove) { transform.position = m_movePosition; m_hasMove = false; }
            if (m_hasRotate) { transform.rotation = m_moveRotation; m_hasRotate = false; }
            if (isKinematic || m_sleeping)
            {
                m_velocityChange = m_angularChange = Vector3.zero;
                return;
            }
            velocity += m_velocityChange;
            angularVelocity += m_angularChange;
            m_velocityChange = m_angularChange = Vector3.zero;

            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;

            velocity *= Math.Max(0f, 1f - drag * dt);
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;

            if (velocity != Vector3.zero) transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
