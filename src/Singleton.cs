using UnityEngine;

/// <summary>
/// Base of the managers: one instance, found in the loaded scenes when first asked for. A later
/// copy, for example one in a scene loaded again, removes its own GameObject.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Component
{
    protected static T instance;

    public static T Instance
    {
        get { return GetInstance(); }
    }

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
