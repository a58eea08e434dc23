/*
 * Keeps one instance of T reachable statically, found in the loaded scenes on first request.
 */
using UnityEngine;

/// <summary>
/// Singleton<T> for the managers that receive Photon's callbacks.
/// </summary>
public class NetworkSingleton<T> : Photon.PunBehaviour where T : Component
{
    public static T instance;

    public static T GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<T>();
        }

        return instance;
    }

    protected virtual void Awake()
    {
        // A later copy removes its own GameObject and returns, so only the kept instance runs
        // SingletonAwake.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this as T;
        SingletonAwake();
    }

    protected virtual void SingletonAwake()
    {
    }
}
