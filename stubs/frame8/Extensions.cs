// Stand-in for frame8's transform extensions (used with OSA): find a component by child path.
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>Finds the child at path (Transform.Find) and its component T; null when either is missing.</summary>
        public static T GetComponentAtPath<T>(this Transform transform, string path, out T foundComponent) where T : Component
        {
            Transform child = transform.Find(path);
            foundComponent = child == null ? null : child.GetComponent<T>();
            return foundComponent;
        }
    }
}
