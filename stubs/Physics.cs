// Stand-in for Unity's 2D physics components: they keep what the scripts set. A Rigidbody2D moves
// its object by its velocity each fixed step and by MovePosition; there is no gravity or collision
// solver (the host delivers trigger and collision messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody2D.Step, which World.Frame calls for each body of an active object after every
    /// FixedUpdate pass, puts the body at a pending MovePosition target or else moves it by
    /// velocity on unfrozen axes, then turns it by angularVelocity unless rotation is frozen.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public float gravityScale { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1;
        public RigidbodyConstraints2D constraints { get; set; }
        public bool fixedAngle
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public Vector2 position => transform.position;

        [NonSerialized] Vector2? m_MoveTarget;

        public void MovePosition(Vector2 target) => m_MoveTarget = target;
        /// <summary>
        /// The velocity changes at once here, while Unity applies a force during the next physics
        /// step.
        /// </summary>
        public void AddForce(Vector2 force) { if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * Time.fixedDeltaTime; }
        public void AddTorque(float torque) { if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque / mass * Time.fixedDeltaTime; }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { m_MoveTarget = null; return; }
            Vector3 p = transform.position;
            if (m_MoveTarget.HasValue) { p.x = m_MoveTarget.Value.x; p.y = m_MoveTarget.Value.y; m_MoveTarget = null; }
            else
            {
                if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0) p.x += velocity.x * dt;
                if ((constraints & RigidbodyConstraints2D.FreezePositionY) == 0) p.y += velocity.y * dt;
            }
            transform.position = p;
            if (!fixedAngle && angularVelocity != 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class WheelJoint2D : Behaviour { }

    public class Collision2D
    {
        /// <summary>Host side: a contact with the other collider at a relative velocity.</summary>
        public Collision2D(Collider2D other, Vector2 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector2 relativeVelocity { get; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> s_Ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (ignore) { s_Ignored.Add((a, b)); s_Ignored.Add((b, a)); }
            else { s_Ignored.Remove((a, b)); s_Ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => s_Ignored.Contains((a, b));
    }
}
