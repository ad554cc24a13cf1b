using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Public entry points for loading a scene by name or opening a URL.
/// </summary>
public class SceneAndURLLoader : MonoBehaviour
{
    // Reference to an instance of PauseMenu
    private PauseMenu m_PauseMenu;

    // Called by Unity prior to the first Update call
    private void Awake()
    {
        // Find the component PauseMenu in the children
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

    // This handles the loading of a scene
    public void SceneLoad(string sceneName)
    {
        // Turn the pause menu off
        m_PauseMenu.MenuOff();
        // Use the UnityEngine's scene manager to load a scene
        SceneManager.LoadScene(sceneName);
    }

    // This handles the loading of a URL
    public void LoadURL(string url)
    {
        // Just use Unity's application class to open a URL
        Application.OpenURL(url);
    }
}
