/*
 * Runs the game's central loop and state. Start loads the level tables (not.txt, freshness.txt,
 * impl.txt, and.txt, or.txt) and the notebook pages (plant.txt), and works out each plant's
 * effects from its substance amounts. Player actions then move stock between notebook pages and
 * the flasks: adding, buying, extracting, merging, brewing and handing in orders. Effect levels
 * are combined through the aoi and noting table lookups. Most actions read state set earlier by UI
 * callbacks: active, activateIndex, activeBookIndex, freshness_lvl and plantQuantity. Update
 * advances game time and energy, fades the colour filter, holds the camera still while a canvas is
 * open, and calls nextDay for each full day passed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Events;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Reward money earned by end() during the day; nextDay adds it to the player's cash and then
	/// resets it.
	/// </summary>
	private float cashToAdd = 0;
	/// <summary>
	/// Flag set around the list update in newFlask.
	/// </summary>
	private bool flaskLock = false;
	/// <summary>
	/// Value handed out by newFlask, then incremented; it counts the flasks added so far.
	/// </summary>
	private int lastFlaskIndex = 0;
	/// <summary>
	/// Index into flasks of the flask that test, end, addPlant, merge, dilute and decoctMixture act
	/// on.
	/// </summary>
	public int active = 0;
	public int activeBookIndex = 0;
	/// <summary>
	/// Amount slot used by addPlant and extractPlant (0 to 4). In buyPlant it is the shop dropdown
	/// value and indexes cost: 0 for a plant, 1 for a seed.
	/// </summary>
	public int freshness_lvl = 0;
	/// <summary>
	/// Game seconds per real second in getDeltaTime; energy gains are divided by it, so
	/// timeTravel(1800) restores 1800 / 20 = 90 energy.
	/// </summary>
	public static float timeSpeed = 20.0f;
	public static float dayStartTime = 8.0f;
	public List<Flask> flasks = new List<Flask>();
	private Player player;
	public AudioSource ambientSource;
	/// <summary>
	/// Cached by the Instance getter.
	/// </summary>
	public static GameController _instance;
	public Notebook openedBook;
	public Order orderScroll;
	public float maxAmbientVolume = 0.08f;
	/// <summary>
	/// Current order; an effect of lvl.whatever accepts any value in orderTesting.
	/// </summary>
	public page order = new page();
	public Hourglass hourglass;
	/// <summary>
	/// Created lazily by addCanvasObserver or in Start, so registration may happen before Start
	/// runs.
	/// </summary>
	private List<CanvasOpenedObserver> canvasObservers;
	private List<DayTimer> dayTimers;

	/// <summary>
	/// Grey level kept equal in r, g and b; Update pushes it into the colour grading layer every
	/// frame.
	/// </summary>
	private Color colorFilter = Color.white;
	/// <summary>
	/// Kept at or below 100; setSaturation maps it to energy - 100, so 100 gives saturation 0 and
	/// 40 gives -60.
	/// </summary>
	private float energy = 100;

	//#######################################Lookup Table#################

	public int PLANT_EFFECTS_NUM = System.Enum.GetNames(typeof(PlantEffects)).Length;
	private enum PlantEffects
	{
		CURE,
		POISON,
		PAIN,
		RELIEF,
		STRENGTH,
		WEAKNESS,
		CONCENTRATION,
		STUPIDITY,
		SPEED,
		SLOW,
		DELAY
	}
	private string[] effectsNames = System.Enum.GetNames(typeof(PlantEffects));
	/// <summary>
	/// Filled in Start with the same names as effectsNames; writeEffects and writeOrderEffects walk
	/// it.
	/// </summary>
	private string[] effectNames;
	/// <summary>
	/// Maps both effect names and substance names to their enum positions. The two enums must not
	/// share a name, since map.Add in Start throws on a duplicate key.
	/// </summary>
	public Dictionary<string, int> map;
	private int PLANT_SUBSTANCES_NUM = System.Enum.GetNames(typeof(PlantSubstances)).Length;
	private enum PlantSubstances
	{
		QA,
		AS,
		AL,
		OSe,
		OT,
		KS,
		OSi
	}
	private string[] substancesNames = System.Enum.GetNames(typeof(PlantSubstances));
	private const int INDEX_PAGE_NUM = 4;
	/// <summary>
	/// Number of entries bookIndex lists per index page.
	/// </summary>
	public const int INDICES_PER_PAGE = 12;
	/// <summary>
	/// Pages 0 to 34 are plants, 35 to 41 are the seven substances in enum order (extractPlant
	/// writes to PLANT_NUM + i), and 42 to 47 are blank.
	/// </summary>
	private const int PAGE_NUM = 48;
	public const int PLANT_NUM = 35;
	/// <summary>
	/// whatever marks "any value" in orders; error marks unfilled table cells and failed lookups,
	/// and atolvl returns it for unknown text.
	/// </summary>
	public enum lvl {
		minimum,
		medium,
		maximum,
		none,
		whatever,
		error
	}

	private System.Random random = new System.Random();

	/// <summary>
	/// Rows 0 to 3 are (input, output) pairs read from not.txt and searched by noting. Start sets
	/// row 4's input to whatever after loading.
	/// </summary>
	private lvl[,] tnot = new lvl[5, 2];

	/// <summary>
	/// One row of a two-operand table: val is the left operand, and rest holds four (right operand,
	/// result) pairs that aoi searches.
	/// </summary>
	public class ttable
	{
		public lvl val = lvl.error;
		public lvl[,] rest = new lvl[4, 2];
	}
	/// <summary>
	/// Each table has four rows; Start fills every cell with error, then loadTtable reads the
	/// values from a file.
	/// </summary>
	private ttable[] tor = new ttable[4];
	private ttable[] tand = new ttable[4];
	private ttable[] timpl = new ttable[4];
	private ttable[] tfresh = new ttable[4];

	/// <summary>
	/// t holds substance amounts indexed like PlantSubstances, and effect holds one level per
	/// PlantEffects entry.
	/// </summary>
	public class plant
	{
		public string name;
		public lvl[] effect = new lvl[System.Enum.GetNames(typeof(PlantEffects)).Length];
		public int[] t = new int[System.Enum.GetNames(typeof(PlantSubstances)).Length];
	}

	public class page
	{
		public string head = " ", desc = "";
		/// <summary>
		/// ing marks a single-substance page, whose stock is only ammount[0]; tested makes
		/// testing() charge energy only once.
		/// </summary>
		public bool ing, tested, bomb;
		public MixtureState bombOrder;
		public float knowledgeLevel;
		public plant p = new plant();
		/// <summary>
		/// For plant pages: rows 0 to 2 hold the effects for dropdown freshness 1 to 3, and row 3
		/// is the fixed spoiled profile; addPlant reads row freshness_lvl - 1.
		/// </summary>
		public plant[] freshness = new plant[4];
		public const int freshness_lvl_num = 5;
		/// <summary>
		/// Slots 0 to 4 follow the freshness dropdown order, and slot 5 holds seeds (getPlant
		/// without the dryer and buyPlant with the seed option use it).
		/// </summary>
		public int[] ammount = new int[freshness_lvl_num + 1];
		/// <summary>
		/// cost[0] is the price of a plant portion or of 100 units of a substance; cost[1] is the
		/// price of a seed.
		/// </summary>
		public float[] cost = new float[2];
		public string notes = " ";
		public string orderNotes = "";
		/// <summary>
		/// -1 hides the detection-chance and days-left line.
		/// </summary>
		public int daysLeft = -1;

		/// <summary>
		/// In shop mode the cash line goes in front and prices replace the stock counts. Otherwise
		/// a substance page shows one count and a plant page shows all six slots.
		/// </summary>
		public string paging(bool shop = false)
		{
			string s = head + "\n";

			if (daysLeft >= 0)
			{
				s += "Prawdopodobieństwo rozpoznania oszustwa: " + knowledgeLevel + "%\nDni do końca: " + daysLeft + "\n";
			}

			if (shop)
			{
				s = "Posiadane pieniądze: " + Player.Instance.cash + "szt\n\n" + s +
					"Koszt: " + cost[0] + "szt" + (ing ? "/100j" : "/porcja rośliny, " + cost[1] + "/nasiono");
			}
			else if (ing)
			{
				s += "Ilość: " + ammount[0];
			}
			else
			{
				s += "Ilość: świeżość maximum: " + ammount[0] + ", medium: " + ammount[1] + ", \nminimum: " + ammount[2] + ", ususzone: " + ammount[3] + ", \nzepsute: " + ammount[4] +
					", nasiona: " + ammount[5];
			}

			return s + "\n" + desc + "\n" + orderNotes;
		}

		/// <summary>
		/// Moves stock down one freshness step: 100 portions in slot 0 become slot 1, then slot 2,
		/// then are added to spoiled slot 4. Slots 3 and 5 are untouched. nextDay calls this every
		/// second day.
		/// </summary>
		public void aging()
		{
			ammount[4] += ammount[2];
			ammount[2] = ammount[1];
			ammount[1] = ammount[0];
			ammount[0] = 0;
		}

		/// <summary>
		/// The bombOrder reference and the strings are also shared with the copy through
		/// MemberwiseClone.
		/// </summary>
		public page DeepCopy()
		{
			// The plant's arrays, the amounts and the costs are copied; the freshness rows are shared.
			page copy = (page)MemberwiseClone();
			copy.p = new plant { name = p.name, effect = (lvl[])p.effect.Clone(), t = (int[])p.t.Clone() };
			copy.ammount = (int[])ammount.Clone();
			copy.cost = (float[])cost.Clone();
			return copy;
		}
	}

	//#####################################################################
	private class book
	{
		public page[] pages = new page[PAGE_NUM];
	}

	private book notebook = new book();
	#region Fields

	public CanvasGroup canvas;

	public GameObject
		canvasScroll,
		canvasBook,
		canvasLight;

	public Text
		canvasScrollText,
		canvasFirstPage,
		canvasSecondPage;

	public Button
		close,
		back,
		next,
		activate,
		delete,
		decoct,
		add;

	public InputField quantity;

	public Dropdown freshness;

	public Text freshnessText;

	/// <summary>
	/// Set by changePlantQuantity; if the text does not parse, int.TryParse sets it to 0.
	/// </summary>
	public int plantQuantity;

	/// <summary>
	/// Second flask index, used by merge (as the source) and by setActive.
	/// </summary>
	public int activateIndex = -1;

	public Camera playerCamera;
	public UnityStandardAssets.Characters.FirstPerson.FirstPersonController controller;
	public PostProcessVolume postFX;
	private ColorGrading colorGradingLayer;

	/// <summary>
	/// nextDay increments it; even values trigger aging.
	/// </summary>
	internal int dayCount;

	/// <summary>
	/// Set by openBook; closeCanvas charges 1800 game seconds when it is true.
	/// </summary>
	private bool shop = false;

	/// <summary>
	/// When true, Update darkens the filter; changeColorFilter clears it once the filter reaches 0,
	/// and then it brightens again.
	/// </summary>
	private bool isFadingOut = false;

	internal bool isExtracting = false;

	/// <summary>
	/// Captured when a canvas opens and reapplied every Update while the canvas is shown, so the
	/// view stays still.
	/// </summary>
	private Quaternion cameraRotation;
	private Vector3 cameraPosition;
	private bool canvasHidden;
	/// <summary>
	/// Game seconds into the current day; Update's loop subtracts a day at a time through nextDay.
	/// </summary>
	private float time;
	#endregion

	#region HelperFunctions

	
	/// <summary>
	/// A normal insert adds 20 portions at maximum freshness (slot 0); the dryer adds 1 portion to
	/// slot 3.
	/// </summary>
	internal void insertPlant(int notebookPageIndex, bool dryer)
	{
		int index = 0;
		int quantity = 20;


        if (dryer)
        {
			index = 3;
			quantity = 1;
        }

		notebook.pages[notebookPageIndex].ammount[index] += quantity;
	}

	internal string getPlantName(int notebookPageIndex)
	{
		return notebook.pages[notebookPageIndex].head;
	}

	public static GameController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameController>();
				if (_instance == null)
				{
					GameObject controller = new GameObject("gameController");
					_instance = controller.AddComponent<GameController>();
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// The dryer takes from slot 0, otherwise seeds come from slot 5. Because of the &amp;&amp;
	/// order, no energy is charged when the stock is 0.
	/// </summary>
	internal bool getPlant(bool dryer, float cost)
	{
		int number = dryer ? 0 : 5;

		if (notebook.pages[activeBookIndex].ammount[number] > 0 && getEnergy(cost))
		{
			notebook.pages[activeBookIndex].ammount[number]--;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Picks the input level of one of the first three tnot rows; rand() is non-negative, so the
	/// modulo is 0 to 2.
	/// </summary>
	internal void randomize(ref lvl attribute)
	{
		attribute = tnot[rand() % 3, 0];
	}

	/// <summary>
	/// Returns the count of flasks added before this one, which equals the new list position while
	/// every addition goes through here and none are removed.
	/// </summary>
	public int newFlask(Flask flask)
	{
		while (flaskLock)
        {
			
        }
		flaskLock = true;
		flasks.Add(flask);
		int index = lastFlaskIndex;
		lastFlaskIndex++;
		flaskLock = false;

		return index;
	}

	/// <summary>
	/// Checks run in priority order: over 600 seconds of brewing wins even over an empty or stopped
	/// cauldron.
	/// </summary>
	internal string getClaudronText()
	{
		float decoctTime = flasks[active].decoctationTime;

		if (decoctTime >= 600f)
			return "Trzymałeś wywar za długo, teraz nie nada się do niczego.";

		if (flasks[active].empty)
			return "Kocioł jest pusty.";

		if (flasks[active].stop)
			return "Chcesz warzyć?";

		return "Warzenie już trwa " + TimeManager.TimeFormat.hmsFromFloat(decoctTime) + ".";
	}

	internal void timeTravel()
	{
		timeTravel(TimeManager.TimeFormat.toFloat(quantity.text));
	}

	/// <summary>
	/// time may pass 86400 here; the day rollover happens in the next Update.
	/// </summary>
	internal void timeTravel(float timeToTravel)
	{
		isFadingOut = true;
		time += timeToTravel;
		regainEnergy(timeToTravel / timeSpeed);
	}

	internal float getTime()
	{
		return time;
	}

	public void changeFreshness(int value)
	{
		freshness_lvl = value;
	}

	/// <summary>
	/// A positive value brightens and a negative one darkens. Volume moves by the same fraction of
	/// maxAmbientVolume and is capped there. At delta 0.02 per frame, a full fade from 1 to 0 takes
	/// 50 frames.
	/// </summary>
	private void changeColorFilter(float value)
	{
		ambientSource.volume += value * maxAmbientVolume;
		ambientSource.volume = System.Math.Min(ambientSource.volume, maxAmbientVolume);

		float nextValue = colorFilter.r + value;

		if (nextValue > 1)
        {
			nextValue = 1;
		}
		else if (nextValue < 0)
		{
			nextValue = 0;
			isFadingOut = false;
		}

		colorFilter.r = nextValue;
		colorFilter.g = nextValue;
		colorFilter.b = nextValue;
	}

	private void setSaturation()
	{
		colorGradingLayer.saturation.value = energy - 100;
	}

	internal float getEnergy()
	{
		return energy;
	}

	/// <summary>
	/// A gate used before actions that cost energy. On failure it shows a message scroll with back
	/// and next hidden; on success it deducts the cost and refreshes saturation.
	/// </summary>
	internal bool getEnergy(float cost)
	{
		if (energy < cost)
		{
			setCanvas(true, "");
			setCanvas(false, "Nie masz na tyle energii.");
			setBack(false, null, "Poprzedni");
			setNext(false, null, "Następny");

			return false;
		}

		energy -= cost;
		setSaturation();

		return true;
	}

	private void regainEnergy(float gainedEnergy)
	{
		energy += gainedEnergy;

		if (energy > 100)
		{
			energy = 100;
		}

		setSaturation();
	}

	/// <summary>
	/// Matches by substring in this order, so "whatever" and "error" in a file both become
	/// lvl.error and are rejected by the loaders.
	/// </summary>
	public static lvl atolvl(string a)
	{
		if (a.Contains("minimum"))
			return lvl.minimum; else if
			(a.Contains("medium"))
			return lvl.medium; else if
			(a.Contains("maximum"))
			return lvl.maximum; else if
			(a.Contains("none"))
			return lvl.none;


		return lvl.error;
	}

	private string lvltoa(lvl a)
	{
		return a.ToString();
	}

	/// <summary>
	/// none is the bottom step, so lowering none keeps none; whatever and error are returned
	/// unchanged.
	/// </summary>
	public lvl lowerlvl(lvl a)
	{
		if (a == lvl.maximum)
			return lvl.medium;
		if (a == lvl.medium)
			return lvl.minimum;
		if (a == lvl.minimum)
			return lvl.none;


		return a;
	}

	/// <summary>
	/// maximum is the top step and stays maximum; none rises to minimum.
	/// </summary>
	public lvl higherlvl(lvl a)
	{
		if (a == lvl.minimum)
			return lvl.medium;
		if (a == lvl.medium)
			return lvl.maximum;
		if (a == lvl.none)
			return lvl.minimum;


		return a;
	}

	/// <summary>
	/// Reads 16 tab-separated lines (left, right, result) in four groups of four. The first line of
	/// a group sets the row's val, and each line fills one rest pair. An unreadable level throws
	/// through err; these calls in Start are not inside a try.
	/// </summary>
	private void loadTtable(ref ttable[] table, string filename)
	{
		using (StreamReader sr = new StreamReader(filename))
		{
			for (int i = 0; i < 4; i++)
			{
				string[] tab = sr.ReadLine().Split('\t');
				lvl x = atolvl(tab[0]);

				if (x == lvl.error)
					err();

				if (table[i].val == lvl.error)
					table[i].val = x;

				if (table[i].val == x)
				{
					for (int j = 0; j < 4; j++)
					{
						if (table[i].rest[j, 0] == lvl.error)
						{
							for (int n = 0; n < 2; n++)
							{
								x = atolvl(tab[n + 1]);
								if (x == lvl.error)
									err();

								table[i].rest[j, n] = x;
							}
						}
						if (j != 3)
						{
							tab = sr.ReadLine().Split('\t');
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Lowers DELAY by at most one step per call. At 400 seconds, maximum becomes medium on one
	/// call and minimum on the next.
	/// </summary>
	internal void accelerate(ref plant p, float decoctationTime)
	{
		if (decoctationTime >= 180f
			&& p.effect[map["DELAY"]] == lvl.maximum)
			p.effect[map["DELAY"]] = lvl.medium;
		else if (decoctationTime >= 300f
			&& p.effect[map["DELAY"]] == lvl.medium)
			p.effect[map["DELAY"]] = lvl.minimum;
	}

	/// <summary>
	/// For each opposite pair (a, b), timpl decides the survivor: none keeps a, maximum keeps b,
	/// anything else picks one at random. The survivor is replaced by aoi(survivor, noting(other),
	/// tand), the other is set to none, and make_effectd then reapplies the substance-driven
	/// effects.
	/// </summary>
	internal void decoctFlask(Flask flask)
	{
		for (int i = 0; i < PLANT_EFFECTS_NUM - 1; i+=2)
		{
			lvl x = aoi(flask.pg.p.effect[i], flask.pg.p.effect[i + 1], timpl);

			if (x == lvl.none)
			{
				flask.pg.p.effect[i] = aoi(flask.pg.p.effect[i], noting(flask.pg.p.effect[i + 1], tnot), tand);
				flask.pg.p.effect[i + 1] = lvl.none;
			}
			else if (x == lvl.maximum)
			{
				flask.pg.p.effect[i + 1] = aoi(flask.pg.p.effect[i + 1], noting(flask.pg.p.effect[i], tnot), tand);
				flask.pg.p.effect[i] = lvl.none;
			}
			else
			{
				int r = rand() % 2;
				flask.pg.p.effect[i + r] = aoi(flask.pg.p.effect[i + r], noting(flask.pg.p.effect[i + 1 - r], tnot), tand);
				flask.pg.p.effect[i + 1 - r] = lvl.none;
			}
		}
		make_effectd(ref flask.pg.p);
	}

	public void setActive()
	{
		active = activateIndex;
		add.gameObject.SetActive(false);
	}

	/// <summary>
	/// Writes 16 lines, one per rest pair, as "val + right = result".
	/// </summary>
	private string getTtableString(ttable[] table)
	{
		string x = "";

		for (int i = 0; i < 4; ++i)
		{
			for (int j = 0; j < 4; ++j)
			{
				x = x + lvltoa(table[i].val) + " + " + lvltoa(table[i].rest[j, 0]) + " = " + lvltoa(table[i].rest[j, 1]) + "\n";
			}
		}

		return x;
	}
	public string getTORstring()
	{
		return getTtableString(tor);
	}
	public string getTANDstring()
	{
		return getTtableString(tand);
	}
	public string getTIMPLstring()
	{
		return getTtableString(timpl);
	}
	public string getTFRESHstring()
	{
		return getTtableString(tfresh);
	}
	/// <summary>
	/// Lists only rows 0 to 3, the ones noting searches.
	/// </summary>
	public string getTNOTstring()
	{
		string x = "";

		for (int j = 0; j < 4; j++)
		{
			x = x + lvltoa(tnot[j, 0]) + " = " + lvltoa(tnot[j, 1]) + "\n";
		}
		return x;
	}
	public int rand()
	{
		return random.Next();
	}

	/// <summary>
	/// Uses percentages: QA below 20 gives maximum, 20 to 64 medium, 65 or more minimum; for
	/// example, QA 30 gives medium.
	/// </summary>
	private void make_effect_delay(ref plant p, ref int[] t)
	{
		if (t[map["QA"]] < 20)
			p.effect[map["DELAY"]] = lvl.maximum;
		else if (t[map["QA"]] < 65)
			p.effect[map["DELAY"]] = lvl.medium;
		else
			p.effect[map["DELAY"]] = lvl.minimum;
	}

	/// <summary>
	/// Uses raw amounts, not percentages. If both AL and QA are nonzero but the ratio test fails,
	/// POISON keeps its previous value; make_effect_cure resets it first.
	/// </summary>
	private void make_effect_poison(ref plant p, ref int[] t)
	{
		if (p.t[map["AL"]] == 0 || p.t[map["QA"]] == 0)
		{
			p.effect[map["POISON"]] = lvl.none;
		}
		else
		{
			int sum = p.t[map["AL"]] + p.t[map["QA"]];

			// Integer test of an AL:QA mix near 1:5; for AL 10 and QA 50, sum is 60, 60/10 is 6
			// with remainder 0 and 60/50 is 1 with remainder 10, so the result is maximum.
			if (sum / p.t[map["AL"]] == 6 && sum % p.t[map["AL"]] < sum / 8 && sum / p.t[map["QA"]] == 1 && sum % p.t[map["QA"]] <= sum / 4)
				p.effect[map["POISON"]] = lvl.maximum;
		}

		if (p.effect[map["POISON"]] != lvl.none)
		{
			p.effect[map["CURE"]] = lvl.none;
		}
	}

	/// <summary>
	/// POISON is reset and recomputed first because any poison blocks CURE. Otherwise AS + AL in
	/// percent decides: below 2 none, below 20 minimum, below 70 medium, else maximum; AS 15 and AL
	/// 10 give 25, so medium.
	/// </summary>
	private void make_effect_cure(ref plant p, ref int[] t)
	{
		p.effect[map["POISON"]] = lvl.none;
		make_effect_poison(ref p, ref t);
		int suma = t[map["AS"]] + t[map["AL"]];
		if (p.effect[map["POISON"]] != lvl.none || suma < 2)
		{
			p.effect[map["CURE"]] = lvl.none;
		}
		else if (suma < 20)
			p.effect[map["CURE"]] = lvl.minimum;
		else if (suma < 70)
			p.effect[map["CURE"]] = lvl.medium;
		else
			p.effect[map["CURE"]] = lvl.maximum;
	}

	/// <summary>
	/// Equal raw OT or OSe and OSi amounts give maximum; otherwise the percentage gap decides, with
	/// a gap under 5 giving medium and under 10 giving minimum (OT 30, OSi 34 gives medium). If no
	/// case matches, SLOW keeps its earlier value. Any SLOW clears SPEED.
	/// </summary>
	private void make_effect_slow(ref plant p, ref int[] t)
	{
		if (p.t[map["OT"]] == p.t[map["OSi"]] || p.t[map["OSe"]] == p.t[map["OSi"]])
		{
			p.effect[map["SLOW"]] = lvl.maximum;
		}
		else if ((t[map["OT"]] > t[map["OSi"]] - 5 && t[map["OT"]] < t[map["OSi"]] + 5) || (t[map["OSe"]] > t[map["OSi"]] - 5 && t[map["OSe"]] < t[map["OSi"]] + 5))
		{
			p.effect[map["SLOW"]] = lvl.medium;
		}
		else if ((t[map["OT"]] > t[map["OSi"]] - 10 && t[map["OT"]] < t[map["OSi"]] + 10) || (t[map["OSe"]] > t[map["OSi"]] - 10 && t[map["OSe"]] < t[map["OSi"]] + 10))
		{
			p.effect[map["SLOW"]] = lvl.minimum;
		}

		if (p.effect[map["SLOW"]] != lvl.none)
		{
			p.effect[map["SPEED"]] = lvl.none;
		}
	}

	/// <summary>
	/// SLOW is recomputed first because it blocks SPEED. OSi percent below 10 gives none, below 20
	/// minimum, below 70 medium, else maximum.
	/// </summary>
	private void make_effect_speed(ref plant p, ref int[] t)
	{
		p.effect[map["SLOW"]] = lvl.none;
		make_effect_slow(ref p, ref t);
		if (p.effect[map["SLOW"]] != lvl.none || t[map["OSi"]] < 10)
			p.effect[map["SPEED"]] = lvl.none;
		else if (t[map["OSi"]] < 20)
			p.effect[map["SPEED"]] = lvl.minimum;
		else if (t[map["OSi"]] < 70)
			p.effect[map["SPEED"]] = lvl.medium;
		else
			p.effect[map["SPEED"]] = lvl.maximum;
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so the KS-near-AL range (gap under 5) is a single clause.
	/// If no branch matches, PAIN keeps its prior value, which callers reset beforehand.
	/// </summary>
	private void make_effect_pain(ref plant p, ref int[] t)
	{
		if (t[map["OT"]] > 30 ||
			t[map["AS"]] < 20 ||
			t[map["KS"]] > t[map["AL"]] - 5 && t[map["KS"]] < t[map["AL"]] + 5)
			p.effect[map["PAIN"]] = lvl.maximum;
		else if (t[map["AS"]] < 50)
			p.effect[map["PAIN"]] = lvl.medium;
		else if (t[map["AS"]] < 65)
			p.effect[map["PAIN"]] = lvl.minimum;


		if (p.effect[map["PAIN"]] != lvl.none)
		{
			p.effect[map["RELIEF"]] = lvl.none;
		}
	}

	/// <summary>
	/// After PAIN is rebuilt, AS percent decides: below 69 none, 69 to 75 minimum, 76 to 83 medium,
	/// 84 or more maximum.
	/// </summary>
	private void make_effect_relief(ref plant p, ref int[] t)
	{
		p.effect[map["PAIN"]] = lvl.none;
		make_effect_pain(ref p, ref t);
		if (p.effect[map["PAIN"]] != lvl.none || t[map["AS"]] < 69)
			p.effect[map["RELIEF"]] = lvl.none;
		else if (t[map["AS"]] < 76)
			p.effect[map["RELIEF"]] = lvl.minimum;
		else if (t[map["AS"]] < 84)
			p.effect[map["RELIEF"]] = lvl.medium;
		else
			p.effect[map["RELIEF"]] = lvl.maximum;
	}

	/// <summary>
	/// Uses raw amounts. The two integer quotients require OSi &lt; QA &lt; 2 * OSi, and then
	/// remainder is QA - OSi compared against thirtieths of the sum. For QA 27 and OSi 14: sum 41,
	/// remainder 13, divider about 1.37, so 13 falls between 9 and 10 dividers and gives minimum.
	/// STUPIDITY copies that level before the WEAKNESS adjustments. Returns whether STUPIDITY is
	/// maximum.
	/// </summary>
	private bool make_effect_weak(ref plant p, ref int[] t)
	{
		if (p.t[map["QA"]] == 0 || p.t[map["OSi"]] == 0)
		{
			p.effect[map["WEAKNESS"]] = lvl.none;
		}
		else
		{
			int sum = p.t[map["QA"]] + p.t[map["OSi"]];

			if (sum / p.t[map["QA"]] == 1 && sum / p.t[map["OSi"]] == 2)
			{
				float remainder = sum % p.t[map["OSi"]];
				float divider = sum / 30f;

				if (remainder > divider * 15 || remainder < divider * 9)
					p.effect[map["WEAKNESS"]] = lvl.none;
				else if (remainder > divider * 14 || remainder < divider * 10)
					p.effect[map["WEAKNESS"]] = lvl.minimum;
				else if (remainder > divider * 13 || remainder < divider * 11)
					p.effect[map["WEAKNESS"]] = lvl.medium;
				else
					p.effect[map["WEAKNESS"]] = lvl.maximum;

				p.effect[map["STUPIDITY"]] = p.effect[map["WEAKNESS"]];

				if (remainder > divider * 13)
					p.effect[map["WEAKNESS"]] = lvl.maximum;
				else if (remainder < divider * 9 && remainder > divider * 6)
					p.effect[map["WEAKNESS"]] = lvl.minimum;

			}
			else
				p.effect[map["WEAKNESS"]] = lvl.none;
		}

		return p.effect[map["STUPIDITY"]] == lvl.maximum;
	}

	/// <summary>
	/// Runs the weakness check first because any WEAKNESS blocks STRENGTH; the remaining tests use
	/// percentages.
	/// </summary>
	private void make_effect_strong(ref plant p, ref int[] t)
	{
		make_effect_weak(ref p, ref t);
		if (p.effect[map["WEAKNESS"]] != lvl.none)
			p.effect[map["STRENGTH"]] = lvl.none;
		else if (t[map["OT"]] > 30)
			p.effect[map["STRENGTH"]] = lvl.maximum;
		else if (t[map["OSe"]] < 10 && t[map["OT"]] < 5)
			p.effect[map["STRENGTH"]] = lvl.none;
		else if (t[map["OSi"]] < 20 && t[map["OT"]] < 5)
			p.effect[map["STRENGTH"]] = lvl.minimum;
		else
			p.effect[map["STRENGTH"]] = lvl.medium;
	}

	/// <summary>
	/// Only raises the level: a value above 48 does not override an existing maximum, and a value
	/// above 40 does not override medium or maximum.
	/// </summary>
	private void make_effect_stupidity(ref plant p, ref int[] t)
	{
		if (t[map["OSi"]] > 55)
			p.effect[map["STUPIDITY"]] = lvl.maximum;
		else if (p.effect[map["STUPIDITY"]] != lvl.maximum)
		{
			if (t[map["OSi"]] > 48)
				p.effect[map["STUPIDITY"]] = lvl.medium;
			else if (p.effect[map["STUPIDITY"]] != lvl.medium && t[map["OSi"]] > 40)
				p.effect[map["STUPIDITY"]] = lvl.minimum;
		}
	}

	/// <summary>
	/// Resets STUPIDITY first, which discards the value make_effect_weak copied into it.
	/// CONCENTRATION needs KS and QA high together, or KS above 60 alone for minimum.
	/// </summary>
	private void make_effect_concentration(ref plant p, ref int[] t)
	{
		p.effect[map["STUPIDITY"]] = lvl.none;
		make_effect_stupidity(ref p, ref t);
		if (p.effect[map["STUPIDITY"]] != lvl.none)
			p.effect[map["CONCENTRATION"]] = lvl.none;
		else if (t[map["KS"]] > 50 && t[map["QA"]] > 19)
			p.effect[map["CONCENTRATION"]] = lvl.maximum;
		else if (t[map["KS"]] > 40 && t[map["QA"]] > 19)
			p.effect[map["CONCENTRATION"]] = lvl.medium;
		else if (t[map["KS"]] > 60)
			p.effect[map["CONCENTRATION"]] = lvl.minimum;
		else
			p.effect[map["CONCENTRATION"]] = lvl.none;
	}

	/// <summary>
	/// Integer percentages rounded down, so they may total under 100 (1, 1, 1 gives 33 each). The
	/// total must be nonzero, because integer division by zero throws.
	/// </summary>
	private int[] substancePercentage(ref plant p)
	{
		int sum = 0;
		int[] t = new int[PLANT_SUBSTANCES_NUM];

		for (int i = 0; i < PLANT_SUBSTANCES_NUM; i++)
		{
			sum += p.t[i];
		}

		for (int i = 0; i < PLANT_SUBSTANCES_NUM; i++)
		{
			t[i] = p.t[i] * 100 / sum;
		}

		return t;
	}

	/// <summary>
	/// Order matters: each step computes the opposite effect inside itself (poison in cure, slow in
	/// speed, pain in relief, weakness in strong, stupidity in concentration), so the later steps
	/// see the earlier results.
	/// </summary>
	private void make_effect(ref plant p)
	{
		int[] t = substancePercentage(ref p);

		make_effect_delay(ref p, ref t);
		make_effect_cure(ref p, ref t);
		make_effect_speed(ref p, ref t);
		make_effect_relief(ref p, ref t);
		make_effect_strong(ref p, ref t);
		make_effect_concentration(ref p, ref t);
	}

	/// <summary>
	/// Applies substance rules on top of brewed levels without resetting first, so poison, slow and
	/// pain can only be raised. Weakness and stupidity are recomputed but restored to their brewed
	/// values unless STUPIDITY came out maximum (OSi above 55 can still set it). The suppression
	/// rules run last.
	/// </summary>
	private void make_effectd(ref plant p)
	{
		int[] t = substancePercentage(ref p);

		make_effect_poison(ref p, ref t);
		make_effect_slow(ref p, ref t);

		if (t[map["OT"]] > 30)
			p.effect[map["PAIN"]] = lvl.maximum;

		if (p.effect[map["PAIN"]] != lvl.none)
		{
			p.effect[map["RELIEF"]] = lvl.none;
		}

		lvl weakness = p.effect[map["WEAKNESS"]];
		lvl stupidity = p.effect[map["STUPIDITY"]];
		p.effect[map["STUPIDITY"]] = lvl.none;

		if (!make_effect_weak(ref p, ref t))
		{
			p.effect[map["WEAKNESS"]] = weakness;
			p.effect[map["STUPIDITY"]] = stupidity;

			if (t[map["OSi"]] > 55)
				p.effect[map["STUPIDITY"]] = lvl.maximum;
		}

		if (p.effect[map["WEAKNESS"]] != lvl.none)
			p.effect[map["STRENGTH"]] = lvl.none;

		if (p.effect[map["STUPIDITY"]] != lvl.none)
			p.effect[map["CONCENTRATION"]] = lvl.none;
	}

	/// <summary>
	/// Expects the name, then seven tab-separated integers. A value of 100 marks a pure substance:
	/// it is stored as 1 and the page becomes ing. Plant pages derive freshness rows 0 to 2 through
	/// tfresh with medium, minimum and maximum, skipping DELAY, which is copied. Row 3 is the fixed
	/// spoiled profile, and plants start with 100 portions at top freshness.
	/// </summary>
	private void newpage(string line, ref page pg)
	{
		pg.notes = "Notes\n";
		string[] data = line.Split('\t');
		pg.head = data[0];
		pg.p.name = pg.head;
		for (int i = 0; i < 4; i++)
		{
			pg.freshness[i] = new plant();
		}
		pg.ing = false;

		for (int i = 0; i < PLANT_SUBSTANCES_NUM; i++)
		{
			pg.p.t[i] = int.Parse(data[1 + i]);
			if (pg.p.t[i] == 100)
			{
				pg.p.t[i] = 1;
				pg.ing = true;
			}
		}

		make_effect(ref pg.p);

		if (pg.ing)
		{
			pg.cost[0] = 7;
			for (int i = 0; i < 6; ++i)
			{
				pg.ammount[i] = 0;
			}
			pg.desc = "Substance\n\n";
		}
		else
		{
			pg.cost[0] = 1;
			pg.cost[1] = 3;
			lvl[] subs = { lvl.medium, lvl.minimum, lvl.maximum };

			for (int k = 0; k < 3; k++)
			{
				for (int i = 0; i < PLANT_EFFECTS_NUM - 1; ++i)
				{
					pg.freshness[k].effect[i] = aoi(pg.p.effect[i], subs[k], tfresh);
				}
				pg.freshness[k].effect[map["DELAY"]] = pg.p.effect[map["DELAY"]];
			}

			for (int k = 0; k < PLANT_EFFECTS_NUM; k++)
			{
				pg.freshness[3].effect[k] = lvl.none;
			}
			pg.freshness[3].effect[map["POISON"]] = lvl.minimum;
			pg.freshness[3].effect[map["DELAY"]] = lvl.medium;

			pg.ammount[0] = 100;
			for (int i = 1; i < 6; ++i)
			{
				pg.ammount[i] = 0;
			}
			pg.desc = "Plant\n\n";
		}

		writeEffects(ref pg);
		writeSubstances(ref pg);
	}

	/// <summary>
	/// The loop runs over all effects and guards the shorter substance array; ing makes paging show
	/// a single amount.
	/// </summary>
	public void newblank(ref page pg)
	{
		pg.notes = "Notes\n";
		pg.head = "Blank";
		pg.desc = "Blank";
		pg.p.name = pg.head;
		pg.ing = true;
		pg.tested = false;

		for (int i = 0; i < PLANT_EFFECTS_NUM; i++)
		{
			if (i < PLANT_SUBSTANCES_NUM)
				pg.p.t[i] = 0;
			pg.p.effect[i] = lvl.none;
		}
	}
	#endregion HelperFunctions

	#region MainLoopFunctions

	internal void sleep()
    {
		sleep(TimeManager.TimeFormat.toFloat(quantity.text));
	}

	/// <summary>
	/// Player stamina is restored by the same game-seconds amount.
	/// </summary>
	public void sleep(float timeToSleep)
	{
		timeTravel(timeToSleep);
		player.regainStamina(timeToSleep);
	}

	/// <summary>
	/// Update calls this once for each full day in time, so a long time travel can run several days
	/// in one frame (180000 seconds runs two and leaves 7200). Aging touches only the PLANT_NUM
	/// plant pages.
	/// </summary>
	public void nextDay()
	{
		foreach (var observer in dayTimers)
		{
			observer.notifyDayChange(1);
		}

		aiController.Instance.nextDay();
		dayCount++;
		time -= 86400;
		if (dayCount % 2 == 0)
		{
			for (int i = 0; i < PLANT_NUM; ++i)
			{
				notebook.pages[i].aging();
			}
		}
		player.cash += cashToAdd;
		cashToAdd = 0;
	}

	/// <summary>
	/// Appends only the constrained effects to desc.
	/// </summary>
	public void writeOrderEffects(ref page order)
	{
		foreach (var name in effectNames)
		{
			lvl x = order.p.effect[map[name]];
			if (x != lvl.whatever)
			{
				order.desc += name + ": " + lvltoa(x) + "\n";
			}
		}
	}

	/// <summary>
	/// A description already supplied with the order is kept.
	/// </summary>
	public void newtask()
	{
		order = aiController.Instance.nextOrder();

		if (order.desc == "")
			writeOrderEffects(ref order);
	}

	public void dilute()
	{
		flasks[active].dilute();
	}

	/// <summary>
	/// A bomb order first checks the substances through bombOrder.test; then every effect must
	/// equal the order's level or be whatever, stopping at the first mismatch.
	/// </summary>
	private bool orderTesting(ref page pg)
	{
		bool ok = true;

		if (order.bomb)
		{
			ok = order.bombOrder.test(ref pg.p.t);
		}

		for (int j = 0; j < PLANT_EFFECTS_NUM; j++)
		{
			ok = ok && (order.p.effect[j] == lvl.whatever || (order.p.effect[j] == pg.p.effect[j]));
			if (!ok)
				break;
		}

		return ok;
	}

	/// <summary>
	/// Checks in order: brewed (bombs excepted), then enough portions. Next comes the detection
	/// roll: rand() % 100 &lt;= knowledgeLevel * modifier tests the real potion (50 * 0.8 = 40
	/// passes on 41 of 100 values). If that roll misses and a placebo exists, a second roll at the
	/// unmodified level tests the placebo. With no test, the order counts as passed. Payment waits
	/// for nextDay.
	/// </summary>
	public void end()
	{
		if (!flasks[active].decocted && !order.bomb)
		{
			string test = "Eliksir nie jest zwarzony. \nNie możesz go oddać.";

			setCanvas(false, test);
			setBack(false, null, "Poprzedni");
			setActivate(false, null, "Wybierz");
			setNext(false, null, "Następny");

			return;
		}

		// A bomb is handed in unbrewed, so its portions are counted here.
		if (order.bomb && flasks[active].pg.ammount[0] == 0)
			flasks[active].setQuantity();

		if (flasks[active].pg.ammount[0] < order.ammount[0])
		{
			string test = "Za mało sztuk.";

			setCanvas(false, test);
			setBack(false, null, "Poprzedni");
			setActivate(false, null, "Wybierz");
			setNext(false, null, "Następny");

			return;
		}

		bool newTask = true;

		float knowledgeLevel = order.knowledgeLevel * flasks[active].knowledgeLevelModificator;

		if (rand() % 100 <= knowledgeLevel)
		{
			newTask = orderTesting(ref flasks[active].pg);
		}
		else if (flasks[active].placebo != null && rand() % 100 <= order.knowledgeLevel)
		{
			newTask = orderTesting(ref flasks[active].placebo);
		}

		if (newTask)
		{
			cashToAdd += order.cost[0];
		}

		// Portions are taken whether or not the test passed.
		flasks[active].pg.ammount[0] -= order.ammount[0];
		if (flasks[active].pg.ammount[0] < 1)
			flasks[active].delete();
		orderScroll.newTask();
	}

	private string paging(page pg)
	{
		return pg.paging();
	}

	/// <summary>
	/// Energy is charged only on the first test; after that, desc is rebuilt from the effects.
	/// </summary>
	private bool testing(ref page pg)
	{
		bool energyEnough = (pg.tested || getEnergy(10));

		if (energyEnough)
		{
			pg.tested = true;
			pg.desc = "";
			writeEffects(ref pg);
		}

		return energyEnough;
	}

	public void writeEffects(ref page pg)
	{
		foreach (var name in effectNames)
		{
			pg.desc += name + ": " + lvltoa(pg.p.effect[map[name]]) + "\n";
		}
	}

	private void writeSubstances(ref page pg)
	{
		foreach (var name in substancesNames)
		{
			pg.notes += name + ": " + pg.p.t[map[name]] + "\n";
		}
	}
	public void test()
	{
		if (testing(ref flasks[active].pg))
		{
			flasks[active].OnMouseDown();
		}
	}

	/// <summary>
	/// Lists INDICES_PER_PAGE entries starting at i; i = 12 gives 12 to 23. i + 12 must stay within
	/// the 48 pages.
	/// </summary>
	public string bookIndex(int i)
	{
		string x = "";
		for (int j = i + INDICES_PER_PAGE; i < j; ++i)
		{
			x = x + i + ". " + notebook.pages[i].head + "\n";
		}

		return x;
	}

	/// <summary>
	/// If the text does not parse, int.TryParse sets 0; openBook range-checks the result.
	/// </summary>
	public void changeBookIndex(string text)
	{
		int.TryParse(text, out activeBookIndex);
	}

	public void openBook(BookOpener opener, bool shop = false)
	{
		this.shop = shop;

		if (activeBookIndex < 0 || activeBookIndex >= notebook.pages.Length)
			return;

		// The shop flag changes page text to prices and is kept for closeCanvas.
		setCanvas(false, notebook.pages[activeBookIndex].paging(shop), true, notebook.pages[activeBookIndex].notes);
		setBack(true, opener.previousPage);

		// The next button is hidden on the last page.
		if (activeBookIndex == notebook.pages.Length - 1)
			setNext(false, null, "Następny");
		else
			setNext(true, opener.nextPage);
	}

	/// <summary>
	/// Sets every effect to whatever before Placebo.set fills in the claimed effects.
	/// </summary>
	private void newBlankOrder(ref page pg)
	{
		for (int i = 0; i < PLANT_EFFECTS_NUM; i++)
		{
			pg.p.effect[i] = lvl.whatever;
		}
	}

	/// <summary>
	/// Copies the portion count and substances but not the effects.
	/// </summary>
	private void getSubstancesFrom(page pg, ref page placebo)
	{
		placebo.ammount[0] = pg.ammount[0];
		for (int i = 0; i < PLANT_SUBSTANCES_NUM; i++)
		{
			placebo.p.t[i] = pg.p.t[i];
		}
	}

	private void pagePlacebo()
	{
		setCanvas(false, flasks[active].placebo.paging());
		setBack(false, null, "Poprzedni");
		setNext(false, null, "Następny");
	}

	public bool getPlacebo()
	{
		if (flasks[active].placebo == null)
			return false;

		pagePlacebo();

		return true;
	}

	public void setPlacebo()
	{
		Placebo placebo = Placebo.Instance;
		bool energyEnough = getEnergy(placebo.placeboQuality);

		if (energyEnough)
		{
			// Higher quality lowers the detection chance in end(): quality 40 gives 1 - 40 * 0.5 /
			// 100 = 0.8. The energy cost equals the quality.
			flasks[active].knowledgeLevelModificator = 1 - placebo.placeboQuality * 0.5f / 100;
			flasks[active].placebo = new page();
			getSubstancesFrom(flasks[active].pg, ref flasks[active].placebo);
			newBlankOrder(ref flasks[active].placebo);
			Placebo.Instance.set(ref flasks[active].placebo);

			pagePlacebo();
		}
	}

	public void changePlantQuantity(string text)
	{
		int.TryParse(text, out plantQuantity);
	}

	/// <summary>
	/// Substances add up scaled by the quantity, but effects combine once through tor whatever the
	/// quantity. Freshness 0 uses the page's base effects; other levels use freshness[freshness_lvl
	/// - 1].
	/// </summary>
	public void addPlant()
	{
		if (notebook.pages[activeBookIndex].ammount[freshness_lvl] < plantQuantity)
			return;

		notebook.pages[activeBookIndex].ammount[freshness_lvl] -= plantQuantity;

		for (int i = 0; i < PLANT_EFFECTS_NUM; i++)
		{
			if (i < PLANT_SUBSTANCES_NUM)
			{
				flasks[active].pg.p.t[i] += plantQuantity * notebook.pages[activeBookIndex].p.t[i];
			}

			if (freshness_lvl == 0)
			{
				flasks[active].pg.p.effect[i] = aoi(flasks[active].pg.p.effect[i], notebook.pages[activeBookIndex].p.effect[i], tor);
			}
			else
			{
				flasks[active].pg.p.effect[i] = aoi(flasks[active].pg.p.effect[i], notebook.pages[activeBookIndex].freshness[freshness_lvl - 1].effect[i], tor);
			}
		}
		flasks[active].empty = false;

		openedBook.playSound();
		openedBook.opener.openBook();
	}

	/// <summary>
	/// freshness_lvl is the shop choice here: 0 buys plants into slot 0, 1 buys seeds into slot 5.
	/// Substance pages multiply by 100, so 3 units at cost 7 charge 21 and add 300.
	/// </summary>
	public void buyPlant()
	{
		if (!player.getMoney(notebook.pages[activeBookIndex].cost[freshness_lvl] * plantQuantity))
			return;

		int land = 5;
		int multiplier = 1;

		if (freshness_lvl == 0)
		{
			land = 0;
		}
		if (notebook.pages[activeBookIndex].ing == true)
		{
			multiplier = 100;
		}

		int toAdd = plantQuantity * multiplier;

		notebook.pages[activeBookIndex].ammount[land] += toAdd;

		Shop.Instance.opener.openBook();
	}

	/// <summary>
	/// Only plant pages qualify. Each substance page gains quantity times the plant's amount; for
	/// example, 2 portions with QA 10 add 20 to page 35.
	/// </summary>
	public void extractPlant()
	{
		if (activeBookIndex >= PLANT_NUM)
			return;

		if (notebook.pages[activeBookIndex].ammount[freshness_lvl] < plantQuantity)
			return;

		bool energyEnough = getEnergy(10);

		if (!energyEnough)
			return;

		Extractor.Instance.playSound();

		notebook.pages[activeBookIndex].ammount[freshness_lvl] -= plantQuantity;
		for (int i = 0; i < PLANT_SUBSTANCES_NUM; i++)
		{
			notebook.pages[PLANT_NUM + i].ammount[0] += plantQuantity * notebook.pages[activeBookIndex].p.t[i];
		}

		openedBook.opener.openBook();
	}

	/// <summary>
	/// Adds the activateIndex flask into the active one, then deletes the source; merging a flask
	/// with itself is ignored.
	/// </summary>
	public void merge()
	{
		if (active == activateIndex)
			return;

		for (int i = 0; i < PLANT_EFFECTS_NUM; ++i)
		{
			if (i < PLANT_SUBSTANCES_NUM)
				flasks[active].pg.p.t[i] += flasks[activateIndex].pg.p.t[i];
			flasks[active].pg.p.effect[i] = aoi(flasks[active].pg.p.effect[i], flasks[activateIndex].pg.p.effect[i], tor);
		}
		flasks[active].empty = false;
		flasks[activateIndex].delete();
	}

	public void decoctMixture()
	{
		if (flasks[active].stop)
		{
			// Brewing starts from the current game time.
			flasks[active].StartDecoct(time);
			decoct.GetComponentInChildren<Text>().text = "Zatrzymaj warzenie";
		}
		else
		{
			flasks[active].StopDecoct();
			decoct.GetComponentInChildren<Text>().text = "Warz";
		}
	}

	/// <summary>
	/// Searches only rows 0 to 3 by input; if nothing matches it logs and returns error.
	/// </summary>
	private lvl noting(lvl a, lvl[,] t)
	{
		for (int i = 0; i < 4; ++i)
			if (t[i, 0] == a)
				return t[i, 1];
		Debug.LogError("noting");
		return lvl.error;
	}

	/// <summary>
	/// Finds the row whose val is a, then looks up b in that row's pairs. If tor has val medium
	/// with pair (maximum, maximum), aoi(medium, maximum, tor) returns maximum.
	/// </summary>
	private lvl aoi(lvl a, lvl b, ttable[] t)
	{
		for (int i = 0; i < 4; ++i)
			if (t[i].val == a)
				return noting(b, t[i].rest);
		Debug.LogError("aoi");
		return lvl.error;
	}
	private void err(string val = "")
	{
		throw new System.Exception("Blad odczytu z pliku! " + val);
	}

	#endregion

	#region CanvasFunctions

	/// <summary>
	/// Hides every panel and action button first, then shows the scroll or the book. For the
	/// scroll, firstPage becomes the scroll text. Back and next are not reset here, so callers set
	/// them afterwards. Hiding notifies the canvas observers; showing stores the camera pose for
	/// Update.
	/// </summary>
	public void setCanvas(bool hidden, string firstPage = "", bool book = false, string secondPage = "")
	{
		controller.setCursorLock(hidden);
		string scrollText = "";

		canvasScroll.transform.localScale = new Vector3(0, 0, 0);
		canvasBook.transform.localScale = new Vector3(0, 0, 0);
		canvasLight.transform.localScale = new Vector3(0, 0, 0);

		controller.setJumpability(hidden);

		canvas.alpha = 0;
		canvas.blocksRaycasts = false;

		activate.gameObject.SetActive(false);
		delete.gameObject.SetActive(false);
		add.gameObject.SetActive(false);
		decoct.gameObject.SetActive(false);
		freshness.gameObject.SetActive(false);
		Blacksmith.Instance.hide();

		if (hidden)
		{
			notifyCanvasObservers();
		}
		else
		{
			if (!book)
			{
				scrollText = firstPage;
				firstPage = "";
				canvasScroll.transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				canvasBook.transform.localScale = new Vector3(1, 1, 1);
			}
			canvasLight.transform.localScale = new Vector3(10, 10, 10);

			canvas.alpha = 1;
			canvas.blocksRaycasts = true;

			Quaternion q = playerCamera.transform.rotation;
			cameraRotation = new Quaternion(q.x, q.y, q.z, q.w);

			Vector3 v = playerCamera.transform.position;
			cameraPosition = new Vector3(v.x, v.y, v.z);
		}

		// The quantity field stays visible while an observer is holding.
		if (!isAnyObserverHolding())
		{
			quantity.gameObject.SetActive(false);
		}

		canvasScrollText.text = scrollText;
		canvasFirstPage.text = firstPage;
		canvasSecondPage.text = secondPage;

		canvasHidden = hidden;
	}

	/// <summary>
	/// All existing listeners are removed first, so repeated calls do not stack handlers.
	/// </summary>
	private void setButton(Button button, bool visible, UnityAction call, string text)
	{
		button.gameObject.SetActive(visible);
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(call);
		button.GetComponentInChildren<Text>().text = text;
	}

	public void setBack(bool visible, UnityAction call = null, string text = "Poprzedni")
	{
		setButton(this.back, visible, call, text);
	}

	public void setNext(bool visible, UnityAction call = null, string text = "Następny")
	{
		setButton(this.next, visible, call, text);
	}

	public void setActivate(bool visible, UnityAction call = null, string text = "Wybierz")
	{
		setButton(this.activate, visible, call, text);
	}

	public void setDelete(bool visible, UnityAction call = null, string text = "Wyrzuć")
	{
		setButton(this.delete, visible, call, text);
	}

	public void setDecoct(bool visible, UnityAction call = null, string text = "Warz")
	{
		setButton(this.decoct, visible, call, text);
	}

	public void setAdd(bool visible, UnityAction call = null, string text = "Dodaj do wywaru")
	{
		setButton(this.add, visible, call, text);
	}

	public void setQuantity(bool visible, UnityAction<string> call = null)
	{
		quantity.gameObject.SetActive(visible);
		quantity.onValueChanged.RemoveAllListeners();

		if (call != null)
			quantity.onValueChanged.AddListener(call);

		// With no observer holding, the field resets to "0" and accepts integers only; otherwise
		// it accepts any text and keeps its value.
		if (!isAnyObserverHolding())
		{
			quantity.text = "0";
			quantity.contentType = InputField.ContentType.IntegerNumber;
		}
		else
			quantity.contentType = InputField.ContentType.Standard;
	}

	/// <summary>
	/// Resets freshness_lvl and the dropdown to 0. The shop offers two options (the cost index);
	/// otherwise five options follow ammount slots 0 to 4.
	/// </summary>
	public void setFreshness(bool visible, UnityAction<int> call = null, bool shop = false)
	{
		freshness_lvl = 0;
		freshness.ClearOptions();

		List<Dropdown.OptionData> plantTypes;

		if (shop)
		{
			freshnessText.text = "";
			plantTypes = new List<Dropdown.OptionData>
			{
				new Dropdown.OptionData("Roślina"),
				new Dropdown.OptionData("Nasiono")
			};
		}
		else
		{
			freshnessText.text = "Świeżość";
			plantTypes = new List<Dropdown.OptionData>
			{
				new Dropdown.OptionData("Maximum"),
				new Dropdown.OptionData("Medium"),
				new Dropdown.OptionData("Minimum"),
				new Dropdown.OptionData("Ususzone"),
				new Dropdown.OptionData("Zepsute"),
			};
        }
			

		freshness.AddOptions(plantTypes);

		freshness.gameObject.SetActive(visible);
		freshness.value = 0;
		freshness.onValueChanged.RemoveAllListeners();
		if (call != null)
			freshness.onValueChanged.AddListener(call);
	}

	public void closeCanvas()
	{
		if (shop)
		{
			// Leaving the shop costs 1800 game seconds.
			timeTravel(1800);
		}

		shop = false;
		Placebo.Instance.hide();
		setCanvas(true);
		isExtracting = false;
		activeBookIndex = 0;
	}

	public void addCanvasObserver(CanvasOpenedObserver observer)
	{
		if (canvasObservers == null)
			canvasObservers = new List<CanvasOpenedObserver>();

		canvasObservers.Add(observer);
	}

	public void addDayTimer(DayTimer observer)
	{
		if (dayTimers == null)
			dayTimers = new List<DayTimer>();

		dayTimers.Add(observer);
	}

	private void notifyCanvasObservers()
	{
		foreach (var observer in canvasObservers)
		{
			observer.onNotify();
		}
	}

	private bool isAnyObserverHolding()
	{
		foreach (var observer in canvasObservers)
		{
			if (observer.isHolding())
				return true;
		}

		return false;
	}
	#endregion CanvasFunctions
	#region UnityFunctions

	/// <summary>
	/// If the rent cannot be paid, a message is shown and the close button is rebound to quit the
	/// application; otherwise the RentTimer restarts.
	/// </summary>
	public void checkRent(float rentCost)
    {
		if (!player.getMoney(rentCost))
		{
			this.setCanvas(true);
			this.setCanvas(false, "Nie stać cię na czynsz i zostałeś wyrzucony z budynku.");
			this.setButton(close, true, Application.Quit, "Zakończ grę");
		}
		else
            GetComponent<RentTimer>().reset();
    }

	/// <summary>
	/// Order matters: tables are prefilled with error so loadTtable fills every cell, and map and
	/// the tables must exist before plant.txt, because newpage uses map and tfresh. The dependent
	/// components are enabled last.
	/// </summary>
	private void Start ()
	{
		if (canvasObservers == null)
			canvasObservers = new List<CanvasOpenedObserver>();

		if (dayTimers == null)
			dayTimers = new List<DayTimer>();

		setCanvas(true);
		close.onClick.AddListener(closeCanvas);
		player = Player.Instance;

		postFX.profile.TryGetSettings(out colorGradingLayer);

		int y = rand() % 5;

		for (int j = 0; j < 4; ++j)
		{
			tor[j] = new ttable();
			tand[j] = new ttable();
			timpl[j] = new ttable();
			tfresh[j] = new ttable();
			for (int i = 0; i < 4; ++i)
			{
				tor[j].rest[i, 0] = lvl.error;
				tor[j].rest[i, 1] = lvl.error;
				tand[j].rest[i, 0] = lvl.error;
				tand[j].rest[i, 1] = lvl.error;
				timpl[j].rest[i, 0] = lvl.error;
				timpl[j].rest[i, 1] = lvl.error;
				tfresh[j].rest[i, 0] = lvl.error;
				tfresh[j].rest[i, 1] = lvl.error;
			}
		}

		effectNames = System.Enum.GetNames(typeof(PlantEffects));
		map = new Dictionary<string, int>();

		for (int i = 0; i < PLANT_EFFECTS_NUM; ++i)
		{
			map.Add(effectsNames[i], i);
		}
		for (int i = 0; i < PLANT_SUBSTANCES_NUM; ++i)
		{
			map.Add(substancesNames[i], i);
		}

		try
		{
			using (StreamReader sr = new StreamReader("Assets/not.txt"))
			{
				string line;

				for (int i = 0; i < 4; ++i)
				{
					line = sr.ReadLine();
					string[] divLine = line.Split('\t');

					for (int j = 0; j < 2; ++j)
					{
						lvl x = atolvl(divLine[j]);

						if (x == lvl.error)
							err(divLine[j]);
						tnot[i, j] = x;
					}
				}
			}
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine("The file could not be read:");
			System.Console.WriteLine(e.Message);
		}

		loadTtable(ref tfresh, "Assets/freshness.txt");
		loadTtable(ref timpl, "Assets/impl.txt");
		loadTtable(ref tand, "Assets/and.txt");
		loadTtable(ref tor, "Assets/or.txt");

		try
		{
			using (StreamReader sr = new StreamReader("Assets/plant.txt"))
			{
				// The first line of plant.txt is read and skipped before the data lines.
				string line = sr.ReadLine();

				int endPageIndex = PLANT_NUM + PLANT_SUBSTANCES_NUM;
				for (int i = 0; i < endPageIndex; i++)
				{
					notebook.pages[i] = new page();
					line = sr.ReadLine();
					newpage(line, ref notebook.pages[i]);
				}
				for (int i = endPageIndex; i < PAGE_NUM; i++)
				{
					notebook.pages[i] = new page();
					newblank(ref notebook.pages[i]);
				}
			}
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine("The file could not be read:");
			System.Console.WriteLine(e.Message);
		}

		// Set after not.txt is read, so the file cannot overwrite it.
		this.tnot[4, 0] = lvl.whatever;

		this.GetComponent<aiController>().enabled = true;
		this.GetComponent<RentTimer>().enabled = true;
		this.GetComponent<Blacksmith>().enabled = true;
	}

	public float getDeltaTime()
    {
		return Time.deltaTime * timeSpeed;
	}

	/// <summary>
	/// Game time advances by real delta times timeSpeed, while energy grows by real delta divided
	/// by timeSpeed.
	/// </summary>
	private void Update () {
		float deltaTime = Time.deltaTime;
		float gameDeltaTime = getDeltaTime();

		time += gameDeltaTime;
		regainEnergy(deltaTime / timeSpeed);

		if (isFadingOut)
		{
			changeColorFilter(-deltaTime);
		}
		else
		{
			changeColorFilter(deltaTime);
		}

		colorGradingLayer.colorFilter.value = colorFilter;

		if (!canvasHidden)
		{
			playerCamera.transform.position = cameraPosition;
			playerCamera.transform.rotation = cameraRotation;
		}

		while (time > 24 * 60 * 60)
		{
			this.nextDay();
		}
	}

	#endregion UnityFunctions
}
