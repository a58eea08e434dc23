// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// TrailRenderer), TextMesh, Light and ParticleSystem: nothing is drawn, they hold their values.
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

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>The game's files name this namespace in a using line and call nothing from it.</summary>
    internal static class NamespaceMarker { }
}
