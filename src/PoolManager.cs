using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns copies of prefabs and takes them back: a despawned copy is deactivated and kept, and the
/// next Spawn of the same prefab reuses it instead of making a new one. Copies that were destroyed
/// meanwhile (with their scene) are skipped.
/// </summary>
public static class PoolManager
{
    //Despawned copies by prefab
    private static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    //The prefab of every copy made here
    private static Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Returns an active copy at the position and rotation, at the scene root, as Instantiate
    /// does; a reused copy gets OnEnable again.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<GameObject> pool;
        if (pools.TryGetValue(prefab, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject copy = pool.Pop();
                if (copy == null)
                {
                    prefabOfCopy.Remove(copy);
                    continue;
                }

                copy.transform.SetParent(null);
                copy.transform.SetPositionAndRotation(position, rotation);
                copy.SetActive(true);
                return copy;
            }
        }

        GameObject newCopy = Object.Instantiate(prefab, position, rotation);
        prefabOfCopy.Add(newCopy, prefab);
        return newCopy;
    }

    /// <summary>
    /// Deactivates the object and keeps it for reuse; despawning it again before it is spawned
    /// does nothing more. An object not made by Spawn is only deactivated.
    /// </summary>
    public static void Despawn(GameObject copy)
    {
        if (!copy.activeSelf)
            return;

        copy.SetActive(false);

        GameObject prefab;
        if (!prefabOfCopy.TryGetValue(copy, out prefab))
            return;

        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools.Add(prefab, pool);
        }
        pool.Push(copy);
    }
}
