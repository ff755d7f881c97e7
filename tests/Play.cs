using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the scenes as the start program does: typed lines for the device, the game's own
/// messages to read what it holds.
/// </summary>
public abstract class Play : Host
{
	/// <summary>
	/// One line of the start program's input.
	/// </summary>
	protected static void Say(string Line)
	{
		Program.Run(Line.Split(' '));
	}

	/// <summary>
	/// What the game's listeners answer to a query message.
	/// </summary>
	protected static T Ask<T>(string Message)
	{
		T Answer = default(T);
		Messenger<T>.BroadcastToAllListeners(Message, ref Answer);
		return Answer;
	}

	protected static void Give(string Message, int Value)
	{
		Messenger<int>.BroadcastToAllListeners(Message, ref Value);
	}

	protected static int OptionCount(int Option)
	{
		int Count = 0;
		Messenger<int, int>.BroadcastToAllListeners("GetOptionCount", ref Option, ref Count);
		return Count;
	}

	protected static void GiveOption(int Option, int Count)
	{
		Messenger<int, int>.BroadcastToAllListeners("AddOption", ref Option, ref Count);
	}

	protected static float TaskProgress(int Task)
	{
		float Progress = 0.0f;
		Messenger<int, float>.BroadcastToAllListeners("GetTaskProgress", ref Task, ref Progress);
		return Progress;
	}

	/// <summary>
	/// The value of the next acorn the player picks up.
	/// </summary>
	protected static int NextAcornValue()
	{
		int Value = -1;
		GameObject Listener = new GameObject("Acorn-Listener");
		Messenger<int, int>.AddListener(Listener, "GrabbedNut", (ref int Type, ref int Amount) =>
		{
			if (Type == 1 && Value < 0)
				Value = Amount;
		});
		RunUntil(() => Value >= 0, 60.0f);
		return Value;
	}

	/// <summary>
	/// Runs frames until the condition holds; fails after the given game time.
	/// </summary>
	protected static void RunUntil(Func<bool> Condition, float Seconds)
	{
		float End = Time.time + Seconds;
		while (!Condition())
		{
			Assert.True(Time.time < End, "did not happen in " + Seconds + " s of game time");
			Engine.Frame();
		}
	}

	protected static bool Shown(string Panel)
	{
		foreach (GameObject Found in Engine.SceneObjects())
		{
			UIPanelBase Base = Found.name == Panel ? Found.GetComponent<UIPanelBase>() : null;
			if (null != Base && Base.IsShown)
				return true;
		}
		return false;
	}

	protected static GameObject Player()
	{
		return UnityEngine.Object.FindObjectOfType(typeof(PlayerController)) is PlayerController Found ? Found.gameObject : null;
	}

	/// <summary>
	/// An object of the world, with a box and a first-commit script, placed on the player.
	/// </summary>
	protected static T PlaceOnPlayer<T>() where T : MonoBehaviour
	{
		GameObject Placed = new GameObject(typeof(T).Name);
		Placed.transform.position = Player().transform.position;
		Placed.AddComponent<Collider>().size = new Vector3(3.0f, 3.0f, 3.0f);
		return Placed.AddComponent<T>();
	}

	/// <summary>
	/// Ends the run on a tree, taps on through the goal panels, and waits for the results.
	/// </summary>
	protected static void EndRun()
	{
		PlaceOnPlayer<TreeCollider>();
		float End = Time.time + 30.0f;
		while (!Shown("End-of-Round-Panel"))
		{
			Assert.True(Time.time < End, "the results did not come");
			if (Shown("Goal-Complete-Panel"))
				Say("tap Goal-Complete-Continue");
			Engine.Frame();
		}
	}

	/// <summary>
	/// After a run, the results' shop button, until the shop has listed the store.
	/// </summary>
	protected static void OpenShop()
	{
		EndRun();
		Say("tap Shop-Button");
		RunUntil(() => Shown("Goodies-Select-Panel") && !Shown("Panel-Loading") && null != Row(100), 5.0f);
	}

	/// <summary>
	/// The shop's row of an option.
	/// </summary>
	protected static GoodiesItem Row(int Option)
	{
		GoodiesItem[] Rows = (GoodiesItem[])UnityEngine.Object.FindObjectsOfType(typeof(GoodiesItem));
		return System.Array.Find(Rows, Found => Found.m_OptionID == Option);
	}

	/// <summary>
	/// The application from its start-up scene to a run under way in the game scene.
	/// </summary>
	protected static void StartRun()
	{
		Engine.Load(Scenes.Name(0));
		RunUntil(() => Application.loadedLevelName == Scenes.Name(2) && null != Player() && ShopLinked(), 10.0f);
	}

	/// <summary>
	/// Whether GoodiesReady has come: the shop's panel is linked under the UI's panel manager.
	/// </summary>
	protected static bool ShopLinked()
	{
		GameObject Shop = Engine.SceneObjects().Find(Found => Found.name == "Goodies-Select-Panel");
		return null != Shop && null != Shop.transform.parent && Shop.transform.parent.name == "Panel-Manager";
	}
}
