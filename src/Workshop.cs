/*
 * Builds the workshop scene in code when it loads, creating each object and filling the fields of
 * GameController, Placebo, Blacksmith, the bellows and the menu with the components made for them.
 * Helpers make a child under a parent, a root item with an optional AudioSource, a button with a
 * labelled Text child and a dropdown with its options. Every AddComponent on an active object runs
 * Awake and OnEnable at once, so the order of the steps decides what each script sees then. Start
 * runs in the first frame and sees the finished scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The start: creates the workshop's objects with the engine's API and sets the fields an
/// inspector would have set. Scenes are not written; this builds the one the game plays in.
/// </summary>
public static class Workshop
{
	public const string sceneName = "Workshop";

	public static void build()
	{
		// Its Awake runs here, before any of the fields below are set.
		GameObject controllerObject = new GameObject("GameController");
		GameController gameController = controllerObject.AddComponent<GameController>();
		// aiController, RentTimer and Blacksmith are disabled after AddComponent, so their Awake
		// and OnEnable have already run; Engine.frame gives them no Start or Update while they
		// stay disabled.
		controllerObject.AddComponent<aiController>().enabled = false;
		controllerObject.AddComponent<RentTimer>().enabled = false;
		Blacksmith blacksmith = controllerObject.AddComponent<Blacksmith>();
		blacksmith.enabled = false;

		// Program.screen lists the canvas's direct children; the scroll, book and light show
		// nothing there, as they carry no Text themselves.
		GameObject canvas = new GameObject("Canvas");
		gameController.canvas = canvas.AddComponent<CanvasGroup>();
		gameController.canvasScroll = child(canvas, "canvasScroll");
		gameController.canvasBook = child(canvas, "canvasBook");
		gameController.canvasLight = child(canvas, "canvasLight");
		gameController.canvasScrollText = child(gameController.canvasScroll, "scrollText").AddComponent<Text>();
		gameController.canvasFirstPage = child(gameController.canvasBook, "firstPage").AddComponent<Text>();
		gameController.canvasSecondPage = child(gameController.canvasBook, "secondPage").AddComponent<Text>();
		gameController.close = button(canvas, "close", "Zamknij");
		gameController.back = button(canvas, "back", "Poprzedni");
		gameController.next = button(canvas, "next", "Następny");
		gameController.activate = button(canvas, "activate", "Wybierz");
		gameController.delete = button(canvas, "delete", "Wyrzuć");
		gameController.decoct = button(canvas, "decoct", "Warz");
		gameController.add = button(canvas, "add", "Dodaj do wywaru");
		gameController.quantity = child(canvas, "quantity").AddComponent<InputField>();
		gameController.freshness = child(canvas, "freshness").AddComponent<Dropdown>();
		// The caption sits under the dropdown, where Program.screen finds it and prints it before
		// the selected option.
		gameController.freshnessText = child(gameController.freshness.gameObject, "freshnessText").AddComponent<Text>();

		GameObject player = new GameObject("Player");
		player.AddComponent<Player>();
		gameController.controller = player.AddComponent<FirstPersonController>();
		GameObject playerCamera = child(player, "PlayerCamera");
		gameController.playerCamera = playerCamera.AddComponent<Camera>();
		playerCamera.AddComponent<GaussianBlurEffect>().BlurShader = Shader.Find("GaussianBlur");
		GameObject labCamera = new GameObject("LabCamera");
		labCamera.AddComponent<Camera>();
		labCamera.SetActive(false);

		gameController.postFX = new GameObject("PostFX").AddComponent<PostProcessVolume>();
		gameController.postFX.profile = new PostProcessProfile();
		gameController.postFX.profile.AddSettings<ColorGrading>();
		gameController.ambientSource = new GameObject("Ambient").AddComponent<AudioSource>();

		gameController.openedBook = item<Notebook>("Notebook", true);
		for (int i = 0; i < 5; i++)
			item<Flask>("Flask" + i, false);
		item<Claudron>("Claudron", true);
		item<Extractor>("Extractor", true);
		item<Shop>("Shop", false);
		item<Well>("Well", true);
		item<Fairy>("Fairy", false);
		gameController.orderScroll = item<Order>("Order", false);
		item<OrderFlask>("OrderFlask", false);

		Placebo placebo = item<Placebo>("Placebo", true);
		string[,] pairs = { { "CURE", "POISON" }, { "PAIN", "RELIEF" }, { "STRENGTH", "WEAKNESS" }, { "CONCENTRATION", "STUPIDITY" }, { "SPEED", "SLOW" } };
		placebo.effectNames = new Dropdown[5];
		placebo.effects = new Dropdown[6];
		// There are five name rows but six level rows: i from 0 to 4 makes pair i and level i,
		// while i = 5 makes only the delay dropdown, stored as effects[5].
		for (int i = 0; i < 6; i++)
		{
			if (i < 5)
				placebo.effectNames[i] = dropdown(canvas, "pair" + i, pairs[i, 0], pairs[i, 1]);
			// Each level or delay dropdown has the same five options, values 0 to 4.
			placebo.effects[i] = dropdown(canvas, i < 5 ? "level" + i : "delay", "whatever", "minimum", "medium", "maximum", "none");
		}
		placebo.delayLabel = child(canvas, "delayLabel").AddComponent<Text>();
		placebo.delayLabel.text = "DELAY";
		placebo.placeboQualitySlider = child(canvas, "quality").AddComponent<Slider>();
		// maxValue is set before value because the slider clamps to its maximum, which starts at
		// 1; setting value first would leave it at 1.
		placebo.placeboQualitySlider.maxValue = 100;
		placebo.placeboQualitySlider.value = 100;
		placebo.placeboQualityLabel = child(canvas, "qualityLabel").AddComponent<Text>();

		gameController.hourglass = item<Hourglass>("Hourglass", false);
		item<Sleep>("Sleep", false);
		item<PlantTimer>("Dryer", true);
		// dryer is set after AddComponent, so this PlantTimer's Awake and OnEnable ran with its
		// earlier value.
		item<PlantTimer>("GreenHouse", true).dryer = false;
		item<RuneDryer>("RuneDryer", true);

		HotTierUp bellows = item<HotTierUp>("Bellows", true);
		// A heat tier lasts about an hour (minutes).
		bellows.tierLength = 60;
		bellows.fireplace = child(bellows.gameObject, "Fireplace").AddComponent<Renderer>();
		bellows.lights = new Light[] { child(bellows.gameObject, "FireLight").AddComponent<Light>() };
		// Outline is added after CastingMold, so CastingMold's Awake cannot find it, though its
		// Start can.
		item<CastingMold>("CastingMold", true).gameObject.AddComponent<Outline>();
		blacksmith.metalCheckboxes = new Toggle[4];
		for (int i = 0; i < 4; i++)
		{
			blacksmith.metalCheckboxes[i] = child(canvas, "metal" + i).AddComponent<Toggle>();
			child(blacksmith.metalCheckboxes[i].gameObject, "label").AddComponent<Text>();
		}

		item<Letter>("Letter", false);
		item<ExtractLetter>("ExtractLetter", false);
		item<LetterDryer>("LetterDryer", false);
		item<LetterForge>("LetterForge", false);
		item<LetterGreenHouse>("LetterGreenHouse", false);
		item<LetterTransmutation>("LetterTransmutation", false);
		item<FileReader>("MetalBarrel", false);

		// The menu prefab: kept inactive, MenuSceneLoader instantiates it on wake.
		GameObject menu = new GameObject("Menu");
		// The menu is inactive before any component is added, so none of its scripts wake while it
		// is built.
		menu.SetActive(false);
		child(menu, "PauseMenu").AddComponent<PauseMenu>();
		SceneAndURLLoader loader = menu.AddComponent<SceneAndURLLoader>();
		CameraSwitch cameraSwitch = menu.AddComponent<CameraSwitch>();
		// Both cameras lie outside the menu, so a copy of the menu keeps pointing at these same
		// objects.
		cameraSwitch.objects = new GameObject[] { playerCamera, labCamera };
		cameraSwitch.text = child(menu, "cameraName").AddComponent<Text>();
		child(menu, "LevelReset").AddComponent<LevelReset>();
		// The buttons' listeners reach loader and cameraSwitch, which are inside the menu, so
		// Engine.instantiate rebinds them to the copy's components.
		button(menu, "loadScene", "Pracownia").onClick.AddListener(() => loader.SceneLoad(sceneName));
		button(menu, "openPage", "Strona gry").onClick.AddListener(() => loader.LoadURL("https://example.com/"));
		button(menu, "nextCamera", "Następna kamera").onClick.AddListener(cameraSwitch.NextCamera);
		GameObject menuLoader = new GameObject("MenuSceneLoader");
		// The loader is built inactive so its Awake waits until menuUI is set; the SetActive(true)
		// below wakes it with the menu in place.
		menuLoader.SetActive(false);
		menuLoader.AddComponent<MenuSceneLoader>().menuUI = menu;
		menuLoader.SetActive(true);
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	static T item<T>(string name, bool sound) where T : Component, new()
	{
		GameObject gameObject = new GameObject(name);
		// The AudioSource is added before T, so T's Awake can already find it.
		if (sound)
			gameObject.AddComponent<AudioSource>();
		return gameObject.AddComponent<T>();
	}

	static Button button(GameObject parent, string name, string label)
	{
		Button button = child(parent, name).AddComponent<Button>();
		child(button.gameObject, "label").AddComponent<Text>().text = label;
		return button;
	}

	static Dropdown dropdown(GameObject parent, string name, params string[] options)
	{
		Dropdown dropdown = child(parent, name).AddComponent<Dropdown>();
		// Options go in order, so value i selects option i; the value starts at 0.
		foreach (string option in options)
			dropdown.options.Add(new Dropdown.OptionData(option));
		return dropdown;
	}
}
