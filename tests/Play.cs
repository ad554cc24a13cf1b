using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the start's scene afresh and plays it through the console example's commands.
/// </summary>
public abstract class Play
{
	protected Play()
	{
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		Debug.exceptions.Clear();
		Application.quit = false;
		Example.start();
	}

	protected static string play(params string[] commands)
	{
		string screen = "";
		foreach (string command in commands)
			screen = Example.run(command);
		return screen;
	}

	protected static GameController game => GameController.Instance;

	// Adds a quantity of a book page to the active flask and closes the book.
	protected static void addToFlask(int page, int quantity)
		=> play("click Notebook", "set quantity " + page, "press Wybierz", "set quantity " + quantity, "press Dodaj do wywaru", "press close");

	// Brews the active flask until it is decocted and stops it.
	protected static string brew() => play("click Claudron", "press Warz", "wait 35", "press Warz");

	protected static string bookPage(int page) => play("press close", "click Notebook", "set quantity " + page, "press Wybierz");

	protected static string passTime(string time) => play("press close", "click Hourglass", "set quantity " + time, "press Wybierz", "press close");

	protected static object call(object target, string method, params object[] args)
		=> target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

	protected static T field<T>(object target, string name)
		=> (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

	protected static void setField(object target, string name, object value)
		=> target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
