// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions: script
// components with timers (Invoke) and coroutines run on the host's simulated time.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_isAwoken;
		internal bool m_isStarted;

		/// <summary>
		/// Calls the method of that name after the given simulated seconds (at the first frame
		/// whose time reaches it).
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			HostPlayer.AddInvoke(this, methodName, time);
		}

		/// <summary>Drops this behaviour's pending Invoke calls of that name.</summary>
		public void CancelInvoke(string methodName)
		{
			HostPlayer.CancelInvoke(this, methodName);
		}

		/// <summary>
		/// Starts the IEnumerator method of that name; StopCoroutine(name) stops it.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo method = GameObject.FindMethod(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, null);
			return HostPlayer.StartCoroutine(this, routine, methodName);
		}

		/// <summary>
		/// Stops the coroutines of this behaviour that were started by that name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			HostPlayer.StopCoroutines(this, methodName);
		}
	}

	/// <summary>
	/// A running coroutine: its owner, the name it was started by, and what it waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_clsOwner;
		internal IEnumerator m_routine;
		internal string m_strName;
		internal object m_objWait;
		internal float m_fResumeTime;
		internal int m_nYieldFrame;
		internal bool m_isDone;
	}

	public class YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine at the first frame whose simulated time reaches the wait's end.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame, after OnGUI.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
