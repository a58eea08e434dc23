// Stand-in for UnityEngine.Rigidbody, ForceMode, CollisionDetectionMode, Joint, CharacterJoint and
// SoftJointLimit. Each fixed step a non-kinematic body takes its forces and gravity into its velocity
// and moves; its non-trigger colliders stop at a contact and the velocity drops to zero (no bounce,
// no rotation). Joints do not simulate: a body joined to a connectedBody is carried by the hierarchy.
// The animator stand-in has no pose to drive a ragdoll bone back, so a child body made kinematic
// again returns to the local pose it had when it was made dynamic.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        internal Vector3 m_Velocity, m_Force, m_Impulse;
        bool m_Kinematic, m_PoseSaved;
        Vector3 m_SavedPosition;
        Quaternion m_SavedRotation;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public bool isKinematic
        {
            get => m_Kinematic;
            set
            {
                if (m_Kinematic == value) return;
                m_Kinematic = value;
                if (transform.parent == null) return;
                if (!value)
                {
                    m_SavedPosition = transform.localPosition;
                    m_SavedRotation = transform.localRotation;
                    m_PoseSaved = true;
                }
                else if (m_PoseSaved)
                {
                    transform.localPosition = m_SavedPosition;
                    transform.localRotation = m_SavedRotation;
                    m_PoseSaved = false;
                    m_Velocity = Vector3.zero;
                }
            }
        }

        /// <summary>Applied at the next fixed step: Force and Acceleration over the step, Impulse and VelocityChange at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_Kinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * mass; break;
                case ForceMode.Impulse: m_Impulse += force; break;
                case ForceMode.VelocityChange: m_Impulse += force * mass; break;
            }
        }

        internal bool IsJointed
        {
            get
            {
                Joint j = GetComponent<Joint>();
                return j != null && j.connectedBody != null;
            }
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            PhysicsWorld.Add(this);
        }

        internal override void OnDestroyInternal()
        {
            base.OnDestroyInternal();
            PhysicsWorld.Remove(this);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class CharacterJoint : Joint
    {
        public SoftJointLimit lowTwistLimit { get; set; }
        public SoftJointLimit highTwistLimit { get; set; }
        public SoftJointLimit swing1Limit { get; set; }
        public SoftJointLimit swing2Limit { get; set; }
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }
}
