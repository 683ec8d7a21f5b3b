using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

/// <summary>What the tests share: a fresh save folder, a start that reaches the menu, and reading the screen.</summary>
static class TestKit
{
	public static string FreshSave()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Starts the game on a save whose tutorial was already played.</summary>
	public static string Boot(string save = null)
	{
		save = save ?? FreshSave();
		Application.persistentDataPath = save;
		ES2.Save(false, "FirstLaunch");
		GamePlayer.Boot(save);
		return save;
	}

	/// <summary>Starts the game on a save whose tutorial was already played, and waits for the menu.</summary>
	public static string BootToMenu(string save = null)
	{
		save = Boot(save);
		GamePlayer.Execute("wait 6");
		return save;
	}

	/// <summary>Runs the commands one after the other and returns what they printed.</summary>
	public static string Run(params string[] commands)
	{
		string output = "";
		foreach (string command in commands) output += GamePlayer.Execute(command);
		return output;
	}

	/// <summary>Play, as often as the menu needs (it waits for the experience bar of the last run to fill).</summary>
	public static void StartRun()
	{
		for (int i = 0; i < 20 && !GameManager.instance.active; i++) Run("call HideMenu.hide", "wait 0.5");
		Assert.True(GameManager.instance.active);
	}

	/// <summary>Steers into the obstacles' lane and waits for the menu.</summary>
	public static void Crash()
	{
		GamePlayer.Execute("drag -35");
		Until(() => GameManager.currentScene == SceneName.menu, 10);
	}

	/// <summary>Runs the game a quarter second at a time until done() holds, for at most the given seconds.</summary>
	public static void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.25f) GamePlayer.Execute("wait 0.25");
		Assert.True(done());
	}

	/// <summary>The Back key, pressed for a frame.</summary>
	public static void Escape() => Run("key Escape");

	/// <summary>What the commands printed, the game's and the stand-ins' logs with it.</summary>
	public static string Printed(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { output.Write(Run(commands)); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	public static string Line(string screen, string prefix)
	{
		foreach (string line in screen.Split('\n'))
		{
			if (line.StartsWith(prefix)) return line.Substring(prefix.Length);
		}
		return null;
	}
}
