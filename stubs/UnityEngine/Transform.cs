// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy.
// The local values are stored; the world values are composed through the parents (TRS).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal readonly List<Transform> m_listChildren = new List<Transform>();
		private Transform m_trsParent;
		private Vector3 m_v3LocalPosition = Vector3.zero;
		private Quaternion m_qLocalRotation = Quaternion.identity;
		private Vector3 m_v3LocalScale = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale, as in Unity.
		/// </summary>
		public Transform parent
		{
			get { return m_trsParent; }
			set
			{
				Vector3 v3Pos = position;
				Quaternion qRot = rotation;
				Vector3 v3Scale = lossyScale;
				if (m_trsParent != null)
				{
					m_trsParent.m_listChildren.Remove(this);
				}
				m_trsParent = value;
				if (m_trsParent != null)
				{
					m_trsParent.m_listChildren.Add(this);
				}
				position = v3Pos;
				rotation = qRot;
				Vector3 v3ParentScale = m_trsParent == null ? Vector3.one : m_trsParent.lossyScale;
				m_v3LocalScale = new Vector3(Divide(v3Scale.x, v3ParentScale.x), Divide(v3Scale.y, v3ParentScale.y), Divide(v3Scale.z, v3ParentScale.z));
			}
		}

		/// <summary>
		/// Internal here, while Unity's Transform.root is public.
		/// </summary>
		internal Transform root
		{
			get { return m_trsParent == null ? this : m_trsParent.root; }
		}

		public Vector3 localPosition
		{
			get { return m_v3LocalPosition; }
			set { m_v3LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_v3LocalScale; }
			set { m_v3LocalScale = value; }
		}

		/// <summary>
		/// Private in this stub, while Unity exposes lossyScale as a public read-only property.
		/// </summary>
		private Vector3 lossyScale
		{
			get { return m_trsParent == null ? m_v3LocalScale : Vector3.Scale(m_trsParent.lossyScale, m_v3LocalScale); }
		}

		public Vector3 position
		{
			get { return m_trsParent == null ? m_v3LocalPosition : m_trsParent.TransformPoint(m_v3LocalPosition); }
			set { m_v3LocalPosition = m_trsParent == null ? value : m_trsParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_trsParent == null ? m_qLocalRotation : m_trsParent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_trsParent == null ? value : Quaternion.Inverse(m_trsParent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public int childCount
		{
			get { return m_listChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_listChildren[index];
		}

		/// <summary>
		/// TransformPoint and InverseTransformPoint are private here; Unity makes both public.
		/// </summary>
		private Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		private Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v3Local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 v3Scale = lossyScale;
			return new Vector3(Divide(v3Local.x, v3Scale.x), Divide(v3Local.y, v3Scale.y), Divide(v3Local.z, v3Scale.z));
		}

		/// <summary>
		/// Turns the forward axis toward the target, with world up as the up hint.
		/// </summary>
		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 v3Dir = worldPosition - position;
			if (v3Dir != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(v3Dir, Vector3.up);
			}
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
