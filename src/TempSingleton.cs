/*
 * Provides a MonoBehaviour singleton that is found in the scene or created on demand, plus a plain
 * lazily built class singleton. The Instance getter returns null once OnApplicationQuit has set
 * the static quitting flag. Otherwise it searches the scene, and if it finds none it makes a
 * GameObject that survives scene loads. MySingleton builds its object on first access.
 */
using UnityEngine;

public class TempSingleton : MonoBehaviour
{
    private static TempSingleton m_Instance = null;

    private static bool applicationIsQuitting = false;

    public static TempSingleton Instance
    {
        get
        {
            // Set on quit, so scripts destroyed after it get null rather than a new object.
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[TempSingleton] Instance already destroyed on application quit.");
                return null;
            }

            if (m_Instance == null)
            {
                m_Instance = (TempSingleton)FindObjectOfType(typeof(TempSingleton));

                // When several exist, it warns and returns the first one found without creating
                // another.
                if (FindObjectsOfType(typeof(TempSingleton)).Length > 1)
                {
                    Debug.LogWarning("more than 1 singleton!");
                    return m_Instance;
                }

                if (m_Instance == null)
                {
                    var go = new GameObject("TempSingleton");
                    m_Instance = go.AddComponent<TempSingleton>();
                    DontDestroyOnLoad(go);
                }
            }
            return m_Instance;
        }
    }

    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}

public class MySingleton
{
    static MySingleton instance;

    public static MySingleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MySingleton();
            }
            return instance;
        }
    }
}
