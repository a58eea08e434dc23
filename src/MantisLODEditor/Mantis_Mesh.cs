/*
 * Plain data holder that pairs a Unity mesh with an index, a uuid and triangle arrays; the
 * constructor starts index at -1, uuid at null and out_count at zero.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace MantisLODEditor
{
    public class Mantis_Mesh
    {
        public Mesh mesh;
        public int index;
        public string uuid;
        public int[][] origin_triangles;
        public int[] out_triangles;
        public int out_count;

        public Mantis_Mesh()
        {
            index = -1;
            uuid = null;
            out_count = 0;
        }
    }
}
