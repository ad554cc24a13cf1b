/*
 * Drives the game from the console: registers and loads the workshop scene, runs one frame and
 * prints the screen, then reads one command per line until input ends or Application.quit is set.
 * Each command finds its target among the active objects and acts through Engine, by a click
 * message, a button's listeners, a control's value or a run of frames. One more frame then runs.
 * The printed result is the screen's text followed by any exceptions logged during the command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for a player: loads the start's scene, then takes one command a line
/// (click, press, set, wait), runs a frame after each and prints what the screen shows.
/// </summary>
public static class Example
{
	const float frameTime = 0.1f;

	public static void Main()
	{
		Console.WriteLine(start());
		string line;
		// Blank lines are skipped without running a frame.
		while (!Application.quit && (line = Console.ReadLine()) != null)
			if (line.Trim().Length > 0)
				Console.WriteLine("> " + line + "\n" + run(line));
	}

	public static string start()
	{
		// The scene must be registered first, since Engine.loadScene only logs a name it does not
		// hold.
		Engine.scenes[Workshop.sceneName] = Workshop.build;
		SceneManager.LoadScene(Workshop.sceneName);
		Engine.frame(frameTime);
		return screen();
	}

	public static string run(string command)
	{
		// The command splits into at most two parts, so a name may hold spaces; for set the rest
		// splits again at its first space: "set quantity 3" gives name quantity and value 3.
		string[] words = command.Trim().Split(' ', 2);
		string name = words.Length > 1 ? words[1] : "";
		string value = "";
		if (words[0] == "set" && name.Contains(' '))
		{
			value = name.Substring(name.IndexOf(' ') + 1);
			name = name.Remove(name.IndexOf(' '));
		}
		// Exceptions logged before this point are not printed for this command.
		int logged = Debug.exceptions.Count;
		switch (words[0])
		{
			case "click":
				GameObject clicked = Engine.activeObjects.FirstOrDefault(o => o.name == name);
				if (clicked == null)
					return "No object " + name + ".";
				Engine.click(clicked);
				break;
			case "press":
				Button button = controls<Button>().FirstOrDefault(b => b.gameObject.name == name || label(b) == name);
				if (button == null)
					return "No visible button " + name + ".";
				Engine.guard(button.onClick.Invoke);
				break;
			case "set":
				GameObject control = Engine.activeObjects.FirstOrDefault(o => o.name == name);
				if (control == null)
					return "No control " + name + ".";
				Engine.guard(() => set(control, value));
				break;
			case "wait":
				// One frame runs per whole second, plus a shorter last one: wait 2.5 runs frames
				// of 1, 1 and 0.5, and zero or less runs none.
				for (float left = float.Parse(name, CultureInfo.InvariantCulture); left > 0; left -= 1)
					Engine.frame(Math.Min(left, 1));
				break;
			default:
				return "Commands: click NAME, press NAME, set NAME VALUE, wait SECONDS.";
		}
		Engine.frame(frameTime);
		StringBuilder screenText = new StringBuilder(screen());
		foreach (Exception e in Debug.exceptions.Skip(logged))
			screenText.Append("Exception: " + e.GetType().Name + ": " + e.Message + "\n");
		return screenText.ToString();
	}

	static void set(GameObject control, string value)
	{
		if (control.GetComponent<InputField>() is InputField input)
			input.text = value;
		else if (control.GetComponent<Dropdown>() is Dropdown dropdown)
			dropdown.value = int.Parse(value);
		else if (control.GetComponent<Slider>() is Slider slider)
			slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (control.GetComponent<Toggle>() is Toggle toggle)
			toggle.isOn = value == "1" || value == "true";
	}

	/// <summary>
	/// The open canvas: the scroll text or the book's two pages, then each visible control.
	/// </summary>
	public static string screen()
	{
		GameController gameController = GameController.Instance;
		if (gameController.canvas.alpha == 0)
			return "(canvas closed)\n";
		StringBuilder text = new StringBuilder();
		if (gameController.canvasScroll.transform.localScale.x > 0)
			text.Append(gameController.canvasScrollText.text + "\n");
		else
			text.Append(gameController.canvasFirstPage.text + "\n----\n" + gameController.canvasSecondPage.text + "\n");
		foreach (GameObject o in Engine.activeObjects.Where(o => o.transform.parent?.gameObject == gameController.canvas.gameObject))
		{
			// A dropdown shows its caption, if any, then the selected option and its index: value
			// 2 of whatever, minimum, medium gives "medium (2)".
			string shown = o.GetComponent<Button>() != null ? label(o.GetComponent<Button>())
				: o.GetComponent<InputField>()?.text
				?? (o.GetComponent<Dropdown>() is Dropdown d ? (d.GetComponentInChildren<Text>()?.text + " ").TrimStart() + d.options.ElementAtOrDefault(d.value)?.text + " (" + d.value + ")"
				: o.GetComponent<Slider>() is Slider s ? s.value.ToString(CultureInfo.InvariantCulture)
				: o.GetComponent<Toggle>() is Toggle t ? (t.isOn ? "[x] " : "[ ] ") + o.GetComponentInChildren<Text>().text
				: o.GetComponent<Text>()?.text);
			// Controls with no text, such as an empty input field, are left out.
			if (!string.IsNullOrEmpty(shown))
				text.Append("[" + o.name + "] " + shown + "\n");
		}
		return text.ToString();
	}

	static string label(Button button) => button.GetComponentInChildren<Text>().text;

	static IEnumerable<T> controls<T>() where T : Component
		=> Engine.activeObjects.Select(o => o.GetComponent<T>()).Where(c => c != null);
}
