/*
 * Evaluates cubic Bezier segments and builds a closed ring of control points for them. GetPoint
 * and GetFirstDerivative take four control points and a t clamped to 0..1. MakePolygon lays points
 * out so every third index is an anchor and the two between are handles, the layout IsHandle
 * tests.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CustomComponents.Bezier
{
    public static class BezierTools
    {
        public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Clamping makes t outside 0..1 return an end point instead of extrapolating.
            t = Mathf.Clamp01(t);

            float u = 1f - t;

            return
            u * u * u * p0 +
            3f * u * u * t * p1 +
            3f * u * t * t * p2 +
            t * t * t * p3;
        }

        public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            t = Mathf.Clamp01(t);
            float u = 1f - t;

            return
            3f * u * u * (p1 - p0) +
            6f * u * t * (p2 - p1) +
            3f * t * t * (p3 - p2);
        }

        public static bool IsHandle(int index)
        {
            // Indices 0, 3, 6 are anchors; 1, 2, 4, 5 are handles.
            return index % 3 != 0;
        }

        public static List<Vector3> MakePolygon(int pointsCount, float radius, float handleRadius)
        {
            List<Vector3> output = new List<Vector3>();
            output.Add(Vector3.zero);
            for (int i = 0; i < pointsCount; i++)
            {
                output.Add(Vector3.zero);
                output.Add(Vector3.zero);
                output.Add(Vector3.zero);
            }

            // For pointsCount 4 the list has 13 entries, so steps are 30 degrees and entry 12
            // lands at 360, on top of entry 0, closing the ring.
            float angleDistance = 360f / (output.Count - 1);

            for (int i = 0; i < output.Count; i++)
            {
                Vector3 position = Vector3.zero;
                if (IsHandle(i))
                {
                    // Handles sit at radius scaled by handleRadius, as a fraction or multiple of
                    // the anchor distance.
                    position = new Vector3(0, 0, 1) * radius * handleRadius;
                }
                else
                {
                    position = new Vector3(0, 0, 1) * radius;
                }
                position = Quaternion.Euler(0, i * angleDistance, 0) * position;
                output[i] = position;

            }

            return output;
        }
    }
}
