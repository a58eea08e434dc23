/*
 * Collects one component of type T from each GameObject in an array.
 */
using System.Collections.Generic;
using UnityEngine;
public static class Extensions_GameObject_Array {
    public static T[] GetComponents<T>(this GameObject[] gameobjects) where T : Component {
        List<T> components = new List<T>();

        foreach (GameObject gameObject in gameobjects) {
            T comp = gameObject.GetComponent<T>();
            // A GameObject listed twice yields its component once, and objects without a T are
            // skipped.
            if (comp != null && !components.Contains(comp))
                components.Add(comp);
        }

        return components.ToArray();
    }
    
}
