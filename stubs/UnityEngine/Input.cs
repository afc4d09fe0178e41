// Stand-in for UnityEngine.Input and KeyCode: keys, mouse, typed text and acceleration as the host
// sets them. Down and Up are the edges between the previous frame and this one.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		P = 112,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> s_setHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_setHeldBefore = new HashSet<KeyCode>();
		private static bool s_isMouseHeld;
		private static bool s_isMouseHeldBefore;
		private static Vector3 s_v3MousePosition = Vector3.zero;
		private static string s_strTyped = "";
		private static Vector3 s_v3Acceleration = Vector3.zero;

		public static bool GetKey(KeyCode key)
		{
			return s_setHeld.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_setHeld.Contains(key) && s_setHeldBefore.Contains(key);
		}

		/// <summary>
		/// Only the left button (0) exists here.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_isMouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_isMouseHeld && !s_isMouseHeldBefore;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !s_isMouseHeld && s_isMouseHeldBefore;
		}

		/// <summary>Pixels, origin at the bottom left of the screen.</summary>
		public static Vector3 mousePosition
		{
			get { return s_v3MousePosition; }
		}

		/// <summary>The text typed during this frame ('\b' is a backspace).</summary>
		internal static string inputString
		{
			get { return s_strTyped; }
		}

		public static Vector3 acceleration
		{
			get { return s_v3Acceleration; }
		}

		// Host side: set before a frame; the values hold until changed (typed text: one frame).

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
			{
				s_setHeld.Add(key);
			}
			else
			{
				s_setHeld.Remove(key);
			}
		}

		public static void SetMouse(Vector3 position, bool held)
		{
			s_v3MousePosition = position;
			s_isMouseHeld = held;
		}

		public static void SetTyped(string text)
		{
			s_strTyped = text;
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			s_v3Acceleration = acceleration;
		}

		/// <summary>
		/// End of a frame: this frame's state becomes the one the next frame's edges compare with.
		/// </summary>
		internal static void EndFrame()
		{
			s_setHeldBefore.Clear();
			s_setHeldBefore.UnionWith(s_setHeld);
			s_isMouseHeldBefore = s_isMouseHeld;
			s_strTyped = "";
		}

		internal static void Reset()
		{
			s_setHeld.Clear();
			s_setHeldBefore.Clear();
			s_isMouseHeld = false;
			s_isMouseHeldBefore = false;
			s_v3MousePosition = Vector3.zero;
			s_strTyped = "";
			s_v3Acceleration = Vector3.zero;
		}
	}
}
