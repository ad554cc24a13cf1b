/*
 * Hides the base click with a single page about drying a plant: ten days on the rack, or at once
 * on the table circle with energy. Back and Next stay disabled.
 */
using UnityEngine;

public class LetterDryer : Letter
{
    void OnMouseDown(){
        pressed = true;
        string t = "Aby ususzyć roślinę, zawieś ją na stelażu na 10 dni. \n" +
                    "Jeżeli potrzebujesz ususzyć roślinę na już, połóż ją na kręgu na stole i przekaż mu część swojej energii.";
        gameController.setCanvas(false, t, false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }
}
