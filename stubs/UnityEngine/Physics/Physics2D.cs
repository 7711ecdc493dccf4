// Stands in for UnityEngine's 2D physics components: Collider2D and its shapes, Rigidbody2D
// (moves by its velocity each fixed step, like Rigidbody; no gravity, no contacts) and the 2D
// joints (settings only).
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector2 half = LocalSize * 0.5f;
                var b = new Bounds(t.TransformPoint(offset), Vector3.zero);
                for (int i = 0; i < 4; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, 0f);
                    b.Encapsulate(t.TransformPoint((Vector3)offset + corner));
                }
                return b;
            }
        }

        /// <summary>
        /// This tests the world bounding box, so for a rotated box collider, points in the gaps
        /// between the box and its bounds count as inside; Unity tests the collider's actual shape.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize { get { return size; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        Vector2 m_velocityChange;
        float m_angularChange;
        bool m_hasMove, m_hasRotate, m_sleeping;
        Vector2 m_movePosition;
        float m_moveRotation;

        /// <summary>Unity 5.0's name for freezeRotation.</summary>
        public bool fixedAngle
        {
            get { return freezeRotation; }
            set { freezeRotation = value; }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                if (value) constraints |= RigidbodyConstraints2D.FreezeRotation;
                else constraints &= ~RigidbodyConstraints2D.FreezeRotation;
            }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Rotation about z, in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float m = mass > 0f ? mass : 1f;
            m_velocityChange += mode == ForceMode2D.Force ? force / m * Time.fixedDeltaTime : force / m;
            m_sleeping = false;
        }

        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (m_hasMove) { position = m_movePosition; m_hasMove = false; }
            if (m_hasRotate) { rotation = m_moveRotation; m_hasRotate = false; }
            // A kinematic body stops here without moving, whereas Unity moves a kinematic
            // Rigidbody2D by its velocity on each step.
            if (isKinematic || !simulated || m_sleeping)
            {
                m_velocityChange = Vector2.zero;
                m_angularChange = 0f;
                return;
            }
            velocity += m_velocityChange;
            angularVelocity += m_angularChange;
            m_velocityChange = Vector2.zero;
            m_angularChange = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
            if (freezeRotation) angularVelocity = 0f;
            // Drag scales velocity by 1 - drag*dt, floored at 0, whereas Unity's 2D physics
            // divides by 1 + drag*dt: drag 10 at dt 0.02 leaves 0.8 here against about 0.83 in
            // Unity.
            velocity *= Math.Max(0f, 1f - drag * dt);
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) rotation = rotation + angularVelocity * dt;
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits;
    }
}
