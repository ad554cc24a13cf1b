using UnityEngine;

public class OrderFlask : MonoBehaviour{

    GameController gameController;

    public void OnMouseDown(){
        gameController.setCanvas(false, "Wybrany eliksir:\n\n" +
        gameController.flasks[gameController.active].pg.paging(false)+"\n\nChcesz go oddać?", false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
        gameController.setActivate(true, gameController.end, "Wybierz");
    }

    // Start is called before the first frame update
    void Start(){
        gameController = GameController.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
