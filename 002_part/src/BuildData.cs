/*
 * Holds static build settings: the ordered scene list, separate debug and release output folders,
 * the application name, a development-build switch and one switch per target platform, with only
 * Android and iPhone on by default.
 */
using UnityEngine;

public class BuildData
{
	public static string[] scenes = {
		"Assets/Scenes/Startup.unity", //start-up scene needs to be first
		"Assets/Scenes/Start-Menu-UI-Magic-Coral.unity",
		"Assets/Scenes/Prototype.unity",
		"Assets/Scenes/In-Game-UI.unity",
		"Assets/Scenes/Shop-UI.unity",
	};

	public static string outputDirDev = "bin/Debug";
	
	public static string outputDirRelease = "bin/Release";
	
	public static string appName = "MagicCoral";
	public static bool buildDevelopment = true;

	public static bool buildWindows = false;
	public static bool buildOSX = false;
	public static bool buildWeb = false;
	
	public static bool buildAndroid = true;
	public static bool buildiPhone = true;
}
