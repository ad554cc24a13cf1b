using UnityEngine;

public class Order : MonoBehaviour{
    GameController gameController;

    private void OnMouseDown(){
        // When the current order is the no-new-orders heading, a new order is drawn before it is
        // shown.
        if(gameController.order.head=="Brak nowych zleceń"){
            gameController.newtask();
        }
        gameController.setCanvas(false, gameController.order.paging(false), false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(true, newTask, "Następny");
    }

    public void newTask(){
        // Next draws another order and reopens this view, replacing the shown order each time.
        gameController.newtask();
        OnMouseDown();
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
