// Stand-in for UnityEngine.Mesh: vertices, triangles and UV channels held as data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        readonly List<Vector2>[] m_Uvs = new List<Vector2>[8];

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public Vector2[] uv
        {
            get => m_Uvs[0]?.ToArray() ?? new Vector2[0];
            set => m_Uvs[0] = new List<Vector2>(value);
        }

        public void SetUVs(int channel, List<Vector2> uvs) => m_Uvs[channel] = new List<Vector2>(uvs);

        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            if (m_Uvs[channel] != null) uvs.AddRange(m_Uvs[channel]);
        }
    }
}
