/*
 * Checks that Startup moves on to Prototype after its delay once the backend has preloaded, and
 * waits when it has not.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests : Host
{
	[Fact]
	public void TheStartSceneLoadsOnceTheDelayHasPassedAndTheBackendHasPreloaded()
	{
		Engine.Load(Scenes.Name(0));
		// Still Startup at 1.0 s, Prototype by 2.2 s.
		Engine.Run(1.0f);
		Assert.Equal("Startup", Application.loadedLevelName);
		Engine.Run(1.2f);
		Assert.Equal("Prototype", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("QuavaVoAPI"));

		// Going to the background saves the metrics.
		TextWriter Out = System.Console.Out;
		// Console output is captured around the pause so its saved line can be searched.
		StringWriter Log = new StringWriter();
		System.Console.SetOut(Log);
		Program.Run(new string[] { "pause" });
		System.Console.SetOut(Out);
		Assert.Contains("Analytics stand-in: saved", Log.ToString());
	}

	[Fact]
	public void WithoutThePreloadTheStartupSceneWaits()
	{
		Engine.Load(Scenes.Name(0));
		Object.DestroyImmediate(GameObject.Find("QuavaVoAPI"));
		Engine.Run(3.0f);
		Assert.Equal("Startup", Application.loadedLevelName);

		// Sending the completion message by hand lets the scene go on within one frame.
		Messenger.BroadcastToAllListeners("EndAPI:PreloadComplete");
		Engine.Frame();
		Assert.Equal("Prototype", Application.loadedLevelName);
	}
}
