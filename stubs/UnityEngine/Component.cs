// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: parts attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_objGameObject;

		public GameObject gameObject
		{
			get { return m_objGameObject; }
		}

		public Transform transform
		{
			get { return m_objGameObject.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return m_objGameObject.rigidbody; }
		}

		/// <summary>
		/// A component is named after its game object.
		/// </summary>
		public override string name
		{
			get { return m_objGameObject.name; }
			set { m_objGameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return m_objGameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return m_objGameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
	}
}
