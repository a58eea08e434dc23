// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial:
// components whose world shape (under the transform's position, rotation and lossy scale) the queries test.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        PhysicMaterial m_Material;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The collider's own material; with none set, an instance of the default one.</summary>
        public PhysicMaterial material
        {
            get => m_Material ?? (m_Material = new PhysicMaterial("Default (Instance)"));
            set => m_Material = value;
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The world axis-aligned box around the shape; empty when disabled or inactive.</summary>
        public Bounds bounds => Live(out _, out Bounds b) ? b : new Bounds();

        // The world shape, kept while the collider's world pose and settings stay the same.
        internal int m_Version;
        int m_KeyVersion = -1;
        Vector3 m_KeyAnchor, m_KeyScale;
        Quaternion m_KeyRotation;
        Shape m_Shape;
        Bounds m_Bounds;
        bool m_HasShape;

        /// <summary>The point of the object's space the shape is placed around (the centre).</summary>
        internal virtual Vector3 Anchor => Vector3.zero;

        /// <summary>The shape from the anchor's world position and the object's world rotation and lossy scale.</summary>
        internal virtual bool BuildShape(Vector3 anchor, Quaternion rotation, Vector3 scale, out Shape shape) { shape = default; return false; }
        internal virtual Bounds WorldBounds(in Shape shape) => shape.Bounds;
        internal virtual bool Cacheable => true;

        /// <summary>Whether the collider counts (enabled, on an active object) and has a shape; gives its shape and bounds.</summary>
        internal bool Live(out Shape shape, out Bounds worldBounds)
        {
            shape = default; worldBounds = default;
            GameObject go = gameObject;
            if (m_Destroyed || !enabled || go == null || go.m_Destroyed || go.m_IsAsset) return false;
            Vector3 p = Anchor, s = Vector3.one;
            Quaternion r = Quaternion.identity;
            for (Transform a = go.transform; a != null; a = a.m_Parent)
            {
                if (!a.gameObject.m_ActiveSelf) return false;
                Quaternion lr = a.localRotation;
                Vector3 ls = a.localScale;
                p = a.localPosition + lr * new Vector3(ls.x * p.x, ls.y * p.y, ls.z * p.z);
                r = lr * r;
                s = new Vector3(ls.x * s.x, ls.y * s.y, ls.z * s.z);
            }
            if (!Cacheable || m_KeyVersion != m_Version || !Same(p, m_KeyAnchor) || !Same(s, m_KeyScale)
                || r.x != m_KeyRotation.x || r.y != m_KeyRotation.y || r.z != m_KeyRotation.z || r.w != m_KeyRotation.w)
            {
                m_HasShape = BuildShape(p, r, s, out m_Shape);
                if (m_HasShape) m_Bounds = WorldBounds(m_Shape);
                m_KeyVersion = m_Version; m_KeyAnchor = p; m_KeyScale = s; m_KeyRotation = r;
            }
            shape = m_Shape;
            worldBounds = m_Bounds;
            return m_HasShape;
        }

        static bool Same(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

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

        internal static float Abs(float v) => Math.Abs(v);
        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        public Vector3 size { get => m_Size; set { m_Size = value; m_Version++; } }

        internal override bool BuildShape(Vector3 anchor, Quaternion rotation, Vector3 s, out Shape shape)
        {
            Vector3 e = new Vector3(Abs(m_Size.x * s.x), Abs(m_Size.y * s.y), Abs(m_Size.z * s.z)) * 0.5f;
            shape = Shape.Box(anchor, rotation, e);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        float m_Radius = 0.5f;

        public float radius { get => m_Radius; set { m_Radius = value; m_Version++; } }

        internal override bool BuildShape(Vector3 anchor, Quaternion rotation, Vector3 s, out Shape shape)
        {
            shape = Shape.Round(anchor, anchor, m_Radius * Math.Max(MaxAbs(s.x, s.y), Abs(s.z)));
            return true;
        }
    }

    /// <summary>direction: 0 along X, 1 along Y (default), 2 along Z, in the object's space.</summary>
    public class CapsuleCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f, m_Height = 2f;
        int m_Direction = 1;

        public Vector3 center { get => m_Center; set { m_Center = value; m_Version++; } }
        public float radius { get => m_Radius; set { m_Radius = value; m_Version++; } }
        public float height { get => m_Height; set { m_Height = value; m_Version++; } }
        public int direction { get => m_Direction; set { m_Direction = value; m_Version++; } }

        internal override Vector3 Anchor => m_Center;

        internal override bool BuildShape(Vector3 c, Quaternion rotation, Vector3 s, out Shape shape)
        {
            Vector3 axis = m_Direction == 0 ? Vector3.right : m_Direction == 2 ? Vector3.forward : Vector3.up;
            float along = m_Direction == 0 ? Abs(s.x) : m_Direction == 2 ? Abs(s.z) : Abs(s.y);
            float across = m_Direction == 0 ? MaxAbs(s.y, s.z) : m_Direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
            float r = m_Radius * across, half = Math.Max(m_Height * along * 0.5f - r, 0f);
            Vector3 w = rotation * axis;
            shape = Shape.Round(c - w * half, c + w * half, r);
            return true;
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }
}
