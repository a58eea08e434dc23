/*
 * Draws a mesh's UV layout onto a texture as triangle outlines, scaling each UV by the texture
 * width and drawing each triangle's three edges in the given color via DrawLine.
 */
using System.Collections.Generic;
using UnityEngine;


public static class UVUtility
{
    public static void DrawUvs(Mesh mesh, Texture2D tex, Color col, int uvChannel = 0)
    {
        List<Vector2> uvs = new List<Vector2>();
        mesh.GetUVs(uvChannel,uvs);

        if (uvs.Count == 0)
        {
            tex = new Texture2D(1, 1);
            return;
        }

        int[] tris = mesh.triangles;
        float width = (tex.width - 1).ZeroIfLess();

        // Steps through the index buffer one triangle, three indices, at a time.
        for (int i = 0; i < tris.Length; i += 3)
        {
            // Both axes scale by width, so the texture is treated as square; u = 0.5 with width
            // 255 gives x 127.
            Vector2Int v1 = new Vector2Int((int)(uvs[tris[i]].x * width), (int)(-uvs[tris[i]].y * width));
            Vector2Int v2 = new Vector2Int((int)(uvs[tris[i + 1]].x * width), (int)(-uvs[tris[i + 1]].y * width));
            Vector2Int v3 = new Vector2Int((int)(uvs[tris[i + 2]].x * width), (int)(-uvs[tris[i + 2]].y * width));

            v1 = v1.AbsAll();
            v2 = v2.AbsAll();
            v3 = v3.AbsAll();

            tex.DrawLine(v1,v2,col);
            tex.DrawLine(v2, v3, col);
            tex.DrawLine(v3, v1, col);
        }
    }



}
