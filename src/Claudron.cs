/*
 * Shows the cauldron screen with the owned count and the player's cash, and lets the player order
 * a cauldron for 5 or start brewing when at least one is owned. While hold is set, Update redraws
 * the screen each frame, so changed cash and counts show at once; onNotify from the game
 * controller clears hold and the order message. Each order is a ClaudronOrder timer object that
 * later calls addClaudron, which raises the count and destroys that object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Claudron : CanvasOpenedObserver {
	private GameController gameController;
	private int claudronCount = 1;
	private List<ClaudronOrder> orders;
	private string additionalText = "";

	public static Claudron _instance;
	public static Claudron Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<Claudron>();
				if (_instance == null) {
					_instance = new GameObject("claudron").AddComponent<Claudron>();
				}
			}
			return _instance;
		}
	}
	// Start is called before the first frame update
	void Start() {
		gameController = GameController.Instance;
		gameController.addCanvasObserver(this);
		orders = new List<ClaudronOrder>();

	}
	private void OnMouseDown() {
		setCanvas();
	}
	private void setCanvas() {
		hold = true;
		string message = "";
		if(additionalText.Length != 0) {
			message = "\n\n" + additionalText;
		}
		gameController.setCanvas(false, gameController.getClaudronText() + "\n\nIlość posiadanych kotłów: " + claudronCount + "\nKoszt zamówienia kotła: 5szt, posiadane środki: " + Player.Instance.cash + "szt" + message, false, "");
		gameController.setBack(false, null, "Poprzedni");
		gameController.setNext(false, null, "Następny");
		gameController.setAdd(true, orderClaudron, "Zamów kocioł");
		if (claudronCount > 0)
		{
			gameController.setDecoct(true, gameController.decoctMixture, "Warz");
		}

	}
	private void orderClaudron() {
		// When getMoney returns false nothing is created and no message is set.
		if (Player.Instance.getMoney(5f)) {
			GameObject claudronOrderObject = new GameObject("claudronOrder");
			ClaudronOrder claudronOrder = claudronOrderObject.AddComponent<ClaudronOrder>();
			orders.Add(claudronOrder);
			additionalText = "Zamówiłeś kocioł. Czas oczekiwania 10 dni.";
		}
	}
	public override void onNotify() {
		base.onNotify();
		additionalText = "";
	}

	public void destroyClaudron() {
		claudronCount--;
		GetComponent<AudioSource>().Play();
	}
	public void addClaudron(ClaudronOrder order) {
		claudronCount++;
		orders.Remove(order);
		Destroy(order.gameObject);
	}
	// Update is called once per frame
	void Update() {
		if (hold) {
			OnMouseDown();
		}
	}
}
