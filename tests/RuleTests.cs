/*
 * Checks the rules under the jobs: substances to effect levels, how brewing resolves opposing
 * pairs, the mixture states a brew passes with time, metal melting, order rules, ageing, rent and
 * time parsing. Most tests call game methods directly or reach private members through the base
 * class's field, call and setField helpers. Play commands are used only where a rule shows on
 * screen. Each test runs on a freshly loaded scene, so notebook pages, the order list and flasks
 * can be changed freely.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameController.lvl;

/// <summary>
/// The rules the jobs rest on, through the game's own code.
/// </summary>
public class RuleTests : Play
{
	/// <summary>
	/// Reads the private notebook field and its pages array and returns the page at that index.
	/// </summary>
	static GameController.page page(int index)
		=> ((GameController.page[])field<object>(field<object>(game, "notebook"), "pages"))[index];

	/// <summary>
	/// The seven arguments are substance amounts. make_effect fills the plant's effect levels,
	/// where even/odd indexes 0–9 form opposing pairs and 10 is the delay.
	/// </summary>
	static GameController.plant effects(params int[] substances)
	{
		GameController.plant plant = new GameController.plant { t = substances };
		call(game, "make_effect", plant);
		return plant;
	}

	static aiController ai => aiController.Instance;

	/// <summary>
	/// Single throws unless exactly one rule's text contains the phrase.
	/// </summary>
	static aiController.PossibleEvent rule(string description)
		=> ai.getPossibleEvents().Single(e => e.eventToString().Contains(description));

	[Fact]
	public void IngredientsCombineByOrAndStaleStockUsesItsFreshnessRow()
	{
		// Entry 3 gives medium for effect 0. Adding entry 0 makes it maximum, because combining by
		// OR keeps the higher level (medium + maximum = maximum).
		addToFlask(3, 1);
		Assert.Equal(medium, game.flasks[0].pg.p.effect[0]);
		addToFlask(0, 1);
		Assert.Equal(maximum, game.flasks[0].pg.p.effect[0]);

		// For page 0 the first three freshness rows give effect 0 as medium, minimum and maximum,
		// each with maximum delay. Row 3 gives minimum for effect 1.
		GameController.plant[] rows = page(0).freshness;
		Assert.Equal(new[] { medium, minimum, maximum }, rows.Take(3).Select(row => row.effect[0]));
		Assert.All(rows.Take(3), row => Assert.Equal(maximum, row.effect[10]));
		Assert.Equal(minimum, rows[3].effect[1]);

		// After two days the stock has aged to medium, so the flask is emptied and refilled
		// through freshness option 1. The result is medium, not the fresh maximum.
		passTime("48h");
		play("press close", "click Flask0", "press Wyrzuć", "press close");
		play("click Notebook", "set quantity 0", "press Wybierz", "set freshness 1", "set quantity 1", "press Dodaj do wywaru");
		Assert.Equal(medium, game.flasks[0].pg.p.effect[0]);
	}

	[Fact]
	public void BrewingResolvesEachPairThroughImplNotAndAnd()
	{
		Flask flask = game.flasks[0];
		// Inputs are set directly so decoctFlask sees known pairs. A lone maximum stays, maximum
		// against minimum becomes medium/none, medium against medium keeps one minimum, and an
		// empty pair stays empty.
		flask.pg.p.t = new[] { 10, 0, 10, 0, 0, 0, 0 };
		flask.pg.p.effect = new[] { none, maximum, maximum, minimum, medium, medium, none, none, none, none, medium };
		game.decoctFlask(flask);
		GameController.lvl[] brewed = flask.pg.p.effect;
		Assert.Equal(new[] { none, maximum }, brewed.Take(2));
		Assert.Equal(new[] { medium, none }, brewed.Skip(2).Take(2));
		// The slot that keeps the minimum is not fixed, so the pair is sorted before comparing.
		Assert.Equal(new[] { minimum, none }, brewed.Skip(4).Take(2).OrderBy(x => x));
		Assert.Equal(new[] { none, none }, brewed.Skip(6).Take(2));
	}

	[Fact]
	public void OrderLevelsAreDrawnFromMinimumMediumAndMaximum()
	{
		var drawn = new HashSet<GameController.lvl>();
		for (int i = 0; i < 300; i++)
		{
			// randomize overwrites the level. Across 300 draws all three levels, and only they,
			// come up.
			GameController.lvl level = whatever;
			game.randomize(ref level);
			drawn.Add(level);
		}
		Assert.Equal(new[] { minimum, medium, maximum }, drawn.OrderBy(x => x));
	}

	[Fact]
	public void SubstancesGiveEffectsAndRuleOutTheirOpposites()
	{
		// 50/20/10/20 gives maximum for effect 1 and rules out its opposite, effect 0.
		GameController.plant poison = effects(50, 20, 10, 20, 0, 0, 0);
		Assert.Equal((maximum, none), (poison.effect[1], poison.effect[0]));
		// The second substance drives effect 0 while the first takes the rest: 1 gives none, 10
		// minimum, 30 medium, 80 maximum.
		Assert.Equal(new[] { none, minimum, medium, maximum }, new[] { 1, 10, 30, 80 }.Select(cure => effects(100 - cure, cure, 0, 0, 0, 0, 0).effect[0]));

		GameController.plant slow = effects(40, 20, 0, 20, 0, 0, 20);
		Assert.Equal((maximum, none), (slow.effect[9], slow.effect[8]));
		GameController.plant fast = effects(10, 10, 0, 0, 5, 0, 75);
		Assert.Equal((maximum, none), (fast.effect[8], fast.effect[9]));

		GameController.plant pain = effects(10, 50, 0, 0, 40, 0, 0);
		Assert.Equal((maximum, none), (pain.effect[2], pain.effect[3]));
		GameController.plant relief = effects(0, 90, 10, 0, 0, 0, 0);
		Assert.Equal((none, maximum), (relief.effect[2], relief.effect[3]));

		GameController.plant weak = effects(66, 0, 0, 0, 0, 0, 34);
		Assert.Equal((minimum, none), (weak.effect[5], weak.effect[4]));
		Assert.Equal(maximum, effects(30, 10, 0, 20, 40, 0, 0).effect[4]);

		GameController.plant stupid = effects(10, 10, 0, 0, 0, 20, 60);
		Assert.Equal((maximum, none), (stupid.effect[7], stupid.effect[6]));
		Assert.Equal(maximum, effects(40, 0, 0, 0, 0, 60, 0).effect[6]);

		// The delay falls as the first substance rises: 10 gives maximum, 40 medium, 70 minimum.
		Assert.Equal(new[] { maximum, medium, minimum }, new[] { 10, 40, 70 }.Select(qa => effects(qa, 100 - qa, 0, 0, 0, 0, 0).effect[10]));
		GameController.plant delayed = effects(10, 90, 0, 0, 0, 0, 0);
		// Accelerating a 10/90 mix by 180 lowers its delay from maximum to medium.
		game.accelerate(ref delayed, 180);
		Assert.Equal(medium, delayed.effect[10]);
	}

	[Fact]
	public void BrewingForcesPainFromOttaraTerna()
	{
		Flask flask = game.flasks[0];
		// This mix gives pain at effect 2, as shown above. Brewing overrides the preset relief at
		// effect 3.
		flask.pg.p.t = new[] { 10, 50, 0, 0, 40, 0, 0 };
		flask.pg.p.effect = new[] { none, none, none, maximum, none, none, none, none, none, none, medium };
		game.decoctFlask(flask);
		Assert.Equal((maximum, none), (flask.pg.p.effect[2], flask.pg.p.effect[3]));
	}

	[Fact]
	public void EachBombTestTellsItsMixFromASafeOne()
	{
		Flask flask = game.flasks[0];
		// check expects the first mix to pass a state's test and the second to fail it.
		check(new MixtureStateBomb(flask), new[] { 0, 0, 0, 0, 0, 1, 1 }, new[] { 0, 0, 4, 8, 0, 2, 3 });
		int[] noOSe = { 0, 0, 12, 0, 0, 2, 3 };
		// This mix also passes the bomb test.
		Assert.True(new MixtureStateBomb(flask).test(ref noOSe));
		check(new MixtureStateSmoke(flask), new[] { 0, 1, 2, 1, 0, 0, 0 }, new[] { 0, 1, 1, 1, 0, 0, 0 });
		check(new MixtureStateFragmentedBomb(flask), new[] { 0, 0, 0, 4, 0, 3, 0 }, new[] { 0, 0, 0, 1, 0, 1, 0 });
		check(new MixtureStateAcid(flask), new[] { 40, 0, 0, 0, 0, 0, 60 }, new[] { 20, 0, 0, 0, 0, 0, 80 });
		check(new MixtureStateFlashbang(flask), new[] { 0, 0, 0, 0, 20, 10, 0 }, new[] { 0, 0, 0, 0, 30, 10, 0 });
		check(new MixtureStatePetrolBomb(flask), new[] { 10, 0, 0, 0, 9, 0, 1 }, new[] { 0, 0, 0, 0, 5, 0, 0 });
	}

	static void check(MixtureState state, int[] explosive, int[] safe)
	{
		// The arrays go by ref, which is why check takes them as locals.
		Assert.True(state.test(ref explosive));
		Assert.False(state.test(ref safe));
	}

	[Fact]
	public void TheBrewPassesTheStatesByBrewingTimeAndSpoilsAt600()
	{
		addToFlask(0, 1);
		Flask flask = game.flasks[0];
		flask.StartDecoct(game.getTime());
		int[] t = flask.pg.p.t;
		// With the decoction started, 9 units in the brew still sits in the Bomb state.
		flask.state.updateState(ref t, 9);
		Assert.IsType<MixtureStateBomb>(flask.state);
		System.Type[] chain = { typeof(MixtureStateSmoke), typeof(MixtureStateFragmentedBomb), typeof(MixtureStateAcid),
			typeof(MixtureStateFlashbang), typeof(MixtureStatePetrolBomb), typeof(MixtureStateDecocted) };
		for (int i = 0; i < chain.Length; i++)
		{
			// Each further 10 units moves one state along: 10 Smoke, 20 FragmentedBomb and on to
			// Decocted at 60.
			flask.state.updateState(ref t, 10 * (i + 1));
			Assert.IsType(chain[i], flask.state);
		}
		Assert.True(flask.decocted);
		// The flask survives at 599 and is emptied at 600.
		flask.state.updateState(ref t, 599);
		Assert.False(flask.empty);
		flask.state.updateState(ref t, 600);
		Assert.True(flask.empty);
	}

	[Fact]
	public void AnExplosionIsShownOverTheCauldronsPrompt()
	{
		addToFlask(33, 1);
		// Entry 33 explodes after "wait 8". The message appears over the cauldron's prompt, the
		// flask is emptied and the cauldron is lost.
		Assert.StartsWith("Huk byl potezny", play("click Claudron", "press Warz", "wait 8"));
		Assert.True(game.flasks[0].empty);
		Assert.Contains("kotłów: 0", play("press close", "click Claudron"));
	}

	[Fact]
	public void TimeIsReadAndShown()
	{
		// Hour and minute parts add up to seconds: 1h30m is 3600 + 1800 = 5400.
		Assert.Equal(5400, TimeManager.TimeFormat.toFloat("1h30m"));
		// A plain number counts as seconds.
		Assert.Equal(90, TimeManager.TimeFormat.toFloat("90"));
		// Words, a bare unit or units out of order all give 0.
		Assert.Equal(0, TimeManager.TimeFormat.toFloat("pół godziny"));
		Assert.Equal(0, TimeManager.TimeFormat.toFloat("h"));
		Assert.Equal(0, TimeManager.TimeFormat.toFloat("30m1h"));
		Assert.Equal("1h 0m 5s", TimeManager.TimeFormat.hmsFromFloat(3605));
		Assert.Equal("1m 5s", TimeManager.TimeFormat.hmsFromFloat(65));
		// 16 hours minus a second shows 23:59:59, so time 0 is 8:00. One minute past 16 hours
		// wraps to 0:1:1.
		Assert.Equal("23:59:59", TimeManager.TimeFormat.clockFromFloat(16 * 3600 - 1));
		Assert.Equal("0:1:1", TimeManager.TimeFormat.clockFromFloat(16 * 3600 + 61));
	}

	[Fact]
	public void MetalMeltsBurnsAndCongealsWithHeatAndTime()
	{
		Metal copper = new Metal("Miedź", 2, 60, 4, 50, 70);
		copper.changeTier(1);
		// Ten hours at tier 1 leave copper unmelted.
		copper.timeChanged(36000);
		copper.changeTier(2);
		// After tier 2 is set, 3590 seconds leave it congealed and 20 more melt it.
		copper.timeChanged(3590);
		Assert.Equal("Congealed", copper.getState());
		copper.timeChanged(20);
		Assert.Equal("Melted", copper.getState());
		copper.changeTier(4);
		// At tier 4 it holds for 2990 seconds and burns within 20 more.
		copper.timeChanged(2990);
		Assert.False(copper.isBurnt());
		copper.timeChanged(20);
		Assert.Equal("Burnt", copper.getState());

		Metal silver = new Metal("Srebro", 2, 60, 4, 60, 70);
		silver.changeTier(2);
		silver.timeChanged(3610);
		silver.changeTier(0);
		// Silver melted at tier 2 stays melted 2090 seconds at tier 0, then congeals.
		silver.timeChanged(2090);
		Assert.Equal("Melted", silver.getState());
		silver.timeChanged(20);
		Assert.Equal("Congealed", silver.getState());
		// A cold forge keeps it congealed.
		silver.timeChanged(36000);
		Assert.Equal("Congealed", silver.getState());
	}

	[Fact]
	public void SmithsOrderPassesWithEveryMetalInAndNoneBurnt()
	{
		// The four metals share one set of arguments. check fails until every metal has been added
		// through the private changeAdd.
		var order = new Blacksmith.BlacksmithOrder(Enumerable.Range(0, 4).Select(i => new Metal("m" + i, 1, 10, 3, 10, 10)).ToList());
		for (int i = 0; i < order.metals.Count; i++)
		{
			Assert.False(order.check());
			call(order, "changeAdd", i, true);
		}
		Assert.True(order.check());
		order.changeTier(3);
		order.metals.ForEach(metal => metal.timeChanged(201));
		order.changeTier(3);
		// After the second tier setting, 601 more seconds burn metal 0, and one burnt metal fails
		// the whole order.
		order.metals[0].timeChanged(601);
		Assert.False(order.check());
		Assert.Empty(new Blacksmith.BlacksmithOrder(new List<Metal>()).metals);
	}

	[Fact]
	public void RulesAreReadWithConditionsEventsEffectsAndDelay()
	{
		// Thirteen rules are read. A rule's text joins its conditions, its event and its
		// description with "&".
		Assert.Equal(13, ai.getPossibleEvents().Count);
		aiController.PossibleEvent plague = rule("Boi się zarazy");
		Assert.Equal("IF Chorowity & EVENT:Zaraza & Boi się zarazy i chce szybkiego leku", plague.eventToString());
		// The plague order is a non-bomb Elixir with effect 0 set and delay minimum. The other
		// nine effects are left as whatever.
		GameController.page order = plague.getOrder();
		Assert.Equal("Elixir", order.head);
		Assert.False(order.bomb);
		Assert.NotEqual(whatever, order.p.effect[0]);
		Assert.Equal(minimum, order.p.effect[10]);
		Assert.All(order.p.effect.Skip(1).Take(9), effect => Assert.Equal(whatever, effect));
		GameController.page gate = rule("obronę bramy").getOrder();
		Assert.IsType<MixtureStateBomb>(gate.bombOrder);
		Assert.All(gate.p.effect, effect => Assert.Equal(whatever, effect));

		// A rule fits a client only when the client's list contains the rule's condition.
		Assert.True(plague.isPossible(new List<string> { "Kowal", "Chorowity" }));
		Assert.False(plague.isPossible(new List<string> { "Kowal" }));
		Assert.True(plague.isPossibleInEvent("Zaraza"));
		Assert.False(plague.isPossibleInEvent("Brak"));
		// The cough rule fits the "Brak" event, which the plague rule does not.
		Assert.True(rule("Kaszle").isPossibleInEvent("Brak"));
	}

	[Fact]
	public void OrdersFromOneRuleKeepTheirOwnLevels()
	{
		aiController.PossibleEvent cough = rule("Kaszle");
		GameController.page first = cough.getOrder();
		GameController.lvl[] levels = (GameController.lvl[])first.p.effect.Clone();
		// Thirty later draws from the same rule leave the first order's levels unchanged.
		for (int i = 0; i < 30; i++)
			cough.getOrder();
		Assert.Equal(levels, first.p.effect);
	}

	[Fact]
	public void ADeliveryIsPaidOnlyWhenEveryDemandedLevelMatchesDelayToo()
	{
		addToFlask(0, 2);
		brew();
		GameController.page brewed = game.flasks[0].pg;
		// This picks whichever of minimum or maximum the brew's delay is not.
		GameController.lvl otherDelay = brewed.p.effect[10] == minimum ? maximum : minimum;
		var none = new List<string>();
		foreach (bool delayMatches in new[] { false, true })
		{
			// The sixth argument sets the order's delay. Effect 0 is copied from the brew, so only
			// the delay can differ.
			game.order = new aiController.PossibleEvent(none, none, "", "Elixir", none, delayMatches ? brewed.p.effect[10] : otherDelay).getOrder();
			game.order.p.effect[0] = brewed.p.effect[0];
			game.order.knowledgeLevel = 100;
			float cash = Player.Instance.cash;
			play("press close", "click OrderFlask", "press Wybierz");
			passTime("24h");
			// A day after each delivery, cash has grown only in the round where the delay matched.
			Assert.Equal(delayMatches, Player.Instance.cash > cash);
		}
	}

	[Fact]
	public void SpecialBombRulesGetTheirOwnTest()
	{
		// These three rules draw orders with their own mixture states rather than the plain
		// bomb's.
		Assert.IsType<MixtureStateSmoke>(rule("zasłony dymnej").getOrder().bombOrder);
		Assert.IsType<MixtureStateFragmentedBomb>(rule("rozbić lód").getOrder().bombOrder);
		Assert.IsType<MixtureStatePetrolBomb>(rule("gniazdo szerszeni").getOrder().bombOrder);
	}

	[Fact]
	public void OrdersAgeExpireAndCycle()
	{
		List<GameController.page> orders = field<List<GameController.page>>(ai, "orders");
		// With the private list cleared, nextOrder returns a placeholder page.
		orders.Clear();
		Assert.Equal("Brak nowych zleceń", ai.nextOrder().head);
		GameController.page old = new GameController.page { daysLeft = 0 }, fresh = new GameController.page { daysLeft = 5 }, other = new GameController.page();
		orders.AddRange(new[] { old, fresh });
		// The order with 0 days left is dropped, and the other goes from 5 to 4.
		ai.deleteMissedOrders();
		Assert.Equal(new[] { fresh }, orders);
		Assert.Equal(4, fresh.daysLeft);
		orders.Add(other);
		// With two orders, nextOrder alternates, so the third call returns the first again.
		GameController.page next = ai.nextOrder();
		Assert.NotSame(next, ai.nextOrder());
		Assert.Same(next, ai.nextOrder());
	}

	[Fact]
	public void BookPagesShowStockAndAgeEveryTwoDays()
	{
		// paging(true) prefixes the cash and prices. Page 0 prices plants and seeds, and page 35
		// prices per 100 units.
		Assert.Contains("Posiadane pieniądze: 100szt\n\nRumianek\nKoszt: 1szt/porcja rośliny, 3/nasiono", page(0).paging(true));
		Assert.Contains("Koszt: 7szt/100j", page(35).paging(true));
		Assert.Contains("Ilość: 0\nSubstance", page(35).paging());
		GameController.page chamomile = page(0);
		// Slot 3 holds dried portions and slot 5 holds seeds, and ageing leaves both alone.
		chamomile.ammount[3] = 2;
		chamomile.ammount[5] = 3;
		// Each ageing call moves stock one freshness row down. After three calls all 100 portions
		// at maximum are spoiled.
		chamomile.aging();
		chamomile.aging();
		chamomile.aging();
		Assert.Contains("maximum: 0, medium: 0, \nminimum: 0, ususzone: 2, \nzepsute: 100, nasiona: 3", chamomile.paging());
	}

	[Fact]
	public void RefusalsLeaveMoneyAndEnergy()
	{
		// A refusal shows a message and keeps the cash. Asking for exactly all 100 succeeds and
		// leaves 0.
		Assert.False(Player.Instance.getMoney(101));
		Assert.StartsWith("Nie stać cię.", Example.screen());
		Assert.True(Player.Instance.getMoney(100));
		Assert.Equal(0, Player.Instance.cash);
		// Energy follows the same rule as cash.
		Assert.False(game.getEnergy(101));
		Assert.StartsWith("Nie masz na tyle energii.", Example.screen());
		Assert.True(game.getEnergy(100));
	}

	[Fact]
	public void RentIsPaidOrEndsTheGame()
	{
		RentTimer rent = game.GetComponent<RentTimer>();
		Player.Instance.cash = 150;
		// A rent check of 100 takes it from 150, leaving 50, and sets ten days until the next
		// payment.
		rent.notifyDayChange(3);
		game.checkRent(100);
		Assert.Equal(50, Player.Instance.cash);
		Assert.Equal(10, field<int>(rent, "daysLeft"));
		// With 50 left the payment fails, cash stays the same, and the screen offers to end the
		// game.
		game.checkRent(100);
		Assert.Equal(50, Player.Instance.cash);
		Assert.Contains("[close] Zakończ grę", Example.screen());
	}

	[Fact]
	public void PlayerOutOfStaminaAndEnergyFaintsAndSleeps()
	{
		// With both stamina and energy at zero, one wait makes the player faint, and at least
		// 36000 seconds (ten hours) pass.
		setField(Player.Instance, "stamina", 0f);
		game.getEnergy(100);
		float time = game.getTime();
		Assert.StartsWith("Zasłabłeś z wyczerpania.", play("wait 1"));
		Assert.True(game.getTime() - time >= 36000);
	}

	[Fact]
	public void GreenHouseBedLosesThePlantAfterFourSkippedDays()
	{
		play("click Shop", "press next", "press next", "set freshness 1", "set quantity 1", "press Kup", "press close");
		play("click GreenHouse", "set quantity 0", "press Wybierz", "press Wybierz");
		passTime("72h");
		// Three days without activation leave the bed at ten days to go. After a fourth day the
		// plant is lost and the entry list shows again.
		Assert.Contains("Rumianek\nDni do końca: 10", play("click GreenHouse"));
		passTime("24h");
		Assert.Contains("0. Rumianek", play("click GreenHouse"));
	}
}
