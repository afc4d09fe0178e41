// Stand-in for UnityEngine.Object: the base of everything a scene holds.
namespace UnityEngine
{
	public class Object
	{
		private string m_strName;
		internal bool m_isDestroyed;
		internal bool m_isKeptOnLoad;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		/// <summary>
		/// False when the reference is null or the object has been destroyed, as in Unity.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_isDestroyed;
		}

		/// <summary>
		/// A destroyed object equals null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool isANull = ReferenceEquals(a, null) || a.m_isDestroyed;
			bool isBNull = ReferenceEquals(b, null) || b.m_isDestroyed;
			if (isANull || isBNull)
			{
				return isANull && isBNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Keeps the object (for a component: its game object; then its root) through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject obj = target as GameObject;
			if (ReferenceEquals(obj, null) && target is Component)
			{
				obj = ((Component)target).gameObject;
			}
			if (!ReferenceEquals(obj, null))
			{
				obj.transform.root.gameObject.m_isKeptOnLoad = true;
			}
		}

		/// <summary>
		/// The first component of that type on a live object active in the hierarchy.
		/// </summary>
		public static Object FindObjectOfType(System.Type type)
		{
			foreach (GameObject obj in HostPlayer.Objects)
			{
				if (!obj.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in obj.m_listComponents)
				{
					if (type.IsInstanceOfType(c))
					{
						return c;
					}
				}
			}
			return null;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}
}
