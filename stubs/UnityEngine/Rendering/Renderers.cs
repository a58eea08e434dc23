// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// TrailRenderer), TextMesh, Light and ParticleSystem: nothing is drawn, they hold their values.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>The first material. Reading it gives the renderer's own material object (no per-renderer copy is made).</summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                m_Materials = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
                m_Materials[0] = value;
            }
        }

        /// <summary>A copy of the array; setting it replaces the renderer's materials.</summary>
        public Material[] materials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }

        /// <summary>A copy of the array, as the engine gives.</summary>
        public Transform[] bones
        {
            get => (Transform[])m_Bones.Clone();
            set => m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour { }

    /// <summary>Play and Stop act on the system and its child systems; isPlaying follows them while the object is active.</summary>
    public class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying => m_Playing && gameObject != null && gameObject.activeInHierarchy;

        public void Play() => SetPlaying(true);
        public void Stop() => SetPlaying(false);

        void SetPlaying(bool playing)
        {
            foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true).Append(this)) p.m_Playing = playing;
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>How a renderer casts shadows (the namespace is named by the game's files).</summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
