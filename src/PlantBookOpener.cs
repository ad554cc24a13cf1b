/*
 * Opens the plant book for a given PlantTimer and wires the select button to that timer's set
 * method.
 */
using UnityEngine;

class PlantBookOpener : BookOpener
{
    PlantTimer timer;

    public PlantBookOpener(PlantTimer timer)
    {
        this.timer = timer;
    }

    public override void openBook()
    {
        gameController.openBook(this, false);
        gameController.setActivate(true, timer.set, "Wybierz");
    }

}
