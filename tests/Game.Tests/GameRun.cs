// Test helper: boots the game through the host's own builders and commands, each test in a fresh
// data folder with the game's static state as a new process would have it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class GameRun
{
	/// <summary>A fresh data folder (with a copy of Data/Resources) and fresh static state; nothing loaded.</summary>
	public static string Fresh(string strServerIP = "", int nServerPort = 0)
	{
		NetManager._ServerDisconnect();
		HostPlayer.Reset();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string strData = Path.Combine(Path.GetTempPath(), "sled-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Directory.CreateDirectory(strData);
		Program.CopyResources(strData);
		Application.SetDataPath(strData);
		// The game keeps its state in statics that a new process would start with: run their
		// initializers again (CXMLManager's save paths follow the new data folder). Through a
		// dynamic method, since TypeInitializer.Invoke does not rerun one that has run.
		foreach (Type type in typeof(CXMLManager).Assembly.GetTypes().Where(t => t.TypeInitializer != null && !t.IsGenericTypeDefinition))
		{
			DynamicMethod dm = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(GameRun).Module, true);
			ILGenerator il = dm.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			dm.Invoke(null, null);
		}
		Scenes.Register(strServerIP, nServerPort);
		Screen.SetSize(800, 480);
		return strData;
	}

	/// <summary>Boots from the loading scene to the main menu, as the host starts the game.</summary>
	public static string Boot(string strServerIP = "", int nServerPort = 0)
	{
		string strData = Fresh(strServerIP, nServerPort);
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE && LoadingManager.m_LodingProcess == null, 10f);
		return strData;
	}

	/// <summary>Player commands, as the host reads them from standard input.</summary>
	public static void Do(params string[] szCommands)
	{
		foreach (string strCommand in szCommands)
		{
			Program.Command(strCommand);
		}
	}

	/// <summary>Steps frames until the condition holds (with a short real pause a frame, so that network replies arrive); fails after the simulated seconds.</summary>
	public static void Until(Func<bool> condition, float fSeconds, bool isRealTime = false)
	{
		float fEnd = Time.time + fSeconds;
		while (!condition())
		{
			Assert.True(Time.time < fEnd, "condition not reached in " + fSeconds + " s");
			HostPlayer.Step();
			if (isRealTime) Thread.Sleep(5);
		}
	}

	public static T Get<T>(string strObjectName) where T : Component
	{
		GameObject obj = HostPlayer.Objects.FirstOrDefault(o => o.name == strObjectName && o.GetComponent<T>() != null);
		Assert.True(obj != null, "no " + typeof(T).Name + " on " + strObjectName);
		return obj.GetComponent<T>();
	}

	/// <summary>The text of the active text sprite of that name.</summary>
	public static string Text(string strObjectName)
	{
		return Get<SpriteText>(strObjectName).Text;
	}
}
