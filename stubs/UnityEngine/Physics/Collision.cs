// Stands in for UnityEngine.Collision, Collision2D and their contact points: what
// OnCollisionEnter(2D) receives. The host builds them (the constructors taking the other collider
// are host entries, not Unity API) and delivers them with Host.Send.
namespace UnityEngine
{
    public struct ContactPoint
    {
    }

    public struct ContactPoint2D
    {
    }

    public class Collision
    {
        public Collision() { contacts = new ContactPoint[0]; }

        /// <summary>Host entry, not Unity API: a collision with the given other collider.</summary>
        public Collision(Collider other, Vector3 relativeVelocity = default(Vector3), params ContactPoint[] contacts)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint[0];
        }

        /// <summary>The other collider.</summary>
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collision2D
    {
        public Collision2D() { contacts = new ContactPoint2D[0]; }

        /// <summary>Host entry, not Unity API: a collision with the given other collider.</summary>
        public Collision2D(Collider2D other, Vector2 relativeVelocity = default(Vector2), params ContactPoint2D[] contacts)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint2D[0];
        }

        /// <summary>The other collider.</summary>
        public Collider2D collider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public ContactPoint2D[] contacts { get; set; }
    }
}
