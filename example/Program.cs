// The host: does the engine's part for the game. It creates the object that carries Control, runs
// frames (Awake, Start, Update, LateUpdate, OnGUI, coroutines) until the program quits or the frame
// limit passes, and prints the texts each new screen shows.
//   dotnet run --project example -- [--frames N] [--press TEXT]... [--log]
// --press taps the button drawn with that text once it shows, in the order given.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int frames = 900;
		Queue<string> presses = new Queue<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames" && i + 1 < args.Length)
				frames = int.Parse(args[++i]);
			else if (args[i] == "--press" && i + 1 < args.Length)
				presses.Enqueue(args[++i]);
			else if (args[i] == "--log")
				Host.EchoLog = true;
		}

		new GameObject("Control").AddComponent<Control>();

		string shown = null;
		int n = 0;
		while (n < frames && !Host.QuitRequested)
		{
			Host.Frame();
			n++;
			List<string> texts = Host.Texts();
			string screen = string.Join("\n", texts);
			if (texts.Count > 0 && screen != shown)
			{
				shown = screen;
				Console.WriteLine("--- frame " + n + " ---");
				Console.WriteLine(screen);
			}
			if (presses.Count > 0 && Host.ClickText(presses.Peek()))
				Console.WriteLine("> press " + presses.Dequeue());
		}
		Console.WriteLine(Host.QuitRequested ? "--- the program quit after " + n + " frames ---" : "--- stopped after " + n + " frames ---");
		return 0;
	}
}
