/*
 * Clicking this letter shows instructions for extracting substances from plants and hides the
 * previous and next buttons.
 */
using UnityEngine;

public class ExtractLetter : Letter {

	private void OnMouseDown() {
		pressed = true;
		string message = "Aby wyodrębnić substancje z roślin, umieść rośliny w najwyższej probówce, następnie przekaż trochę energii do kręgu pod stołem. \n\n(Wybierz roślinę z książki i jej ilość. Po wyborze energia zostanie pobrana automatycznie i zostaną dokonane zmiany w ekwipunku)";
		gameController.setCanvas(false, message, false, "");
		gameController.setBack(false, null, "Poprzedni");
		gameController.setNext(false, null, "Następny");
	}
}
