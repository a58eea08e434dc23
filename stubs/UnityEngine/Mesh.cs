// Stand-in for UnityEngine.Mesh: triangles and UV channels held as data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        readonly List<Vector2>[] m_Uvs = new List<Vector2>[8];

        /// <summary>
        /// Unlike the engine, whose getter returns a copy and whose setter checks indices against
        /// the vertices, this keeps and returns the same array unchecked.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];

        public void SetUVs(int channel, List<Vector2> uvs) => m_Uvs[channel] = new List<Vector2>(uvs);

        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            if (m_Uvs[channel] != null) uvs.AddRange(m_Uvs[channel]);
        }
    }
}
