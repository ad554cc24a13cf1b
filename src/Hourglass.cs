/*
 * Clicking opens the time-travel prompt: the inherited text plus a request for a return time in
 * 00h00m00s form, a quantity field, and a select button bound to timeTravel.
 */
using UnityEngine;

public class Hourglass : TimeManager {
    private void OnMouseDown(){
        setCanvas();
        gameController.setQuantity(true, null);
    }

    protected override void setCanvas(){
        setText();
        text+="Ustaw czas, po którym chcesz wrócić do pracowni (00h00m00s): ";
        base.setCanvas();
        gameController.setActivate(true, gameController.timeTravel, "Wybierz");
    }
}
