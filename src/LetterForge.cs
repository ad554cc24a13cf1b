/*
 * A click shows one page about the forge. Each bellows blow raises the temperature tier, a tier
 * lasts about an hour, and metals must be added so that all are melted together without burning.
 * The Back and Next buttons stay disabled.
 */
using UnityEngine;

public class LetterForge : Letter
{
    void OnMouseDown(){
        pressed = true;
        string t = "Każde dmuchnięcie miechem podnosi poziom temperatury. Dany poziom temperatury"+
         " utrzymuje się przez około godzinę. Do beczki z metalem jest przymocowana instrukcja, "+
         "mówiąca jaki metal potrzebuje jakiej temperatury i jakiego czasu w danej temperaturze,"+
          " żeby się roztopić lub spalić. Należy tak dodawać metale, aby wszystkie w jednym momencie"+
           " były stopione, ale nie spalone.";
        
        gameController.setCanvas(false, t, false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }
}
