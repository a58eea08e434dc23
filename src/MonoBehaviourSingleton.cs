/*
 * Generic base giving a component type one shared instance: taken from Awake, found in the scene,
 * or created on a new GameObject on first access. Later copies destroy their own GameObject.
 */
using UnityEngine;


public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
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
                }
                else if (_instances.Length == 1)
                {
                    instance = _instances[0];
                }
                else
                {
                    // With several copies, nothing is stored and null is returned; the search
                    // repeats on the next access.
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
        }
        else if (instance != this)
        {
            // Removes the whole GameObject, not only this component.
            Destroy(gameObject);
        }
    }
}
