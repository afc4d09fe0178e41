// Stand-in for UnityEngine.Time: simulated time advanced by the host, one fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Simulated seconds since the host started (or was reset).</summary>
		public static float time { get; internal set; }
		/// <summary>Length of the current frame: always fixedDeltaTime here.</summary>
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
	}
}
