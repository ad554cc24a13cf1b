/*
 * Reloads the first loaded scene, found by index 0, when this object is clicked through the UI
 * event system.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelReset : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
    {
        SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
    }

    void Update()
    {
    }

}
