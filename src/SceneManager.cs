/*
 * Static front over a lazily created single instance that tracks the current Scene, its name and
 * the previous name. LoadScene hides popups, shifts the current name into LastSceneName, calls the
 * current scene's OnLeaveScene and then asks Unity to load the scene. The other helpers only read
 * Unity's active scene.
 */
using UnityEngine;

public class SceneManager
{
    private static SceneManager instance;
    private static SceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneManager();
            }
            return instance;
        }
    }

    private Scene currentScene;

    public static Scene CurrentScene
    {
        get
        {
            return Instance.currentScene;
        }
        set
        {
            Instance.currentScene = value;
        }
    }

    private string currentSceneName;

    public static string CurrentSceneName
    {
        get
        {
            return Instance.currentSceneName;
        }
        set
        {
            Instance.currentSceneName = value;
        }
    }

    private string lastSceneName;

    public static string LastSceneName
    {
        get
        {
            return Instance.lastSceneName;
        }
    }

    public static void LoadScene(string name)
    {
        // For RoomScene the loading popup's clone name is passed instead of an empty string;
        // RoomScene.Start clears popups itself when it sees LoadingPopup showing.
        if (name.Equals("RoomScene"))
        {
            PopupManager.Instance.HideAllPopups("LoadingPopup(Clone)");
        }
        else
        {
            PopupManager.Instance.HideAllPopups(string.Empty);
        }

        // Names are shifted before loading, so during OnLeaveScene CurrentSceneName already holds
        // the target.
        Instance.lastSceneName = Instance.currentSceneName;
        Instance.currentSceneName = name;

        if (Instance.currentScene != null)
        {
            Instance.currentScene.OnLeaveScene();
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    public static string GetActiveSceneName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    public static UnityEngine.SceneManagement.Scene GetActiveScene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }
}
