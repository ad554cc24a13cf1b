/*
 * Opens the book in plant mode and sets up GameController's controls. It shows quantity and
 * freshness pickers, plus either an "add to brew" button or, while isExtracting is set, a select
 * button bound to extractPlant.
 */
using UnityEngine;

public class NotebookOpener : BookOpener
{
    public NotebookOpener(){}

    public override void openBook(){
        gameController.openBook(this, false);
        gameController.setQuantity(true, gameController.changePlantQuantity);
        gameController.setFreshness(true, gameController.changeFreshness, false);
        // The select button is turned off first, and it is enabled again only in the extracting
        // branch below.
        gameController.setActivate(false, null, "Wybierz");
        if(gameController.isExtracting == false){
            gameController.setAdd(true, gameController.addPlant, "Dodaj do wywaru");
        }
        else{
            gameController.setActivate(true, gameController.extractPlant, "Wybierz");
        }
    }
}
