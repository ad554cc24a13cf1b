using UnityEngine;

/// <summary>
/// Instantiates the menu prefab when this object wakes.
/// </summary>
public class MenuSceneLoader : MonoBehaviour
{
    public GameObject menuUI;    // The pause menu UI, accessed by other scripts
    private GameObject m_Go;

    private void Awake()
    {
        if (m_Go == null)
        {
            m_Go = GameObject.Instantiate(menuUI);
        }
    }

}
