using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the application afresh, with its own PlayerPrefs file, its own servers'
/// stand-in and the scenes the start program registers.
/// </summary>
public abstract class Host : IDisposable
{
	protected readonly string m_PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	protected readonly StandInServer m_Server = new StandInServer();

	protected Host()
	{
		PlayerPrefs.FilePath = m_PrefsPath;
		Launch();
	}

	/// <summary>
	/// A new start of the program: the statics of the game, the UI library and the plug-ins as a
	/// new process has them, no objects, the scenes registered again, PlayerPrefs read back from
	/// the file.
	/// </summary>
	protected void Launch()
	{
		foreach (Type T in new Type[] { typeof(BuildData), typeof(UIPanel), typeof(BillingService) }.SelectMany(A => A.Assembly.GetTypes()))
		{
			if (T.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo F in T.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!F.IsLiteral && !F.IsInitOnly)
					F.SetValue(null, F.FieldType.IsValueType ? Activator.CreateInstance(F.FieldType) : null);
			}
			if (T.TypeInitializer != null)
			{
				DynamicMethod Rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, T.Module, true);
				ILGenerator IL = Rerun.GetILGenerator();
				IL.Emit(OpCodes.Call, T.TypeInitializer);
				IL.Emit(OpCodes.Ret);
				Rerun.Invoke(null, null);
			}
		}
		Engine.Reset();
		Scenes.ServerUrl = m_Server.BaseUrl;
		Scenes.Register();
	}

	/// <summary>
	/// Quits as the application does, which writes PlayerPrefs, then starts again.
	/// </summary>
	protected void Relaunch()
	{
		Engine.Quit();
		Launch();
	}

	public void Dispose()
	{
		Engine.Reset();
		m_Server.Dispose();
		File.Delete(m_PrefsPath);
	}
}
