/*
 * A click shows one page saying that a planted plant grows for ten days and needs energy every
 * day. No page buttons are shown.
 */
using UnityEngine;

public class LetterGreenHouse : Letter
{
    void OnMouseDown(){
        pressed = true;
        string t = "Posadzona roślina rośnie 10 dni. Potrzebuje jednak dostarczonej energii każdego dnia.";

        gameController.setCanvas(false, t, false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }
}
