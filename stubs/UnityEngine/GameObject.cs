// Stand-in for UnityEngine.GameObject: a named holder of components in the current scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_listComponents = new List<Component>();
		private bool m_isActiveSelf = true;
		private Transform m_trsTransform;

		/// <summary>
		/// Creates the object in the current scene, with its Transform.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			m_trsTransform = new Transform();
			m_trsTransform.m_objGameObject = this;
			m_listComponents.Add(m_trsTransform);
			HostPlayer.RegisterObject(this);
		}

		public Transform transform
		{
			get { return m_trsTransform; }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}

		public bool activeSelf
		{
			get { return m_isActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform trsParent = m_trsTransform.parent;
				return m_isActiveSelf && (trsParent == null || trsParent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Activating runs Awake of behaviours that have not had it yet; deactivating stops the
		/// coroutines of the object and its children, as in Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_isActiveSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_isActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (!wasActive && isActive)
			{
				HostPlayer.OnActivated(this);
			}
			else if (wasActive && !isActive)
			{
				HostPlayer.OnDeactivated(this);
			}
		}

		/// <summary>
		/// The first live object of that name that is active in the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject obj in HostPlayer.Objects)
			{
				if (obj.name == name && obj.activeInHierarchy)
				{
					return obj;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_listComponents)
			{
				if (c is T)
				{
					return c as T;
				}
			}
			return null;
		}

		/// <summary>
		/// Components of type T on this object and all its descendants, depth first; inactive ones
		/// only when includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		private static void CollectInChildren<T>(GameObject obj, bool includeInactive, List<T> list) where T : class
		{
			if (!includeInactive && !obj.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in obj.m_listComponents)
			{
				if (c is T)
				{
					list.Add(c as T);
				}
			}
			foreach (Transform trsChild in obj.transform.m_listChildren)
			{
				CollectInChildren(trsChild.gameObject, includeInactive, list);
			}
		}

		/// <summary>
		/// Creates a component of type T on this object. A MonoBehaviour gets Awake at once when the
		/// object is active and no scene is being built (otherwise the host's pass runs it).
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_objGameObject = this;
			m_listComponents.Add(c);
			HostPlayer.OnComponentAdded(c);
			return c;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// Calls the method of that name (any access, 0 or 1 parameter) on every MonoBehaviour of
		/// this object. As in Unity, an inactive object gets no message, and an error is logged
		/// when nothing received it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			bool isReceived = false;
			foreach (Component c in activeInHierarchy ? m_listComponents.ToArray() : new Component[0])
			{
				if (c is MonoBehaviour && CallMethod(c, methodName, value))
				{
					isReceived = true;
				}
			}
			if (!isReceived)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		/// <summary>
		/// Calls target.methodName by reflection; false when the type has no such method. An
		/// exception thrown by the method comes out unwrapped.
		/// </summary>
		internal static bool CallMethod(object target, string methodName, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string methodName)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					if (method.Name == methodName && method.GetParameters().Length <= 1)
					{
						return method;
					}
				}
			}
			return null;
		}
	}
}
