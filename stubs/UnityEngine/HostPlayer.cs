// Host side of the Unity stand-in (for example/Host and the tests, not for game scripts): plays
// Unity's part. It keeps the scene's objects, loads scenes from registered builders, runs the
// frame loop (Awake, Start, FixedUpdate with rigidbodies, Update, Invoke timers, coroutines,
// LateUpdate, OnGUI, end of frame), completes scene loads and delivers physics messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class HostPlayer
	{
		private class InvokeTimer
		{
			public MonoBehaviour m_clsOwner;
			public string m_strMethod;
			public float m_fDueTime;
		}

		private static readonly Dictionary<string, Action> s_dicBuilders = new Dictionary<string, Action>();
		private static readonly List<GameObject> s_listObjects = new List<GameObject>();
		private static readonly List<InvokeTimer> s_listInvokes = new List<InvokeTimer>();
		private static readonly List<Coroutine> s_listCoroutines = new List<Coroutine>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_dicMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static bool s_isBuilding;
		private static int s_nFrame;
		private static AsyncOperation s_asyncLoad;
		private static string s_strAsyncScene;
		private static int s_nAsyncFrames;

		/// <summary>Frames after LoadLevelAsync before the scene is loaded (0.2 s: a load takes a while, as on a device).</summary>
		private const int ASYNC_LOAD_FRAMES = 10;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitCalled { get; internal set; }

		/// <summary>All live objects, in creation order.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get { return s_listObjects.AsReadOnly(); }
		}

		/// <summary>Registers the builder of a scene: code that creates its objects.</summary>
		public static void Register(string sceneName, Action build)
		{
			s_dicBuilders[sceneName] = build;
		}

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, sets Application.loadedLevelName,
		/// runs the builder, then Awake on all new behaviours, then Start.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Action build;
			if (!s_dicBuilders.TryGetValue(sceneName, out build))
			{
				Debug.Log("Level '" + sceneName + "' couldn't be loaded: no builder is registered.");
				return;
			}
			foreach (GameObject obj in s_listObjects.ToArray())
			{
				if (!obj.transform.root.gameObject.m_isKeptOnLoad)
				{
					DestroyObject(obj);
				}
			}
			Application.loadedLevelName = sceneName;
			s_isBuilding = true;
			try
			{
				build();
			}
			finally
			{
				s_isBuilding = false;
			}
			foreach (MonoBehaviour clsBehaviour in ActiveBehaviours())
			{
				Awake(clsBehaviour);
			}
			StartPass();
		}

		/// <summary>
		/// One frame of 0.02 simulated seconds.
		/// </summary>
		public static void Step()
		{
			s_nFrame++;
			Time.deltaTime = Time.fixedDeltaTime;
			Time.time = s_nFrame * Time.fixedDeltaTime;

			StartPass();
			SendToAll("FixedUpdate");
			foreach (GameObject obj in s_listObjects.ToArray())
			{
				Rigidbody clsBody = obj.GetComponent<Rigidbody>();
				if (clsBody != null && !obj.m_isDestroyed && obj.activeInHierarchy)
				{
					clsBody.Integrate(Time.fixedDeltaTime);
				}
			}
			SendToAll("Update");
			RunInvokes();
			RunCoroutines(false);
			SendToAll("LateUpdate");
			SendToAll("OnGUI");
			RunCoroutines(true);

			if (s_asyncLoad != null && ++s_nAsyncFrames >= ASYNC_LOAD_FRAMES)
			{
				AsyncOperation async = s_asyncLoad;
				s_asyncLoad = null;
				LoadScene(s_strAsyncScene);
				async.progress = 1f;
			}
			Input.EndFrame();
		}

		/// <summary>Steps frames until the simulated seconds have passed or Quit was called.</summary>
		public static void Run(float seconds)
		{
			float fEnd = Time.time + seconds - 0.0001f;
			while (Time.time < fEnd && !QuitCalled)
			{
				Step();
			}
		}

		/// <summary>
		/// Tests: drops every object, timer, coroutine and pending load; resets time, input,
		/// gravity, the vibration count and the quit flag. Registered scenes stay.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject obj in s_listObjects.ToArray())
			{
				DestroyObject(obj);
			}
			s_listInvokes.Clear();
			s_listCoroutines.Clear();
			s_asyncLoad = null;
			s_nFrame = 0;
			Time.time = 0f;
			Input.Reset();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Handheld.VibrateCount = 0;
			Application.loadedLevelName = "";
			QuitCalled = false;
		}

		/// <summary>
		/// Sends a physics message (for example "OnTriggerEnter" with a Collider) to every
		/// behaviour of the target that has the method.
		/// </summary>
		public static void Deliver(GameObject target, string message, object arg)
		{
			foreach (Component c in target.m_listComponents.ToArray())
			{
				if (c is MonoBehaviour)
				{
					GameObject.CallMethod(c, message, arg);
				}
			}
		}

		/// <summary>
		/// Does what scene loading does to a component's fields: every public GameObject,
		/// Component, Texture or Material field (or array of them) still null gets blank objects
		/// named after the field (array items field_0, field_1, ...). A component gets a new game
		/// object of that name holding it.
		/// </summary>
		public static void FillFields(Component c, int arrayLength = 1)
		{
			foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(c) != null)
				{
					continue;
				}
				Type type = field.FieldType;
				if (type.IsArray && IsFillable(type.GetElementType()))
				{
					Array array = Array.CreateInstance(type.GetElementType(), arrayLength);
					for (int ii = 0; ii < arrayLength; ii++)
					{
						array.SetValue(CreateBlank(type.GetElementType(), field.Name + "_" + ii), ii);
					}
					field.SetValue(c, array);
				}
				else if (IsFillable(type))
				{
					field.SetValue(c, CreateBlank(type, field.Name));
				}
			}
		}

		private static bool IsFillable(Type type)
		{
			return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)
				|| typeof(Texture).IsAssignableFrom(type) || type == typeof(Material);
		}

		private static Object CreateBlank(Type type, string name)
		{
			if (type == typeof(GameObject))
			{
				return new GameObject(name);
			}
			if (type == typeof(Transform))
			{
				return new GameObject(name).transform;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return new GameObject(name).AddComponent(type);
			}
			if (typeof(Texture).IsAssignableFrom(type))
			{
				return new Texture2D(2, 2) { name = name };
			}
			return new Material { name = name };
		}

		// ---- called by the stand-in's own types ----

		internal static void RegisterObject(GameObject obj)
		{
			s_listObjects.Add(obj);
		}

		/// <summary>
		/// A component was added: a behaviour gets Awake at once when its object is active and
		/// no scene is being built.
		/// </summary>
		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour clsBehaviour = c as MonoBehaviour;
			if (clsBehaviour != null && !s_isBuilding && c.gameObject.activeInHierarchy)
			{
				Awake(clsBehaviour);
			}
		}

		/// <summary>
		/// The object became active in the hierarchy: its behaviours and its children's get Awake
		/// if they have not had it (not while a scene is being built).
		/// </summary>
		internal static void OnActivated(GameObject obj)
		{
			if (s_isBuilding)
			{
				return;
			}
			foreach (MonoBehaviour clsBehaviour in obj.GetComponentsInChildren<MonoBehaviour>(false))
			{
				Awake(clsBehaviour);
			}
		}

		/// <summary>
		/// The object left the hierarchy's active part: the coroutines of it and its children stop.
		/// </summary>
		internal static void OnDeactivated(GameObject obj)
		{
			List<MonoBehaviour> listOwners = new List<MonoBehaviour>(obj.GetComponentsInChildren<MonoBehaviour>(true));
			foreach (Coroutine co in s_listCoroutines)
			{
				if (listOwners.Contains(co.m_clsOwner))
				{
					co.m_isDone = true;
				}
			}
			s_listCoroutines.RemoveAll(co => co.m_isDone);
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
		{
			s_listInvokes.Add(new InvokeTimer { m_clsOwner = owner, m_strMethod = methodName, m_fDueTime = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			s_listInvokes.RemoveAll(t => t.m_clsOwner == owner && t.m_strMethod == methodName);
		}

		/// <summary>
		/// Runs the coroutine up to its first yield at once, as Unity does. It cannot start on an
		/// inactive object.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_clsOwner = owner, m_routine = routine, m_strName = name };
			s_listCoroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_listCoroutines)
			{
				if (co.m_clsOwner == owner && co.m_strName == name)
				{
					co.m_isDone = true;
				}
			}
			s_listCoroutines.RemoveAll(co => co.m_isDone);
		}

		internal static AsyncOperation LoadSceneAsync(string sceneName)
		{
			s_asyncLoad = new AsyncOperation();
			s_strAsyncScene = sceneName;
			s_nAsyncFrames = 0;
			return s_asyncLoad;
		}

		// ---- the frame loop's parts ----

		private static void DestroyObject(GameObject obj)
		{
			obj.m_isDestroyed = true;
			foreach (Component c in obj.m_listComponents)
			{
				c.m_isDestroyed = true;
			}
			s_listObjects.Remove(obj);
			s_listInvokes.RemoveAll(t => t.m_clsOwner.m_isDestroyed);
			s_listCoroutines.RemoveAll(co => co.m_clsOwner.m_isDestroyed);
		}

		/// <summary>
		/// The behaviours of live objects active in the hierarchy,
		/// taken as a list so that the messages may add or remove objects.
		/// </summary>
		private static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject obj in s_listObjects)
			{
				if (!obj.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in obj.m_listComponents)
				{
					MonoBehaviour clsBehaviour = c as MonoBehaviour;
					if (clsBehaviour != null)
					{
						list.Add(clsBehaviour);
					}
				}
			}
			return list;
		}

		private static bool IsLive(MonoBehaviour clsBehaviour)
		{
			return !clsBehaviour.m_isDestroyed && clsBehaviour.gameObject.activeInHierarchy;
		}

		private static void Awake(MonoBehaviour clsBehaviour)
		{
			if (clsBehaviour.m_isAwoken || clsBehaviour.m_isDestroyed)
			{
				return;
			}
			clsBehaviour.m_isAwoken = true;
			CallMessage(clsBehaviour, "Awake");
		}

		/// <summary>Start for every awoken, active behaviour that has not had it.</summary>
		private static void StartPass()
		{
			foreach (MonoBehaviour clsBehaviour in ActiveBehaviours())
			{
				if (clsBehaviour.m_isAwoken && !clsBehaviour.m_isStarted && IsLive(clsBehaviour))
				{
					clsBehaviour.m_isStarted = true;
					CallMessage(clsBehaviour, "Start");
				}
			}
		}

		/// <summary>A frame message to every started behaviour still live when its turn comes.</summary>
		private static void SendToAll(string message)
		{
			foreach (MonoBehaviour clsBehaviour in ActiveBehaviours())
			{
				if (clsBehaviour.m_isStarted && IsLive(clsBehaviour))
				{
					CallMessage(clsBehaviour, message);
				}
			}
		}

		/// <summary>Calls a method without parameters, looked up once per type; exceptions come out unwrapped.</summary>
		private static void CallMessage(MonoBehaviour clsBehaviour, string message)
		{
			Dictionary<string, MethodInfo> dicMethods;
			if (!s_dicMessages.TryGetValue(clsBehaviour.GetType(), out dicMethods))
			{
				dicMethods = new Dictionary<string, MethodInfo>();
				s_dicMessages[clsBehaviour.GetType()] = dicMethods;
			}
			MethodInfo method;
			if (!dicMethods.TryGetValue(message, out method))
			{
				method = GameObject.FindMethod(clsBehaviour.GetType(), message);
				if (method != null && method.GetParameters().Length != 0)
				{
					method = null;
				}
				dicMethods[message] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(clsBehaviour, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// Runs the timers due by now, in order of their due time; a timer of a destroyed owner is
		/// dropped. Timers set while these run wait for the next frame.
		/// </summary>
		private static void RunInvokes()
		{
			List<InvokeTimer> listDue = s_listInvokes.FindAll(t => t.m_fDueTime <= Time.time + 0.0001f)
				.OrderBy(t => t.m_fDueTime).ToList();
			foreach (InvokeTimer timer in listDue)
			{
				if (!s_listInvokes.Remove(timer) || timer.m_clsOwner.m_isDestroyed)
				{
					continue;
				}
				if (!GameObject.CallMethod(timer.m_clsOwner, timer.m_strMethod, null))
				{
					Debug.LogError("Trying to Invoke method: " + timer.m_clsOwner.GetType().Name + "." + timer.m_strMethod + " couldn't be called.");
				}
			}
		}

		/// <summary>
		/// Resumes the coroutines whose wait is over: after Update those waiting a frame (null) or
		/// seconds, at the end of the frame those waiting for it. A wait begun in this frame's
		/// Update ends no earlier than the next frame.
		/// </summary>
		private static void RunCoroutines(bool isEndOfFrame)
		{
			foreach (Coroutine co in s_listCoroutines.ToArray())
			{
				if (co.m_isDone || co.m_clsOwner.m_isDestroyed)
				{
					continue;
				}
				bool isWaitOver;
				if (isEndOfFrame)
				{
					isWaitOver = co.m_objWait is WaitForEndOfFrame;
				}
				else if (co.m_objWait is WaitForSeconds)
				{
					isWaitOver = co.m_nYieldFrame < s_nFrame && Time.time + 0.0001f >= co.m_fResumeTime;
				}
				else
				{
					isWaitOver = !(co.m_objWait is WaitForEndOfFrame) && co.m_nYieldFrame < s_nFrame;
				}
				if (isWaitOver)
				{
					Resume(co);
				}
			}
			s_listCoroutines.RemoveAll(co => co.m_isDone);
		}

		private static void Resume(Coroutine co)
		{
			if (!co.m_routine.MoveNext())
			{
				co.m_isDone = true;
				return;
			}
			co.m_objWait = co.m_routine.Current;
			co.m_nYieldFrame = s_nFrame;
			WaitForSeconds wait = co.m_objWait as WaitForSeconds;
			if (wait != null)
			{
				co.m_fResumeTime = Time.time + wait.m_fSeconds;
			}
		}
	}
}
