using UnityEngine;

/// <summary>
/// 不滅のシングルトンです。
/// MonoBehaviour を継承しています。
/// </summary>
public abstract class ImmortalSingletonMonoBehavior<T> : MonoBehaviour where T : ImmortalSingletonMonoBehavior<T> {
    static T instance;

    protected abstract void AwakeInternal();


    /// <summary>
    /// Throws InvalidOperationException until an instance has run Awake, and again after
    /// application quit.
    /// </summary>
    public static T I { get {
            if (instance == null)
            {
                throw new System.InvalidOperationException();
            }
            return instance;
        }
    }

    protected static void GenerateInstance()
    {
        Debug.Log("[ImmortalSingletonMonoBehavior] Finding instance of '" + typeof(T).ToString() + "' object.");

        // If none is found, adding the component runs its Awake, which registers it.
        var loadedInstance = FindObjectOfType(typeof(T)) as T;

        if (loadedInstance == null)
        {
            var gameObject = new GameObject();
            gameObject.name = typeof(T).Name;
            gameObject.AddComponent<T>();
        }
        else
        {
            Debug.Log("[ImmortalSingletonMonoBehavior] Do not put '" + typeof(T).ToString() + "' object in hierachy.");
        }
    }


    void Awake()
    {
        if (instance != null)
        {
            // A duplicate removes its whole GameObject, not just the component.
            Destroy(gameObject);
            return;
        }

        // Set before AwakeInternal, so the subclass setup can already use I.
        instance = this as T;

        AwakeInternal();

        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationQuit()
    {
        instance = null;
    }
}
