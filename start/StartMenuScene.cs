using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The start menu scene of the build list. Nothing in the code loads it by this name or
	/// names an object in it, so it holds only its camera.
	/// </summary>
	static void BuildStartMenu()
	{
		GameObject MenuCamera = Make("Main Camera", null);
		MenuCamera.tag = "MainCamera";
		MenuCamera.AddComponent<Camera>();
	}
}
