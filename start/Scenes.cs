using System.IO;
using UnityEngine;

/// <summary>
/// The scenes of the build, made in code as the editor's scene files would hold them: each
/// builder makes the scene's objects with their scripts and inspector values.
/// </summary>
public static class Scenes
{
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
	}

	/// <summary>
	/// The start-up scene: waits for its delay, then loads the game scene.
	/// </summary>
	static void BuildStartup()
	{
		GameObject Startup = new GameObject("Startup");
		QuavaVoStartup Loader = Startup.AddComponent<QuavaVoStartup>();
		Loader.m_StartScene = "Prototype";
	}
}
