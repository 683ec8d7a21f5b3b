// Entry point: `dotnet run --project player [--save DIR] [commands-file]`; commands one a line from the
// file or from standard input (see DESIGN.md: wait, call, get, set, drag, tap, pause, resume, answer, screen, quit).
using System;
using System.IO;

namespace Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			string save = Path.Combine(Path.GetTempPath(), "player-save");
			string file = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
				else file = args[i];
			}

			GamePlayer.Boot(save);
			TextReader input = file != null ? new StreamReader(file) : Console.In;
			string line;
			while (!GamePlayer.Quit && !UnityEngine.EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (file != null) Console.WriteLine("> " + line);
				Console.Write(GamePlayer.Execute(line));
			}
			// Application.Quit ends the app, as the quit command does.
			if (UnityEngine.EngineLoop.QuitRequested) GamePlayer.Execute("quit");
			return 0;
		}
	}
}
