// Stand-in for UnityEngine.CharacterController and CollisionFlags: an upright capsule collider that
// Move slides along walls, steps over low obstacles and stops on what is below it (isGrounded).
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        CollisionFlags m_Flags;
        Vector3 m_Velocity, m_Center;
        float m_FallSpeed, m_Radius = 0.5f, m_Height = 2f;

        public Vector3 center { get => m_Center; set { m_Center = value; m_Version++; } }
        public float radius { get => m_Radius; set { m_Radius = value; m_Version++; } }
        public float height { get => m_Height; set { m_Height = value; m_Version++; } }
        public bool detectCollisions { get; set; } = true;

        /// <summary>The displacement of the last Move over the frame's time.</summary>
        public Vector3 velocity => m_Velocity;

        /// <summary>Whether the last Move ended touching something below.</summary>
        public bool isGrounded => (m_Flags & CollisionFlags.Below) != 0;

        /// <summary>Moves by motion, blocked by non-trigger colliders (not those on this object and its children).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!PhysicsWorld.Usable(this)) return CollisionFlags.None;
            Vector3 start = transform.position;
            m_Flags = PhysicsWorld.MoveController(this, motion, isGrounded);
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
            return m_Flags;
        }

        /// <summary>Moves at speed (metres per second, y ignored) with gravity that builds up while not grounded.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            if (isGrounded) m_FallSpeed = 0f;
            m_FallSpeed += Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, m_FallSpeed * dt, speed.z * dt));
            if (isGrounded) m_FallSpeed = 0f;
            return isGrounded;
        }

        /// <summary>The capsule stays upright whatever the rotation; radius scales with the larger of x and z.</summary>
        internal override Vector3 Anchor => m_Center;

        internal override bool BuildShape(Vector3 c, Quaternion rotation, Vector3 s, out Shape shape)
        {
            float r = m_Radius * MaxAbs(s.x, s.z), half = Math.Max(m_Height * Abs(s.y) * 0.5f - r, 0f);
            shape = Shape.Round(c + Vector3.down * half, c + Vector3.up * half, r);
            return true;
        }
    }
}
