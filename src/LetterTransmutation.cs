/*
 * A click shows one page about placebos: choose the effects to fake, then set the strength.
 * Stronger placebos need more energy given to each circle. No page buttons are shown.
 */
using UnityEngine;

public class LetterTransmutation : Letter
{
    void OnMouseDown(){
        pressed = true;
        string t = "Aby nałożyć efekt placebo, wybierz efekty mikstury, które mają być udawane,"+
        " następnie ustal jak silny ma być efekt placebo. Im mocniejszy ma być, tym więcej energii "+
        "potrzebujesz przekazać poszczególnym okręgom.";

        gameController.setCanvas(false, t, false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }
}
