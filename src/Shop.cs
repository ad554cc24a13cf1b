/*
 * A singleton that forwards clicks to a ShopBookOpener, creating the opener when none was
 * assigned. Instance returns a cached Shop, one found in the scene, or one added to a new
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class Shop : MonoBehaviour
{
    GameController gameController;
    public ShopBookOpener opener;

    public static Shop _instance;
    public static Shop Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Shop>();
                if (_instance == null)
                {
                    var go = new GameObject("shop");
                    _instance = go.AddComponent<Shop>();
                }
            }


            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        gameController = GameController.Instance;
        if (opener == null)
        {
            opener = new ShopBookOpener();
        }
    }

    public void OnMouseDown()
    {
        // Covers clicks that arrive before Start has created the opener.
        if (opener == null)
        {
            opener = new ShopBookOpener();
        }
        opener.OnMouseDown();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
