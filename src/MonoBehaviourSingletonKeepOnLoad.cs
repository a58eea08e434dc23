/*
 * Same lookup and claim rules as the plain singleton, but each path that stores the instance also
 * marks it with DontDestroyOnLoad, so it survives scene loads.
 */
using UnityEngine;


public class MonoBehaviourSingletonKeepOnLoad<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                var _instances = FindObjectsOfType<T>();

                if (_instances.Length == 0)
                {
                    var _gameobject = new GameObject();
                    instance = _gameobject.AddComponent<T>();
                    instance.name = typeof(T).Name;
                    DontDestroyOnLoad(instance);
                }
                else if (_instances.Length == 1)
                {
                    instance = _instances[0];
                    DontDestroyOnLoad(instance);
                }
                else
                {
                    // Here nothing is marked and null is returned.
                    Debug.LogError("You must have at most one " + typeof(T).Name + " in the scene.");
                }
            }

            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            // Reads through Instance, which at this point just returns the field set above.
            DontDestroyOnLoad(Instance);
        }
        else if (instance != this)
        {
            // A copy that arrives with a newly loaded scene ends up here and removes itself,
            // keeping the surviving one.
            Destroy(gameObject);
        }
    }
}
