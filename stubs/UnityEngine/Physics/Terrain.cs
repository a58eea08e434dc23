// Stand-in for UnityEngine.Terrain, TerrainData, TerrainCollider and SplatPrototype. The terrain holds
// no heightmap: its ground is flat at the terrain object's height over size.x by size.z from its
// corner (transform.position); the collider's bounds span size above that. The alphamap's texture
// weights are all zero.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class SplatPrototype
    {
        public Texture2D texture { get; set; }
    }

    public class TerrainData : Object
    {
        float[,,] m_Alphamap = new float[16, 16, 0];
        int m_Resolution = 16;
        SplatPrototype[] m_Splats = new SplatPrototype[0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int alphamapWidth => m_Resolution;
        public int alphamapHeight => m_Resolution;

        public SplatPrototype[] splatPrototypes
        {
            get => m_Splats;
            set { m_Splats = value ?? new SplatPrototype[0]; Resize(); }
        }

        void Resize()
        {
            float[,,] old = m_Alphamap;
            m_Alphamap = new float[m_Resolution, m_Resolution, m_Splats.Length];
            for (int y = 0; y < m_Resolution && y < old.GetLength(0); y++)
                for (int x = 0; x < m_Resolution && x < old.GetLength(1); x++)
                    for (int l = 0; l < m_Splats.Length && l < old.GetLength(2); l++)
                        m_Alphamap[y, x, l] = old[y, x, l];
        }

        /// <summary>The weights of a block of cells, indexed [y, x, layer].</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > m_Resolution || y + height > m_Resolution)
                throw new System.ArgumentException("Trying to access out-of-bounds terrain alphamap information.");
            int layers = m_Alphamap.GetLength(2);
            float[,,] result = new float[height, width, layers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < layers; l++)
                        result[j, i, l] = m_Alphamap[y + j, x + i, l];
            return result;
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        /// <summary>A one-unit-thick slab whose top is the terrain's ground.</summary>
        internal override bool Cacheable => false;

        internal override bool BuildShape(Vector3 p, Quaternion rotation, Vector3 scale, out Shape shape)
        {
            shape = default;
            if (terrainData == null) return false;
            Vector3 s = terrainData.size;
            shape = Shape.Box(new Vector3(p.x + s.x * 0.5f, p.y - 0.5f, p.z + s.z * 0.5f), Quaternion.identity, new Vector3(s.x * 0.5f, 0.5f, s.z * 0.5f));
            return true;
        }

        internal override Bounds WorldBounds(in Shape shape)
            => new Bounds(shape.Center + new Vector3(0f, 0.5f + terrainData.size.y * 0.5f, 0f), terrainData.size);
    }
}
