using System;
using System.IO;
using System.Linq;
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

	protected static string play(params string[] commands) => commands.Select(Example.run).Last();

	protected static GameController game => GameController.Instance;
}
