/*
 * Averages angles in degrees as directions rather than numbers: each becomes a unit vector rotated
 * about Y from +Z, the vectors are summed, and the mean vector's angle from +Z is returned,
 * negative when it leans toward -X.
 */
using CustomComponents.Bezier;
using System.Collections.Generic;
using UnityEngine;

public static class AngleTools 
{
    public static float AverageAngleByVector(List<float> angles)
    {
        Vector3 baseVector = new Vector3(0,0,1);

        List<Vector3> vectors = new List<Vector3>();
        for (int i = 0; i < angles.Count; i++)
        {
            Quaternion rotation = Quaternion.Euler(new Vector3(0, angles[i], 0));
            vectors.Add(rotation * baseVector);
        }

        Vector3 summaryVector = Vector3.zero;
        for (int i = 0; i < vectors.Count; i++)
        {
            summaryVector += vectors[i];
        }

        // Vector3.Angle is unsigned (0 to 180), so 350 and 10 give 0, not 180.
        int sign = 1;
        if (summaryVector.x < 0)
        {
            sign = -1;
        }

        return Vector3.Angle(baseVector, summaryVector / vectors.Count) * sign;
    }
}
