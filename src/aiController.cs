/*
 * Generates customer orders from a rule file. Start reads jobs, attributes, town events and event
 * rules from Assets/aiDemo.txt, then builds a mayor holding every job and attribute plus
 * villagersNumber random villagers. Each villager keeps copies of the rules its attributes
 * satisfy. nextDay picks a new town event when the current one runs out, ages and drops expired
 * orders, asks randomly chosen villagers for one matching order each, and fills any missing slots
 * with getRandomTask. nextOrder cycles through the pending orders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class aiController : MonoBehaviour {
	public static aiController _instance;
	[SerializeField]
	private int villagersNumber = 1;
	[SerializeField]
	private int minVillagerAttributions = 1;
	[SerializeField]
	private int maxVillagerAttributions = 10;
	List<string> possibleTownEvents = new List<string>();
	string actualTownEvent = "Brak";

	/// <summary>
	/// Days left on actualTownEvent; starting at 0 makes the first nextDay pick an event.
	/// </summary>
	int townEventDaysLeft;

	List<Villager> villagers = new List<Villager>();
	List<PossibleEvent> events = new List<PossibleEvent>();
	List<string> possibleJobs = new List<string>();
	List<string> possibleAttributes = new List<string>();
	List<GameController.page> orders = new List<GameController.page>();
	/// <summary>
	/// Index of the order last returned by nextOrder.
	/// </summary>
	int activeOrder;
	public static aiController Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<aiController>();
				if (_instance == null) {
					_instance = new GameObject("aiController").AddComponent<aiController>();
				}
			}
			return _instance;
		}
	}
	/// <summary>
	/// A rule made of villager attribute conditions, town-event conditions, a description and an
	/// order template built once in the constructor.
	/// </summary>
	internal class PossibleEvent {
		List<string> eventConditions;
		List<string> conditions = new List<string>();
		string description;
		GameController.page order;
		public PossibleEvent(List<string> eventConditions, List<string> conditions, string description,
			string orderTypeName, List<string> orderAttributes, GameController.lvl delay = GameController.lvl.whatever)
		{
			GameController gameController = GameController.Instance;
			this.eventConditions = eventConditions;
			this.conditions = conditions;
			this.description = description;
			order = new GameController.page();
			order.orderNotes = "Notes\n" + eventToString();
			order.head = orderTypeName;
			order.p.name = order.head;
			order.ing = true;
			// Amount 1..4 and cost 5..9 per unit; e.g. amount 3 with rand() % 5 == 2 gives 7 * 3 =
			// 21.
			order.ammount[0] = rand() % 4 + 1;
			order.cost[0] = (rand() % 5 + 5f) * order.ammount[0];
			order.daysLeft = 5;

			order.bomb = true;
			// Only Bomb is matched exactly, so names such as SmokeBomb fall through to the
			// Contains checks; a name matching none logs an error and keeps bomb true with no
			// bombOrder.
			if (orderTypeName == "Bomb") {
				order.bombOrder = new MixtureStateBomb(null);
			} else if (orderTypeName.Contains("SmokeBomb")) {
				order.bombOrder = new MixtureStateSmoke(null);
			} else if (orderTypeName.Contains("FragmentedBomb")) {
				order.bombOrder = new MixtureStateFragmentedBomb(null);
			} else if (orderTypeName.Contains("Acid")) {
				order.bombOrder = new MixtureStateAcid(null);
			} else if (orderTypeName.Contains("Flashbang")) {
				order.bombOrder = new MixtureStateFlashbang(null);
			} else if (orderTypeName.Contains("PetrolBomb")) {
				order.bombOrder = new MixtureStatePetrolBomb(null);
			} else if (orderTypeName.Contains("Elixir")) {
				order.bomb = false;
			} else {
				Debug.LogError("No jaja jakieś: " + orderTypeName);
			}
			// Every effect starts as whatever; each listed attribute is looked up in map and that
			// slot is randomized, and the DELAY slot is set last from the parsed delay.
			for (int i = 0; i < order.p.effect.Length; i++) {
				order.p.effect[i] = GameController.lvl.whatever;
			}
			if (orderAttributes.Count > 0) {
				foreach (string s in orderAttributes) {
					gameController.randomize(ref order.p.effect[gameController.map[s]]);
				}
			}
			order.p.effect[gameController.map["DELAY"]] = delay;
		}

		/// <summary>
		/// All conditions must be among the villager's attributes; a rule with no conditions fits
		/// everyone.
		/// </summary>
		public bool isPossible(List<string> npcAttributes) {
			foreach (string condition in conditions) {
				if (!npcAttributes.Contains(condition)) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// A rule without town-event conditions applies during any event, including Brak.
		/// </summary>
		public bool isPossibleInEvent(string eventName) {
			return (eventConditions.Count == 0 || eventConditions.Contains(eventName));
		}
		/// <summary>
		/// Each call copies the template and re-randomizes every slot it fixed, except the last
		/// slot, then sets amount 1 with a fresh cost of 5..9.
		/// </summary>
		public GameController.page getOrder() {
			GameController.page outOrder = order.DeepCopy();
			for (int i = 0; i < order.p.effect.Length - 1; i++) {
				if (outOrder.p.effect[i] != GameController.lvl.whatever) {
					GameController.Instance.randomize(ref outOrder.p.effect[i]);
				}
			}
			outOrder.ammount[0] = 1;
			outOrder.cost[0] = (rand() % 5 + 5f) * outOrder.ammount[0];
			return outOrder;
		}
		public void log() {
			string message = "IF ";
			foreach (string cond in conditions) {
				message += cond + " & ";
			}
			foreach (string eventCond in eventConditions) {
				message += "EVENT:" + eventCond + " & ";
			}
			message += order.paging(false);
			Debug.Log(message);
		}
		public string eventToString() {
			string message = "IF ";
			foreach (string cond in conditions) {
				message += cond + " & ";
			}
			foreach (string eventCond in eventConditions) {
				message += "EVENT:" + eventCond + " & ";
			}
			message += description;
			return message;
		}
		/// <summary>
		/// MemberwiseClone is shallow, so the copy shares the condition lists and the order page
		/// with its source.
		/// </summary>
		public PossibleEvent DeepCopy() {
			return (PossibleEvent)this.MemberwiseClone();
		}

		internal void setKnowledgeLevel(float knowledgeLevel) {
			order.knowledgeLevel = knowledgeLevel;
		}
	}
	internal class Villager {
		public float knowledgeLevel;
		List<string> attributes = new List<string>();
		List<PossibleEvent> events = new List<PossibleEvent>();
		public Villager() {
			aiController aiController = aiController.Instance;
			// With the defaults this gives 0..9 plus 1, so 1..10 attributes are requested on top
			// of the job.
			int attributesNumber = GameController.Instance.rand() % aiController.maxVillagerAttributions;
			attributesNumber += aiController.minVillagerAttributions;

			// getJob removes the job it returns, so villagers get distinct jobs until the list is
			// empty.
			attributes.Add(aiController.getJob());
			attributes.AddRange(aiController.getAttributes(attributesNumber));
			knowledgeLevel = GameController.Instance.rand() % 90 + 10f;
		}
		public Villager(List<string> attributes) {
			this.attributes = new List<string>();
			// Copies the list so later changes to the caller's list don't reach this villager.
			this.attributes.AddRange(attributes.ToArray());
			knowledgeLevel = GameController.Instance.rand() % 90 + 10f;
		}

		public void assignEvents() {
			foreach (PossibleEvent possibleEvent in aiController.Instance.getPossibleEvents()) {
				if (possibleEvent.isPossible(attributes)) {
					PossibleEvent possibleOrder = possibleEvent.DeepCopy();
					possibleOrder.getOrder().knowledgeLevel = knowledgeLevel;
					events.Add(possibleOrder);
				}
			}
		}
		/// <summary>
		/// Returns copies of the villager's rules that apply in the named town event, each stamped
		/// with the villager's knowledge level.
		/// </summary>
		public List<PossibleEvent> getOrders(string eventName) {
			List<PossibleEvent> outEvents = new List<PossibleEvent>();
			foreach (PossibleEvent possibleEvent in events) {
				if (possibleEvent.isPossibleInEvent(eventName)) {
					PossibleEvent possibleOrder = possibleEvent.DeepCopy();
					possibleOrder.setKnowledgeLevel(knowledgeLevel);
					outEvents.Add(possibleOrder);
				}
			}
			return outEvents;
		}
		public void setAttributes(List<string> attributesToSet) {
			attributes.AddRange(attributesToSet.ToArray());
		}
	}


	public static int rand() {
		return GameController.Instance.rand();
	}
	/// <summary>
	/// Builds an order not tied to any villager: a bomb type gets its matching bombOrder, while an
	/// Elixir gets randomly chosen plant effects and delay.
	/// </summary>
	public static GameController.page getRandomTask() {
		GameController.page newOrder = new GameController.page();
		GameController gameController = GameController.Instance;
		newOrder.orderNotes = "Randomized\n";
		newOrder.ing = true;
		newOrder.ammount[0] = rand() % 4 + 1;
		newOrder.cost[0] = (rand() % 5 + 5f) * newOrder.ammount[0];
		newOrder.daysLeft = 5;

		string[] names = { "Elixir", "Bomb", "SmokeBomb", "FragmentedBomb", "Acid", "Flashbang", "PetrolBomb" };
		// 0-Elixir 1-Bomb 2-Smoke 3-Fragmented 4-Acid 5-Flash 6-Petrol
		int[] tab = new int[] { 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0 }; //Elixir seven times more likely than each other potion
		int nameIndex = tab[rand() % tab.Length];
		newOrder.head = names[nameIndex];
		newOrder.p.name = newOrder.head;

		newOrder.bomb = true;
		switch (nameIndex) {
		case 1:
			newOrder.bombOrder = new MixtureStateBomb(null);
			break;
		case 2:
			newOrder.bombOrder = new MixtureStateSmoke(null);
			break;
		case 3:
			newOrder.bombOrder = new MixtureStateFragmentedBomb(null);
			break;
		case 4:
			newOrder.bombOrder = new MixtureStateAcid(null);
			break;
		case 5:
			newOrder.bombOrder = new MixtureStateFlashbang(null);
			break;
		case 6:
			newOrder.bombOrder = new MixtureStatePetrolBomb(null);
			break;
		case 0:
			newOrder.bomb = false;
			int numOfWhatevers = 0;
			//              nic      fiolet  koral   zielon  niebieski whatever
			int[] tabCol = new int[] { 0, 1, 2, 3, 4, 4, 4, 4 }; //Whatever four times more likely than each other state
			// Effects are handled in pairs (i, i+1), and n picks which slot of the pair gets
			// color: whatever fills both slots, none pairs with a randomized level in the other
			// slot, and a randomized level pairs with none.
			for (int i = 0; i < gameController.PLANT_EFFECTS_NUM - 1; i += 2) {
				int col = tabCol[rand() % tabCol.Length];
				GameController.lvl color = GameController.lvl.whatever;
				if (col == 4) {
					numOfWhatevers++;
				} else if (col == 0) {
					color = GameController.lvl.none;
				} else {
					gameController.randomize(ref color);
				}

				int n = rand() % 2;
				newOrder.p.effect[i + n] = color;
				if (color == GameController.lvl.whatever) {
					newOrder.p.effect[i + 1 - n] = color;
				} else if (color == GameController.lvl.none) {
					gameController.randomize(ref color);
					newOrder.p.effect[i + 1 - n] = color;
				} else {
					newOrder.p.effect[i + 1 - n] = GameController.lvl.none;
				}

			}

			// When five pairs came out whatever, one random slot below PLANT_EFFECTS_NUM - 1 is
			// randomized.
			if (numOfWhatevers == 5) {
				gameController.randomize(ref newOrder.p.effect[rand() % (gameController.PLANT_EFFECTS_NUM-1)]);
			}

			GameController.lvl delay = GameController.lvl.whatever;
			// Reuses tabCol, so delay stays whatever with chance 4 in 8 and is randomized
			// otherwise.
			if (tabCol[rand() % tabCol.Length] != 4) {
				gameController.randomize(ref delay);
			}
			newOrder.p.effect[gameController.map["DELAY"]] = delay;
			break;
		}
		return newOrder;
	}

	/// <summary>
	/// Draws without replacement from possibleJobs; once it is empty every call returns unemployed.
	/// </summary>
	internal string getJob() {
		if (possibleJobs.Count == 0) {
			return "unemployed";
		}
		int randIndex = GameController.Instance.rand() % possibleJobs.Count;
		string job = possibleJobs[randIndex];
		possibleJobs.RemoveAt(randIndex);
		return job;
	}
	/// <summary>
	/// Draws distinct attributes from a copy of possibleAttributes; asking for more than exist
	/// returns all of them.
	/// </summary>
	internal List<string> getAttributes(int attributesNumber) {
		List<string> outAttributes = new List<string>();
		List<string> attributes = new List<string>();
		attributes.AddRange(possibleAttributes.ToArray());
		while (attributesNumber > 0 && attributes.Count != 0) {
			int randIndex = GameController.Instance.rand() % attributes.Count;
			outAttributes.Add(attributes[randIndex]);
			attributes.RemoveAt(randIndex);
			attributesNumber--; }
		return outAttributes;
	}

	internal List<PossibleEvent> getPossibleEvents() {
		return events;
	}
	internal void deleteMissedOrders() {
		List<int> toDelete = new List<int>();
		// Each call counts every order down one day; an order starting at 5 is dropped on the
		// sixth call. Indices are collected from the end, so each RemoveAt leaves the remaining
		// indices valid.
		for (int i = orders.Count-1; i > -1; i--) {
			GameController.page order = orders[i];
			if (--order.daysLeft < 0) {
				toDelete.Add(i);
			}
		}
		foreach (int i in toDelete) {
			orders.RemoveAt(i);
		}
	}
	internal void nextDay() {
		int randNum;
		// After the counter is set to 7, seven more calls keep the event and the eighth picks
		// again; a pick chooses a listed town event with chance 1 in 5, else Brak.
		if (--townEventDaysLeft < 0) {
			if (rand() % 5 == 0) {
				int randIndex = rand() % possibleTownEvents.Count;
				actualTownEvent = possibleTownEvents[randIndex];
			} else {
				actualTownEvent = "Brak";
			}
			townEventDaysLeft = 7;
		}
		deleteMissedOrders();
		// Between 1 and villagersNumber orders are wanted today.
		randNum = rand() % villagersNumber + 1;
		List<Villager> villagersCopy = new List<Villager>();
		villagersCopy.AddRange(villagers.ToArray());
		while (randNum-- > 0) {
			// Out of villagers: restore the count the loop test just took off, so the second loop
			// makes the rest random tasks. E.g. 2 wanted with no matching villager ends with 2
			// random tasks.
			if (villagersCopy.Count <= 0) {
				randNum++;
				break;
			}
			int randIndex = rand() % villagersCopy.Count;
			List<PossibleEvent> possibleOrders = villagersCopy[randIndex].getOrders(actualTownEvent);
			// A villager with nothing to offer doesn't use up a slot; the counter is raised back
			// so another villager is tried.
			if (possibleOrders.Count == 0) {
				randNum++;
			} else {
				int randInd = rand() % possibleOrders.Count;
				orders.Add(possibleOrders[randInd].getOrder());
			}
			villagersCopy.RemoveAt(randIndex);
		}
		while (randNum-- > 0) {
			orders.Add(getRandomTask());
		}
	}
	internal GameController.page nextOrder() {
		// With no orders, a placeholder page with every effect whatever is returned without being
		// stored.
		if (orders.Count == 0) {
			GameController.page defaultOrder = new GameController.page();
			defaultOrder.head = "Brak nowych zleceń";
			for(int i = 0; i < defaultOrder.p.effect.Length; i++) {
				defaultOrder.p.effect[i] = GameController.lvl.whatever;
			}
			return defaultOrder;
		}
		// Advances before reading, so the first call returns orders[1 % Count].
		activeOrder++;
		activeOrder %= orders.Count;
		return orders[activeOrder];
	}

	/// <summary>
	/// Sections are read in order, each ending at a line containing the next marker: jobs up to
	/// Cecha, attributes up to Relacja, further attributes up to Eventy, and town events up to
	/// Potencjalne sytuacje. The first line is skipped and marker lines are consumed.
	/// </summary>
	private void readEventsAndAttributes() {
		using (StreamReader sr = new StreamReader("Assets/aiDemo.txt")) {
			string line;
			line = sr.ReadLine();
			while (!(line = sr.ReadLine()).Contains("Cecha")) {
				possibleJobs.Add(line);
			}
			while (!(line = sr.ReadLine()).Contains("Relacja")) {
				possibleAttributes.Add(line);
			}
			while (!(line = sr.ReadLine()).Contains("Eventy")) {
				possibleAttributes.Add(line);
			}
			while (!(line = sr.ReadLine()).Contains("Potencjalne sytuacje")) {
				possibleTownEvents.Add(line);
			}

			while (!sr.EndOfStream) {
				List<string> eventConditions = new List<string>();
				List<string> conditions = new List<string>();
				string description;
				string orderName;
				List<string> orderAttributes = new List<string>();
				GameController.lvl delay = GameController.lvl.whatever;
				line = sr.ReadLine();
				// Drops the first three characters of each rule line, then splits on & and :;
				// every token but the last is a condition, and a # marks a town-event condition.
				string[] split = line.Substring(3).Split(new char[] { '&', ':' });
				for (int i = 0; i < split.Length-1; i++) {
					split[i] = split[i].TrimStart().TrimEnd();
					if (split[i].Contains("#")) {
						eventConditions.Add(split[i].Trim(new char[] { '#' }));
					}
					else {
						conditions.Add(split[i]);
					}
				}
				//Description <- Description <delay DELAY Green>
				string[] descriptionAndOrder = split[split.Length - 1].Split(new char[] { '<' });
				description = descriptionAndOrder[0].TrimStart().TrimEnd();
				descriptionAndOrder[1] = descriptionAndOrder[1].TrimStart().TrimEnd();
				if (descriptionAndOrder[1].Contains(">")) {
					string[] orderAndAttributes = descriptionAndOrder[1].Split(new char[] { '>' });
					orderName = orderAndAttributes[0].TrimStart().TrimEnd();
					// Split(null) splits on whitespace; the token after DELAY is parsed by atolvl
					// into delay, and other tokens become order attributes.
					string[] attributeTokens = orderAndAttributes[1].TrimStart().TrimEnd().Split(null);
					bool delayNext = false;
					foreach (string s in attributeTokens) {
						if (delayNext) {
							delay = GameController.atolvl(s);
						} else {
							if (s == "DELAY") {
								delayNext = true;
							} else {
								orderAttributes.Add(s);
							}
						}
					}
				} else {
					// Without > there are no attributes, and the text after < is the order name.
					orderName = descriptionAndOrder[descriptionAndOrder.Length - 1].TrimStart().TrimEnd();
				}

				PossibleEvent possibleEvent = new PossibleEvent(eventConditions, conditions, description, orderName, orderAttributes, delay);
				events.Add(possibleEvent);
			}
		}
	}
	void Start() {
		readEventsAndAttributes();
		List<string> attributes = new List<string>();
		attributes.AddRange(possibleJobs.ToArray());
		attributes.AddRange(possibleAttributes.ToArray());
		
		// The mayor holds every job and attribute, so every rule whose conditions come from these
		// lists is available through the mayor.
		Villager mayor = new Villager(attributes);
		villagers.Add(mayor);

		for (int i = 0; i < villagersNumber; i++) {
			villagers.Add(new Villager());
		}
		
		foreach (Villager villager in villagers) {
			villager.assignEvents();
		}
		// Creates the first day's orders right away.
		nextDay();
	}
	void Update() {

	}
}
