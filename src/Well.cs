/*
 * A singleton that, on click, shows the active flask's page and asks whether to dilute it, wiring
 * the select button to GameController.dilute. Instance returns a cached Well, one found in the
 * scene, or one added to a new GameObject.
 */
using UnityEngine;

public class Well : MonoBehaviour
{
    GameController gameController;
    AudioSource source;
    public static Well _instance;
    public static Well Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Well>();
                if (_instance == null)
                {
                    var go = new GameObject("Well");
                    _instance = go.AddComponent<Well>();
                }
            }


            return _instance;
        }
    }

    //
    //	If player clicks on site.
    //
    public void OnMouseDown()
    {
        // Uses the flask at index active and its page text from paging(false).
        gameController.setCanvas(false, "Wybrany eliksir:" + "\n\n" +
            gameController.flasks[gameController.active].pg.paging(false) +
            "\n\nChcesz go rozcieńczyć?", false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
        gameController.setActivate(true, gameController.dilute, "Wybierz");
    }

    // Use this for initialization
    void Start()
    {
        gameController = GameController.Instance;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// source is assigned in Start, so playSound depends on Start having run.
    /// </summary>
    public void playSound()
    {
        source.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
