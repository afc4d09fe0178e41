// Stand-in for UnityEngine.Application, AsyncOperation and RuntimePlatform: the running player.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}

	/// <summary>
	/// A scene load in progress; the host completes it a couple of frames after it was asked.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public float progress { get; internal set; }
	}

	public static class Application
	{
		/// <summary>False: the player never runs inside the editor here.</summary>
		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		public static string dataPath { get; private set; } = Path.Combine(Path.GetTempPath(), "player-data");
		public static string persistentDataPath { get; private set; } = Path.Combine(Path.GetTempPath(), "player-data");

		/// <summary>The name of the last scene loaded.</summary>
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Asks the host to load the scene; the returned operation is done when it is loaded.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return HostPlayer.LoadSceneAsync(levelName);
		}

		/// <summary>Tells the host to stop after this frame.</summary>
		public static void Quit()
		{
			HostPlayer.QuitCalled = true;
		}

		/// <summary>Host side: the working folder for dataPath and persistentDataPath.</summary>
		public static void SetDataPath(string path)
		{
			dataPath = path;
			persistentDataPath = path;
		}
	}
}
