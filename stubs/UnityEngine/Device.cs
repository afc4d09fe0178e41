// Stand-ins for UnityEngine.Screen, Random, Debug and Handheld: the device as the host sets it.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 480;

		/// <summary>Host side: the resolution of the simulated device.</summary>
		public static void SetSize(int w, int h)
		{
			width = w;
			height = h;
		}
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random();

		/// <summary>An int in min..max-1 (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		/// <summary>A float in min..max, both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + s_random.Next(0, 16777217) / 16777216f * (max - min);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			System.Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			System.Console.WriteLine("Error: " + message);
		}
	}

	public static class Handheld
	{
		/// <summary>Host side: how many times Vibrate was called.</summary>
		public static int VibrateCount { get; internal set; }

		public static void Vibrate()
		{
			VibrateCount++;
		}
	}
}
