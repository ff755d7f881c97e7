using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The scenes of the build, made in code as the editor's scene files would hold them: each
/// builder makes the scene's objects with their scripts, the inspector values their jobs need and
/// the prefabs they spawn. Art is a blank placeholder. One file per scene; this one holds what
/// they share and the start-up scene.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Where the game's servers are: the stand-in server the start program runs on this machine.
	/// </summary>
	public static string ServerUrl = "http://127.0.0.1:8787/";

	public const string TiltCalibrate = "Tilt_Calibrate";

	/// <summary>
	/// A scene's name as LoadLevel uses it: the file name of its BuildData entry.
	/// </summary>
	public static string Name(int Index)
	{
		return Path.GetFileNameWithoutExtension(BuildData.scenes[Index]);
	}

	public static void Register()
	{
		Engine.RegisterScene(Name(0), BuildStartup);
		Engine.RegisterScene(Name(1), BuildStartMenu);
		Engine.RegisterScene(Name(2), BuildGame);
		Engine.RegisterScene(Name(3), BuildGameUI);
		Engine.RegisterScene(Name(4), BuildShop);
		Engine.RegisterScene(TiltCalibrate, BuildTiltCalibrate);
		// The project's layers: the magnet field touches the pickups and nothing else.
		LayerMask.SetLayerName(8, "Magnet");
		LayerMask.SetLayerName(9, "Flame");
		LayerMask.SetLayerName(10, "Pickups");
		LayerMask.SetLayerName(11, "Player");
		Physics.IgnoreLayerCollision(8, 0);
		// The jet-pack's flames never touch the player that emits them.
		Physics.IgnoreLayerCollision(9, 11);
	}

	/// <summary>
	/// An object, under a parent when one is given.
	/// </summary>
	static GameObject Make(string Name, Transform Parent)
	{
		GameObject Made = new GameObject(Name);
		if (null != Parent)
			Made.transform.parent = Parent;
		return Made;
	}

	static T Make<T>(string Name, Transform Parent) where T : Component
	{
		return Make(Name, Parent).AddComponent<T>();
	}

	/// <summary>
	/// The blank placeholder for a model or sprite: a renderer with a plain material.
	/// </summary>
	static GameObject Art(GameObject Target)
	{
		Target.AddComponent<MeshRenderer>().material = new Material();
		return Target;
	}

	/// <summary>
	/// A box collider of the given size on the object.
	/// </summary>
	static Collider Box(GameObject Target, Vector3 Size)
	{
		Collider Added = Target.AddComponent<Collider>();
		Added.size = Size;
		return Added;
	}

	static SpriteText Text(string Name, Transform Parent, string Shown)
	{
		SpriteText Label = Art(Make(Name, Parent)).AddComponent<SpriteText>();
		Label.Text = Shown;
		return Label;
	}

	/// <summary>
	/// A button (or toggle, or tab) that calls Method on Script when tapped.
	/// </summary>
	static T Button<T>(string Name, Transform Parent, MonoBehaviour Script, string Method) where T : UIButton
	{
		T Pressed = Art(Make(Name, Parent)).AddComponent<T>();
		Pressed.scriptWithMethodToInvoke = Script;
		Pressed.methodToInvoke = Method;
		return Pressed;
	}

	static UIButton Button(string Name, Transform Parent, MonoBehaviour Script, string Method)
	{
		return Button<UIButton>(Name, Parent, Script, Method);
	}

	/// <summary>
	/// A tab that brings in its panel through its manager.
	/// </summary>
	static UIPanelTab Tab(string Name, Transform Parent, UIPanelManager Manager, UIPanel Shown)
	{
		UIPanelTab Chosen = Button<UIPanelTab>(Name, Parent, null, string.Empty);
		Chosen.panelManager = Manager;
		Chosen.panel = Shown;
		return Chosen;
	}

	/// <summary>
	/// A panel of a panel manager, hidden until it is brought in.
	/// </summary>
	static UIPanel Panel(string Name, UIPanelManager Manager, int Index)
	{
		UIPanel Shown = Make<UIPanel>(Name, Manager.transform);
		Shown.index = Index;
		Shown.gameObject.active = false;
		return Shown;
	}

	/// <summary>
	/// The start-up scene: the backend client, settings, social, rate prompt and install
	/// tracking, which live on across loads, and the loader that moves on to the game scene once
	/// the backend has preloaded.
	/// </summary>
	static void BuildStartup()
	{
		QuavaVoStartup Loader = Make<QuavaVoStartup>("Startup", null);
		Loader.m_StartScene = Name(2);
		Loader.m_MinimumDelay = 2;

		Make<QuavaVoAPI>("QuavaVoAPI", null).m_ApiHost = ServerUrl;

		Make<StartupSettingsManager>("StartupSettings", null).m_FlurryAPIKey = "stand-in-metrics-key";

		SocialNetworkInterface Social = Make<SocialNetworkInterface>("SocialNetwork", null);
		Social.FacebookAppID = "000000000000000";

		RateThisApp Rate = Make<RateThisApp>("RateThisApp", null);
		Rate.m_AutoPopupOnLaunchCounter = true;

		JumptapManager Jumptap = Make<JumptapManager>("Jumptap", null);
		Jumptap.m_URL = ServerUrl + "jumptap/conversion?hid={0}&app={1}&event=Purchase&date={2}";
	}
}
