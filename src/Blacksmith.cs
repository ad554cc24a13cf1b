/*
 * Runs the blacksmith job. Start loads metal definitions from a tab-separated file, and
 * BlacksmithOrder picks two to four distinct metals from them for the player to put in or take out
 * with UI toggles. getOrder, called from the casting mold, shows the reward and binds each toggle
 * to a fixed-slot handler of the current order. Update advances the order's metals by elapsed game
 * time and relabels the toggles. checkOrder pays only when every metal is in and none is burnt,
 * then always starts a new order that keeps the current tier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Blacksmith : MonoBehaviour {
	public static Blacksmith _instance;
	public static int maxMetalsInOrder = 4;
	public Toggle[] metalCheckboxes;
	private List<Metal> metals;
	BlacksmithOrder order;
	float lastUpdateTime;
	int tier;
	/// <summary>
	/// Finds the scene's Blacksmith on first use, or creates a GameObject carrying one if none
	/// exists.
	/// </summary>
	public static Blacksmith Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<Blacksmith>();
				if (_instance == null) {
					_instance = new GameObject("blacksmith").AddComponent<Blacksmith>();
				}
			}
			return _instance;
		}
	}

	public class BlacksmithOrder {
		public List<Metal> metals;
		public List<bool> added;
		public float reward;
		private int tier;
		/// <summary>
		/// True only when every metal in the order is added and not burnt; an order with no metals
		/// passes.
		/// </summary>
		public bool check() {
			for (int i = 0; i < metals.Count; i++) {
				if (!added[i] || metals[i].isBurnt()) {
					return false;
				}
			}
			return true;
		}
		public BlacksmithOrder(List<Metal> availableMetals) {
			System.Random rand = new System.Random();
			// 2 + Next()%3 gives 2..4, which matches the four changeAdd handlers. A metals file
			// read short gives fewer, so the loop below always finds enough distinct metals.
			int metalsCount = Math.Min(2 + rand.Next()% (maxMetalsInOrder-1), availableMetals.Count);
			metals = new List<Metal>();
			added = new List<bool>();
			int[] metalChoices = new int[metalsCount];//Checks if metal has been added previously
			int i = 0;
			while (i < metalsCount) {
				bool differentMetal = true;
				// Rejection sampling: an index already in metalChoices is drawn again, so the
				// metals are distinct.
				int randomMetalIndex = rand.Next() % availableMetals.Count;
				for(int j = 0; j < i; j++) {
					differentMetal = differentMetal && (metalChoices[j] != randomMetalIndex);
				}
				if (differentMetal) {
					metals.Add(availableMetals[randomMetalIndex].DeepCopy());
					added.Add(false);
					metalChoices[i] = randomMetalIndex;
					i++;
				}
			}
			// Five per metal, e.g. three metals pay 15.
			reward = metalsCount * 5;
			foreach(Metal metal in metals) {
				metal.restart();
			}
		}
		/// <summary>
		/// Only metals already added take the new tier; the rest stay at tier 0 until changeAdd
		/// applies the stored tier.
		/// </summary>
		public void changeTier(int newTier) {
			tier = newTier;
			for (int i = 0; i < metals.Count; i++) {
				if (added[i]) {
					metals[i].changeTier(newTier);
				}
			}
		}
		private void changeAdd(int i, bool newValue) {
			CastingMold.Instance.playSound();
			added[i] = newValue;
			if (newValue) {
				metals[i].changeTier(tier);
			} else {
				metals[i].changeTier(0);
			}
		}
		/// <summary>
		/// Fixed-slot wrappers so each toggle's onValueChanged can be bound to one slot of the
		/// order.
		/// </summary>
		public void changeAdd0(bool newValue) {
			changeAdd(0, newValue);
		}
		public void changeAdd1(bool newValue) {
			changeAdd(1, newValue);
		}
		public void changeAdd2(bool newValue) {
			changeAdd(2, newValue);
		}
		public void changeAdd3(bool newValue) {
			changeAdd(3, newValue);
		}
	}
	// Start is called before the first frame update
	void Start() {
		metals = new List<Metal>();
		try {
			using (StreamReader sr = new StreamReader("Assets/metals.txt")) {
				// Skips the header line; each further line is a name and five integers separated
				// by tabs.
				sr.ReadLine();
				while (!sr.EndOfStream) {
					string[] line = sr.ReadLine().Split(new char[] { '\t' });
					metals.Add(new Metal(line[0], int.Parse(line[1]), int.Parse(line[2]), int.Parse(line[3]), int.Parse(line[4]), int.Parse(line[5])));
				}
			}
		} catch (Exception e) {
			Console.WriteLine("The file could not be read:");
			Console.WriteLine(e.Message);
		}
		order = new BlacksmithOrder(metals);
	}
	public void getOrder() {
		if(order == null) {
			order = new BlacksmithOrder(metals);
		}
		GameController gameController = GameController.Instance;
		gameController.setCanvas(false, "Zapłata: " + order.reward + "szt", false, "");
		for (int i = 0; i < order.metals.Count; i++) {
			metalCheckboxes[i].gameObject.SetActive(true);
			// Restores the toggle without firing its listener, which would play a sound and change
			// the metal's tier.
			metalCheckboxes[i].SetIsOnWithoutNotify(order.added[i]);
			// Drops handlers bound to an earlier order before binding this order's slots.
			metalCheckboxes[i].onValueChanged.RemoveAllListeners();
			switch (i) {
			case 0:
				metalCheckboxes[i].onValueChanged.AddListener(order.changeAdd0);
				break;
			case 1:
				metalCheckboxes[i].onValueChanged.AddListener(order.changeAdd1);
				break;
			case 2:
				metalCheckboxes[i].onValueChanged.AddListener(order.changeAdd2);
				break;
			case 3:
				metalCheckboxes[i].onValueChanged.AddListener(order.changeAdd3);
				break;
			}
		}

		gameController.setActivate(true, checkOrder, "Oddaj zlecenie");
		gameController.setBack(false, null, "Poprzedni");
		gameController.setNext(false, null, "Następny");
	}
	public void changeTier(int newTier) {
		tier = newTier;
		order.changeTier(newTier);
	}
	void checkOrder() {
		if (order.check()) {
			Player.Instance.cash += order.reward;
			GameController.Instance.setCanvas(false, "Kowal zadowolony wypłacił ci należność.", false, "");
		} else {
			GameController.Instance.setCanvas(false, "Kowal jest wściekły. Odgraża się, że nie da ci więcej zleceń.", false, "");
		}
		// A new order follows whether or not the old one passed; passing the tier on means metals
		// added later use it.
		order = new BlacksmithOrder(metals);
		order.changeTier(tier);
	}
	public void changeVisibility(bool visible) {
		foreach (Toggle toggle in metalCheckboxes) {
			toggle.gameObject.SetActive(visible);
		}
	}
	public void hide() {
		changeVisibility(false);
	}
	public void show() {
		changeVisibility(true);
	}
	// Update is called once per frame
	void Update() {
		float time = GameController.Instance.getTime();
		float deltaTime = 0;
		// The clock wraps at 86400: last 86000 and now 100 gives 100 + 86400 - 86000 = 500.
		if (time < lastUpdateTime) {
			deltaTime = time + 86400 - lastUpdateTime;
		} else {
			deltaTime = time - lastUpdateTime;
		}
		lastUpdateTime = time;
		if(order == null) {
			order = new BlacksmithOrder(metals);
		}
		for (int i = 0; i < order.metals.Count; i++) {
			order.metals[i].timeChanged(deltaTime);
			metalCheckboxes[i].GetComponentInChildren<Text>().text = (order.added[i] ? "Wyjmij " : "Włóż ") + order.metals[i].getName() + "\t - \t" + order.metals[i].getState();
		}
	}
}
