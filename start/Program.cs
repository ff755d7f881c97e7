using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: registers the scenes, loads the start-up scene (or the one named as the first
/// argument), then reads the device's input as typed lines and runs the frames. Debug.Log lines
/// print as they come. End of input quits.
/// </summary>
public static class Program
{
	public static int Main(string[] Args)
	{
		string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BuildData.appName);
		Directory.CreateDirectory(Folder);
		PlayerPrefs.FilePath = Path.Combine(Folder, "PlayerPrefs.json");

		Scenes.Register();
		Engine.Load(Args.Length > 0 ? Args[0] : Scenes.Name(0));

		string Line;
		while (!Engine.QuitRequested && (Line = Console.ReadLine()) != null)
			Run(Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		if (!Engine.QuitRequested)
			Engine.Quit();
		return 0;
	}

	static void Run(string[] Words)
	{
		if (Words.Length == 0)
			return;
		switch (Words[0])
		{
			case "wait":
				Engine.Run(float.Parse(Words[1], CultureInfo.InvariantCulture));
				break;
			case "quit":
				Application.Quit();
				Engine.Frame();
				break;
			default:
				Console.WriteLine("unknown command: " + string.Join(" ", Words));
				break;
		}
	}
}
