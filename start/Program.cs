using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: starts the servers' stand-in, registers the scenes, loads the start-up scene
/// (or the one named as the first argument), then reads the device's input as typed lines and
/// runs the frames. Debug.Log lines print as they come. End of input quits.
/// </summary>
public static class Program
{
	public static int Main(string[] Args)
	{
		string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BuildData.appName);
		Directory.CreateDirectory(Folder);
		PlayerPrefs.FilePath = Path.Combine(Folder, "PlayerPrefs.json");

		using (StandInServer Server = new StandInServer())
		{
			Scenes.ServerUrl = Server.BaseUrl;
			Scenes.Register();
			Engine.Load(Args.Length > 0 ? Args[0] : Scenes.Name(0));

			string Line;
			while (!Engine.QuitRequested && (Line = Console.ReadLine()) != null)
				Run(Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
			if (!Engine.QuitRequested)
				Engine.Quit();
		}
		return 0;
	}

	/// <summary>
	/// One typed line: the device's screen and sensors, or a look at what is shown.
	/// </summary>
	public static void Run(string[] Words)
	{
		if (Words.Length == 0)
			return;
		switch (Words[0])
		{
			case "wait":
				Engine.Run(Number(Words[1]));
				return;
			case "tilt":
				Vector3 Tilt = Input.acceleration;
				Input.acceleration = new Vector3(Number(Words[1]), Tilt.y, Tilt.z);
				break;
			case "touch":
				Input.SetTouch(new Vector2(Number(Words[1]), Number(Words[2])));
				break;
			case "release":
				Input.SetTouch(null);
				break;
			case "tap":
				int Nth;
				if (Words.Length > 2 && int.TryParse(Words[Words.Length - 1], out Nth))
					Tap(string.Join(" ", Words, 1, Words.Length - 2), Nth);
				else
					Tap(string.Join(" ", Words, 1, Words.Length - 1), 1);
				break;
			case "key":
				if (Words[1] == "escape")
					Input.PressKey(KeyCode.Escape);
				break;
			case "pause":
			case "resume":
				Engine.Pause(Words[0] == "pause");
				break;
			case "load":
				Application.LoadLevel(Words[1]);
				break;
			case "look":
				Console.WriteLine(Look());
				return;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + string.Join(" ", Words));
				return;
		}
		Engine.Frame();
	}

	static float Number(string Word)
	{
		return float.Parse(Word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A button of the alert that is up, or the Nth UI button of that name that is seen (rows of a
	/// list share their names), or else a GUI button with that text, gets a tap.
	/// </summary>
	public static void Tap(string Name, int Nth)
	{
		if (EtceteraAndroid.AlertShowing && (Name == EtceteraAndroid.AlertPositiveButton || Name == EtceteraAndroid.AlertNegativeButton))
		{
			EtceteraAndroid.ClickAlertButton(Name);
			return;
		}
		foreach (GameObject Pressed in Engine.SceneObjects())
		{
			UIButton Button = Pressed.GetComponent<UIButton>();
			if (Pressed.name == Name && Pressed.active && null != Button && (null == Button.renderer || Button.renderer.enabled) && --Nth == 0)
			{
				Button.Tap();
				return;
			}
		}
		GUI.Tap(Name);
	}

	/// <summary>
	/// The panels that are up with the texts they show, the GUI texts, the alert that is up, then
	/// the run's score and distance, and the nuts held.
	/// </summary>
	public static string Look()
	{
		List<string> Lines = new List<string>();
		foreach (GameObject Shown in Engine.SceneObjects())
		{
			UIPanelBase Panel = Shown.GetComponent<UIPanelBase>();
			if (null == Panel || !Panel.IsShown)
				continue;
			List<string> Texts = new List<string>();
			foreach (SpriteText Label in Shown.GetComponentsInChildren<SpriteText>())
			{
				if (!Label.IsHidden() && !string.IsNullOrEmpty(Label.Text) && Utilities.GetComponentInParents<UIPanelBase>(Label.gameObject) == Panel)
					Texts.Add(Label.Text);
			}
			Lines.Add("panel " + Shown.name + (Texts.Count > 0 ? ": " + string.Join(" | ", Texts.ToArray()) : string.Empty));
		}
		foreach (GameObject Shown in Engine.SceneObjects())
		{
			GUIText Label = Shown.GetComponent<GUIText>();
			if (null != Label && Shown.active && Label.enabled)
				Lines.Add("text " + Shown.name + ": " + Label.text);
		}
		if (EtceteraAndroid.AlertShowing)
			Lines.Add("alert " + EtceteraAndroid.AlertTitle + ": " + EtceteraAndroid.AlertMessage + " [" + EtceteraAndroid.AlertPositiveButton + " | " + EtceteraAndroid.AlertNegativeButton + "]");
		int Score = 0;
		Messenger<int>.BroadcastToAllListeners("GetNutsGrabbed", ref Score);
		int Nuts = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref Nuts);
		float Distance = 0.0f;
		Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref Distance);
		Lines.Add(string.Format(CultureInfo.InvariantCulture, "scene {0}, run score {1}, distance {2:0.0}, nuts held {3}", Application.loadedLevelName, Score, Distance, Nuts));
		return string.Join(Environment.NewLine, Lines.ToArray());
	}
}
