/*
 * Drives a two-page book index. OnMouseDown and bookIndex2 each fill the canvas with two bookIndex
 * results and set the navigation, quantity and select buttons, and the select button calls the
 * subclass's openBook. Paging through activeBookIndex goes back to the second index page when
 * stepping before page 0.
 */
using UnityEngine;

public abstract class BookOpener {
	protected GameController gameController;

	public BookOpener() {
		gameController = GameController.Instance;
	}
	public abstract void openBook();
	public void OnMouseDown() {
		gameController.setCanvas(false, gameController.bookIndex(0), true, gameController.bookIndex(12));
		gameController.setBack(false, null, "Poprzedni");
		gameController.setNext(true, bookIndex2, "Następny");
		gameController.setQuantity(true, gameController.changeBookIndex);
		gameController.setActivate(true, openBook, "Wybierz");
	}
	public void bookIndex2() {
		gameController.setCanvas(false, gameController.bookIndex(24), true, gameController.bookIndex(36));
		gameController.setBack(true, OnMouseDown, "Poprzedni");
		gameController.setNext(true, firstPage, "Następny");
		gameController.setQuantity(true, gameController.changeBookIndex);
		gameController.setActivate(true, openBook, "Wybierz");
	}
	public void firstPage() {
		gameController.activeBookIndex = 0;
		openBook();
	}
	public void previousPage() {
		if (gameController.activeBookIndex == 0) {
			bookIndex2();
		} else {
			gameController.activeBookIndex--;
			openBook();
		}
	}
	public void nextPage() {
		gameController.activeBookIndex++;
		openBook();
	}
}
