/*
 * Returns its object to PoolManager despawnTime seconds after each enable, so every reuse restarts
 * the timer.
 */
using UnityEngine;

public class DespawnMe : MonoBehaviour
{
    public float despawnTime =2;

    private void Despawn()
    {
        PoolManager.Despawn(this.gameObject);
    }

    void OnEnable()
    {
        Invoke("Despawn", despawnTime);
    }

    

    

}
