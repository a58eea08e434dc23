using System.Collections.Generic;
using UnityEngine;

namespace Unbounded
{
    public static class MainUtilities
    {
        /// <summary>
        /// A separate copy through the binary serializer: [NonSerialized] fields are left out. Null gives null.
        /// </summary>
        public static T DeepCopy<T>(this T _object)
        {
            if (_object == null)
            {
                return default(T);
            }

            return _object.Serializer().Deserializer<T>();
        }

        /// <summary>
        /// Fisher-Yates, in place.
        /// </summary>
        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
