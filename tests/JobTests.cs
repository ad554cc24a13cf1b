/*
 * Plays the game job by job through the console example, the way a player would. Each test sends
 * click, press, set and wait commands through the inherited play helper and checks the text of the
 * last screen. It then looks at the game state directly through GameController.Instance,
 * Player.Instance and the flasks. The base constructor restarts the scene and clears
 * Debug.exceptions before every test, so each test starts at day 0, 8:00, with the starting cash
 * and stock. Several tests first overwrite cash or the current order, and their later numbers
 * count from those values.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played as the player plays it.
/// </summary>
public class JobTests : Play
{
	[Fact]
	public void Start()
	{
		// Right after start no canvas is open, and the AI, rent and smith components must all be
		// running.
		Assert.Equal("(canvas closed)\n", Example.screen());
		Assert.True(game.GetComponent<aiController>().enabled && game.GetComponent<RentTimer>().enabled && game.GetComponent<Blacksmith>().enabled);
		// Each of the five level tables must hold one known row. These are the combination rules
		// that the brewing and ingredient tests lean on.
		Assert.Contains("maximum = none", game.getTNOTstring());
		Assert.Contains("minimum + maximum = maximum", game.getTORstring());
		Assert.Contains("minimum + maximum = minimum", game.getTANDstring());
		Assert.Contains("maximum + minimum = none", game.getTIMPLstring());
		Assert.Contains("maximum + medium = medium", game.getTFRESHstring());
		Assert.Contains("17. Piołun", play("click Notebook"));
		Assert.Contains("35. Quirelis Amana", play("press next"));
		// Each new click is preceded by "press close" because the previous canvas stays open and
		// would otherwise take the input.
		Assert.Contains("Miedź\t2\t60", play("press close", "click MetalBarrel"));
		Assert.Contains("Notes\nIF ", play("press close", "click Order", "press next"));
		// Only this test's exceptions can be listed here, since the base constructor empties the
		// list.
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void MastersLetter()
	{
		Assert.Contains("Drogi uczniu", play("click Letter"));
		// The first page's next control has a localised label, while later pages use a plain next.
		Assert.Contains("Quirelis Amana (QA)", play("press Następny"));
		Assert.Contains("2:3:8:4", play("press next"));
		Assert.Contains("medium + maximum = maximum", play("press next"));
		Assert.Contains("maximum + maximum = medium", play("press next"));
		// The last page has no [next] control, and "press back" returns to the page before it.
		string last = play("press next");
		Assert.Contains("minimum = medium", last);
		Assert.Contains("maximum + minimum = minimum", last);
		Assert.DoesNotContain("[next]", last);
		Assert.Contains("maximum + maximum = medium", play("press back"));
	}

	[Fact]
	public void HelpLetters()
	{
		var letters = new Dictionary<string, string> { ["ExtractLetter"] = "wyodrębnić", ["LetterDryer"] = "na 10 dni",
			["LetterForge"] = "miechem", ["LetterGreenHouse"] = "rośnie 10 dni", ["LetterTransmutation"] = "placebo" };
		foreach (var letter in letters)
		{
			// Whatever the previous iteration left open is closed first. Each letter must then be
			// a single page showing its key phrase.
			string page = play("press close", "click " + letter.Key);
			Assert.Contains(letter.Value, page);
			Assert.DoesNotContain("[next]", page);
		}
	}

	[Fact]
	public void MetalBarrelInstruction()
	{
		string instruction = play("click MetalBarrel");
		Assert.Contains("Poziom topnienia", instruction);
		// The barrel lists one tab-separated row per metal under a heading.
		Assert.Contains("Żelazo\t3\t80\t5", instruction);
	}

	[Fact]
	public void RecipeBook()
	{
		Assert.Contains("23. Przywrotnik", play("click Notebook"));
		// "press next" walks the listing pages and then moves into the entry pages themselves.
		Assert.Contains("47. Blank", play("press next"));
		Assert.Contains("Rumianek\nIlość: świeżość maximum: 100", play("press next"));
		Assert.StartsWith("Mięta", play("press next"));
		// bookPage jumps straight to an entry by typing its index into the quantity field and
		// pressing the select button.
		Assert.StartsWith("Piołun", bookPage(17));
		// Adding 2 portions drops entry 17's maximum-freshness stock from 100 to 98, while the
		// flask's first substance reads 100.
		Assert.Contains("maximum: 98", play("set quantity 2", "press Dodaj do wywaru"));
		Assert.Equal(100, game.flasks[0].pg.p.t[0]);
		// Asking for 500 portions when only 98 remain changes neither the stock nor the flask, so
		// an oversized request is turned down.
		Assert.Contains("maximum: 98", play("set quantity 500", "press Dodaj do wywaru"));
		Assert.Equal(100, game.flasks[0].pg.p.t[0]);
	}

	[Fact]
	public void Extraction()
	{
		// A quantity of 0 selects entry 0, and a quantity of 2 extracts two portions (stock 100 to
		// 98). The energy check allows a fractional drain.
		Assert.Contains("maximum: 98", play("click Extractor", "set quantity 0", "press Wybierz", "set quantity 2", "press Wybierz"));
		Assert.InRange(game.getEnergy(), 90, 91);
		// The extracted substance is counted on book page 36.
		Assert.Contains("Ilość: 140", bookPage(36));
	}

	[Fact]
	public void Shop()
	{
		// Page 0 costs 1 per plant portion and 3 per seed. Three portions cost 3, taking the 100
		// coins at start down to 97.
		Assert.Contains("Posiadane pieniądze: 97szt", play("click Shop", "press next", "press next", "set quantity 3", "press Kup"));
		// Freshness option 1 buys seeds here: 2 seeds cost 6, so 97 becomes 91.
		Assert.Contains("Posiadane pieniądze: 91szt", play("set freshness 1", "set quantity 2", "press Kup"));
		// Entry 40 is chosen and one unit costs 7, so 91 becomes 84.
		Assert.Contains("Posiadane pieniądze: 84szt", play("press close", "click Shop", "set quantity 40", "press Wybierz", "set quantity 1", "press Kup"));
		Assert.StartsWith("Nie stać cię.", play("set quantity 1000", "press Kup"));
		// Leaving the shop advances the clock by about 1800 seconds, half an hour of game time.
		float time = game.getTime();
		play("press close");
		Assert.InRange(game.getTime() - time, 1800, 1810);
		// Page 0 ends with 100 + 3 bought portions at maximum freshness and the 2 seeds bought.
		Assert.Contains("maximum: 103", bookPage(0));
		Assert.Contains("nasiona: 2", bookPage(0));
		Assert.Contains("Ilość: 100", bookPage(40));
	}

	[Fact]
	public void Flasks()
	{
		// Flask 0 is the active flask at start, so addToFlask fills it.
		addToFlask(0, 1);
		Assert.Contains("Niezwarzony", play("click Flask1"));
		play("press Wybierz");
		// Selecting flask 1 makes it active, so the next pour and brew() act on it.
		Assert.Equal(1, game.active);
		// Flask 0's contents are poured into flask 1, which leaves flask 0 empty.
		play("press close", "click Flask0", "press Dodaj do wywaru");
		Assert.Equal(70, game.flasks[1].pg.p.t[1]);
		Assert.True(game.flasks[0].empty);
		brew();
		Assert.Contains("Ilość: 0", play("press close", "click Flask1", "press Wyrzuć"));
		Assert.True(game.flasks[1].empty);
		// An emptied flask has no portions left to hand in.
		var none = new List<string>();
		// This is a Bomb order with no conditions or effects that demands one portion, delivered
		// from the emptied flask.
		game.order = new aiController.PossibleEvent(none, none, "", "Bomb", none).getOrder();
		game.order.ammount[0] = 1;
		float cash = Player.Instance.cash;
		Assert.StartsWith("Za mało sztuk.", play("press close", "click OrderFlask", "press Wybierz"));
		// Even a day later no payment has arrived for the refused delivery.
		passTime("24h");
		Assert.Equal(cash, Player.Instance.cash);
	}

	[Fact]
	public void Cauldron()
	{
		addToFlask(0, 1);
		addToFlask(17, 1);
		// The prompt also reports how many cauldrons are owned; one exists at start.
		Assert.Contains("Chcesz warzyć?\n\nIlość posiadanych kotłów: 1", play("click Claudron"));
		// The first Warz press starts brewing. The prompt that follows says brewing is already
		// under way.
		Assert.StartsWith("Warzenie już trwa", play("press Warz"));
		// After "wait 35" a second Warz press stops the brew. The flask is then decocted and holds
		// 2 after the two one-portion additions.
		Assert.Contains("bezpieczny", play("wait 35", "press Warz"));
		Flask flask = game.flasks[0];
		Assert.True(flask.decocted);
		Assert.Equal(2, flask.pg.ammount[0]);
		// Opposing effects are resolved: at most one of each pair stays.
		for (int i = 0; i < 10; i += 2)
			Assert.True(flask.pg.p.effect[i] == GameController.lvl.none || flask.pg.p.effect[i + 1] == GameController.lvl.none);
	}

	[Fact]
	public void NewCauldron()
	{
		// Cash is raised so the order can be paid. Ordering costs 5, so 1000 becomes 995.
		Player.Instance.cash = 1000;
		Assert.Contains("Czas oczekiwania 10 dni", play("click Claudron", "press Zamów kocioł"));
		Assert.Equal(995, Player.Instance.cash);
		// 240 hours is the ten-day wait, after which two cauldrons are owned. Five more days keep
		// the count at 2 and bring the day counter to 15.
		passTime("240h");
		Assert.Contains("kotłów: 2", play("click Claudron"));
		passTime("120h");
		Assert.Contains("kotłów: 2", play("click Claudron"));
		Assert.Equal(15, game.dayCount);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void Fairy()
	{
		addToFlask(0, 1);
		// The first visit costs energy. The second shows the same effects while energy stays near
		// 90, so looking again is free.
		Assert.Contains("CURE: maximum", play("click Fairy"));
		Assert.InRange(game.getEnergy(), 90, 91);
		Assert.Contains("CURE: maximum", play("press close", "click Fairy"));
		Assert.InRange(game.getEnergy(), 90, 91);
	}

	[Fact]
	public void Well()
	{
		addToFlask(3, 1);
		// Entry 3 alone, still unbrewed, may not be diluted, so the well refuses.
		Assert.Contains("Nie możesz go rozcieńczać", play("click Well", "press Wybierz"));
		brew();
		// The effects are copied because the well rewrites the flask's own array.
		GameController.lvl[] before = (GameController.lvl[])game.flasks[0].pg.p.effect.Clone();
		play("press close", "click Well", "press Wybierz");
		// Dilution leaves 2 portions and lowers each of the ten effect levels by one step. It
		// raises the level at index 10 instead.
		Assert.Equal(2, game.flasks[0].pg.ammount[0]);
		for (int i = 0; i < 10; i++)
			Assert.Equal(game.lowerlvl(before[i]), game.flasks[0].pg.p.effect[i]);
		Assert.Equal(game.higherlvl(before[10]), game.flasks[0].pg.p.effect[10]);
	}

	[Fact]
	public void Placebo()
	{
		addToFlask(0, 1);
		// A quality setting of 40 is shown as 20%.
		Assert.Contains("Jakość Placebo: 20%", play("click Placebo", "set quality 40"));
		// Pair 1 with level 3 and pair 2 with level 2 show as maximum POISON and medium RELIEF.
		string page = play("set pair0 1", "set level0 3", "set pair1 1", "set level1 2", "press Nałóż");
		Assert.StartsWith("Placebo", page);
		Assert.Contains("POISON: maximum\nRELIEF: medium\n", page);
		Assert.InRange(game.getEnergy(), 60, 61);
		// At this quality the flask's knowledge modifier becomes 0.8.
		Assert.Equal(0.8f, game.flasks[0].knowledgeLevelModificator, 3);
		// Reopening the placebo shows the identical page, so the applied label stays on the flask.
		Assert.Equal(page, play("press close", "click Placebo"));
	}

	[Fact]
	public void Orders()
	{
		string order = play("click Order", "press next");
		// The first order is one of the seven product kinds and has five days left. One day later
		// it has four.
		Assert.Matches("^(Elixir|Bomb|SmokeBomb|FragmentedBomb|Acid|Flashbang|PetrolBomb)\n", order);
		Assert.Contains("Dni do końca: 5", order);
		passTime("24h");
		Assert.Contains("Dni do końca: 4", play("click Order"));
	}

	[Fact]
	public void Delivery()
	{
		var none = new List<string>();
		game.order = new aiController.PossibleEvent(none, none, "", "Elixir", new List<string> { "CURE" }).getOrder();
		addToFlask(0, 1);
		// An unbrewed flask is turned away for an Elixir order before any other check.
		Assert.StartsWith("Eliksir nie jest zwarzony", play("click OrderFlask", "press Wybierz"));

		game.order = new aiController.PossibleEvent(none, none, "", "Bomb", none).getOrder();
		// With knowledge 100, only the portion count is left to fail: five are demanded and the
		// flask holds one.
		game.order.knowledgeLevel = 100;
		game.order.ammount[0] = 5;
		play("press close", "click Flask0", "press Wyrzuć", "press close");
		addToFlask(33, 1);
		Assert.StartsWith("Za mało sztuk.", play("click OrderFlask", "press Wybierz"));
		// With one portion demanded, the delivery empties the flask. Payment comes only when a day
		// passes.
		game.order.ammount[0] = 1;
		float cash = Player.Instance.cash;
		play("press close", "click OrderFlask", "press Wybierz");
		Assert.True(game.flasks[0].empty);
		Assert.Equal(cash, Player.Instance.cash);
		passTime("24h");
		Assert.True(Player.Instance.cash > cash);
	}

	[Fact]
	public void Hourglass()
	{
		// A notebook entry is opened first to show that the book's freshness controls leave
		// together with its page.
		string hourglass = play("click Notebook", "set quantity 0", "press Wybierz", "press close", "click Hourglass");
		Assert.Contains("Dzień 0\nGodzina: 8:0:", hourglass);
		// The book's freshness dropdown and its label close with the page.
		Assert.DoesNotContain("freshness", hourglass);
		// 50 energy is spent. Waiting 1h30m then moves 8:00 to 9:30 and restores energy to 100.
		game.getEnergy(50);
		Assert.Contains("Godzina: 9:30:", play("set quantity 1h30m", "press Wybierz"));
		Assert.Equal(100, game.getEnergy());
		// Another 24 hours moves the day counter to 1 at the same hour.
		Assert.Contains("Dzień 1\nGodzina: 9:30:", play("set quantity 24h", "press Wybierz"));
	}

	[Fact]
	public void Sleep()
	{
		string prompt = play("click Sleep");
		Assert.Contains("Dzień 0\nGodzina: 8:0:", prompt);
		Assert.Contains("Ustaw czas, przez jaki chcesz spać", prompt);
		Assert.DoesNotContain("po którym", prompt);
		// Stamina is set by reflection to 1000. Eight hours of sleep move the clock from 8:00 to
		// 16:00 and lift stamina into 29700–29800.
		setField(Player.Instance, "stamina", 1000f);
		Assert.Contains("Godzina: 16:0:", play("set quantity 8h", "press Wybierz"));
		Assert.InRange(field<float>(Player.Instance, "stamina"), 29700, 29800);
		// The hourglass prompt contains the phrase that the sleep prompt lacked.
		Assert.Contains("po którym", play("press close", "click Hourglass"));
	}

	[Fact]
	public void DryingRack()
	{
		Player.Instance.cash = 1000;
		// Entry 0 is selected, then placed on the rack, where it shows ten days to go. After 240
		// hours page 0 counts one dried portion.
		Assert.Contains("Rumianek\nDni do końca: 10", play("click Dryer", "set quantity 0", "press Wybierz", "press Wybierz"));
		passTime("240h");
		Assert.Contains("ususzone: 1", bookPage(0));
		// Five portions of entry 1 are bought to dry. One day later nine days remain, and page 1
		// has nothing dried yet.
		play("press close", "click Shop", "set quantity 1", "press Wybierz", "set quantity 5", "press Kup");
		Assert.Contains("Mięta\nDni do końca: 10", play("press close", "click Dryer", "set quantity 1", "press Wybierz", "press Wybierz"));
		passTime("24h");
		Assert.Contains("Mięta\nDni do końca: 9", play("click Dryer"));
		Assert.Contains("ususzone: 0", bookPage(1));
	}

	[Fact]
	public void GreenHouse()
	{
		Player.Instance.cash = 1000;
		// A seed of entry 0 is bought (freshness option 1) to plant.
		play("click Shop", "press next", "press next", "set freshness 1", "set quantity 1", "press Kup", "press close");
		Assert.Contains("Rumianek\nDni do końca: 10", play("click GreenHouse", "set quantity 0", "press Wybierz", "press Wybierz"));
		// The bed is activated once a day for ten days. RuleTests shows that four skipped days
		// lose the plant.
		for (int day = 0; day < 10; day++)
		{
			play("press close", "click GreenHouse", "press Aktywuj");
			passTime("24h");
		}
		// The harvest comes in fresh on the tenth day, which is also a day that ages the stock.
		Assert.Contains("medium: 20,", bookPage(0));
		// The only seed was planted, so none are left.
		Assert.Contains("nasiona: 0", bookPage(0));
	}

	[Fact]
	public void RuneDryer()
	{
		// The rune dryer counts in minutes rather than days.
		Assert.Contains("Rumianek\nCzas do końca: 9m", play("click RuneDryer", "set quantity 0", "press Wybierz", "press Wybierz"));
		// After "wait 31" the dryer has closed its own canvas and the portion is dried.
		Assert.Equal("(canvas closed)\n", play("wait 31"));
		Assert.Contains("ususzone: 1", bookPage(0));
	}

	[Fact]
	public void Forge()
	{
		// Handing in before any metal is melted angers the smith.
		Assert.Contains("Kowal jest wściekły", play("click CastingMold", "press Oddaj zlecenie"));
		// Five bellows clicks raise the forge's heat before the mold is opened. Every metal row
		// starts unticked.
		string order = play("press close", "click Bellows", "click Bellows", "click Bellows", "click Bellows", "click Bellows", "click CastingMold");
		Assert.Contains("[metal0] [ ] Włóż ", order);
		Toggle[] metals = putEveryMetalIn();
		Assert.Contains("[metal0] [x] Wyjmij ", play("wait 90"));
		allMelted(metals);
		float cash = Player.Instance.cash;
		Assert.Contains("Kowal zadowolony", play("press Oddaj zlecenie"));
		// The smith pays 5 for each metal of the order.
		Assert.Equal(cash + 5 * metals.Length, Player.Instance.cash);
		Assert.Contains("[metal0] [ ] Włóż ", play("press close", "click CastingMold"));
		// The next order's metals melt at the forge's heat of the moment.
		metals = putEveryMetalIn();
		// The second order melts at the same high heat within 85.
		play("wait 85");
		allMelted(metals);
		// A heat tier lasts an hour of game time, then falls back by one.
		play("press close", "wait 10");
		// The bellows dropped one tier after the hour and now reads 4.
		Assert.Equal(4, field<int>(Engine.activeObjects.Single(o => o.name == "Bellows").GetComponent<HotTierUp>(), "tier"));

		// Ticks every metal of the open order.
		static Toggle[] putEveryMetalIn()
		{
			// Only checkboxes shown for the current order count. Each one is ticked through its
			// "metal<i>" control by index.
			Toggle[] shown = Blacksmith.Instance.metalCheckboxes.Where(t => t.gameObject.activeSelf).ToArray();
			for (int i = 0; i < shown.Length; i++)
				play("set metal" + i + " 1");
			return shown;
		}

		// A metal's label text ends with its state.
		static void allMelted(Toggle[] metals)
			=> Assert.All(metals, metal => Assert.EndsWith("Melted", metal.GetComponentInChildren<Text>().text));
	}

	[Fact]
	public void Days()
	{
		Player.Instance.cash = 150;
		passTime("48h");
		// After two days all 100 portions at maximum freshness have aged into medium.
		Assert.Contains("maximum: 0, medium: 100", bookPage(0));
		passTime("192h");
		// Rent of 100 has been taken from the 150, leaving 50. The next rent, due ten days later,
		// can't be paid, and ending the game sets Application.quit.
		Assert.Equal(50, Player.Instance.cash);
		Assert.StartsWith("Nie stać cię na czynsz", play("press close", "click Hourglass", "set quantity 240h", "press Wybierz"));
		play("press Zakończ grę");
		Assert.True(Application.quit);
	}

	[Fact]
	public void Menu()
	{
		GameObject menu = Engine.activeObjects.Single(o => o.name == "Menu(Clone)");
		Text cameraName = menu.GetComponentInChildren<CameraSwitch>().text;
		// The camera switch's label names the active camera. Moving to the lab camera hides the
		// player camera.
		Assert.Equal("PlayerCamera", cameraName.text);
		play("press nextCamera");
		Assert.Equal("LabCamera", cameraName.text);
		Assert.False(game.playerCamera.gameObject.activeSelf);
		// Standard output is captured around openPage, since the page opened is written there.
		TextWriter output = Console.Out;
		var console = new StringWriter();
		Console.SetOut(console);
		play("press openPage");
		Console.SetOut(output);
		Assert.Contains("OpenURL https://example.com/", console.ToString());
		GameObject pauseMenu = menu.GetComponentInChildren<PauseMenu>().gameObject;
		GameController before = game;
		// Both loadScene and LevelReset replace the GameController instance. Loading also hides
		// the pause menu.
		play("press loadScene");
		Assert.False(pauseMenu.activeSelf);
		Assert.NotSame(before, game);
		before = game;
		play("click LevelReset");
		Assert.NotSame(before, game);
		Assert.Equal("(canvas closed)\n", Example.screen());
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void Blur()
	{
		GaussianBlurEffect blur = game.playerCamera.GetComponent<GaussianBlurEffect>();
		RenderTexture source = new RenderTexture(800, 600, 0), target = new RenderTexture(800, 600, 0);
		// OnRenderImage is sent by name. The target records its source, and the material's
		// horizontal offset is one pixel of the 800-wide texture, 1/800.
		Engine.send(blur, "OnRenderImage", source, target);
		Assert.Same(source, target.source);
		Assert.Equal(1f / 800, target.material.GetVector("offsets").x);
	}
}
