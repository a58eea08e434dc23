/*
 * Returns its object to PoolManager despawnTime seconds after each enable.
 */
using UnityEngine;

public class PoolMe : MonoBehaviour
{
    public float despawnTime = 3;

    void OnEnable()
    {
        Invoke("despawnObject", despawnTime);
    }

    void despawnObject()
    {
        PoolManager.Despawn(this.gameObject);
    }
}
