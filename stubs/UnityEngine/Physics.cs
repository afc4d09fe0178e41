// Stand-in for Unity's physics parts: Rigidbody (integrated each fixed step in the plainest way,
// no collision detection), Physics settings, Collider with its PhysicMaterial, ForceMode.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		VelocityChange = 2,
		Acceleration = 5
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		/// <summary>Kept as a plain value: bodies fall asleep only by Sleep().</summary>
		public static float sleepVelocity = 0.15f;
		/// <summary>Kept as a plain value: bodies fall asleep only by Sleep().</summary>
		public static float sleepAngularVelocity = 0.14f;
	}

	public class Rigidbody : Component
	{
		private Vector3 m_v3Velocity = Vector3.zero;
		private Vector3 m_v3AngularVelocity = Vector3.zero;
		private Vector3 m_v3Acceleration = Vector3.zero;
		private Vector3 m_v3AngularAcceleration = Vector3.zero;
		private bool m_isSleeping;

		public float drag = 0f;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 centerOfMass = Vector3.zero;

		/// <summary>
		/// Setting the velocity wakes the body.
		/// </summary>
		public Vector3 velocity
		{
			get { return m_v3Velocity; }
			set { m_v3Velocity = value; m_isSleeping = false; }
		}

		/// <summary>
		/// Radians per second around each world axis. Setting it wakes the body.
		/// </summary>
		public Vector3 angularVelocity
		{
			get { return m_v3AngularVelocity; }
			set { m_v3AngularVelocity = value; m_isSleeping = false; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		/// <summary>
		/// Force is divided by the mass and Acceleration is not; both act over the next fixed step.
		/// VelocityChange adds to the velocity at once. Wakes the body.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			m_isSleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_v3Acceleration += force / mass; break;
				case ForceMode.Acceleration: m_v3Acceleration += force; break;
				case ForceMode.VelocityChange: m_v3Velocity += force; break;
			}
		}

		/// <summary>
		/// A world torque; the inertia is taken as the mass (no inertia tensor here).
		/// </summary>
		public void AddTorque(float x, float y, float z)
		{
			AddTorque(new Vector3(x, y, z));
		}

		public void AddTorque(Vector3 torque)
		{
			m_isSleeping = false;
			m_v3AngularAcceleration += torque / mass;
		}

		/// <summary>
		/// A torque in the body's own axes.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque)
		{
			AddTorque(transform.rotation * torque);
		}

		/// <summary>
		/// Stops the body until a force, a velocity or WakeUp moves it again.
		/// </summary>
		public void Sleep()
		{
			m_isSleeping = true;
			m_v3Velocity = Vector3.zero;
			m_v3AngularVelocity = Vector3.zero;
			m_v3Acceleration = Vector3.zero;
			m_v3AngularAcceleration = Vector3.zero;
		}

		public void WakeUp()
		{
			m_isSleeping = false;
		}

		/// <summary>
		/// One fixed step: gravity and the step's forces, then drag, then moving the transform.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (m_isSleeping)
			{
				m_v3Acceleration = Vector3.zero;
				m_v3AngularAcceleration = Vector3.zero;
				return;
			}
			Vector3 v3Accel = m_v3Acceleration + (useGravity ? Physics.gravity : Vector3.zero);
			m_v3Velocity = (m_v3Velocity + v3Accel * dt) * Math.Max(0f, 1f - drag * dt);
			m_v3AngularVelocity = (m_v3AngularVelocity + m_v3AngularAcceleration * dt) * Math.Max(0f, 1f - angularDrag * dt);
			m_v3Acceleration = Vector3.zero;
			m_v3AngularAcceleration = Vector3.zero;

			transform.position = transform.position + m_v3Velocity * dt;
			float fAngle = m_v3AngularVelocity.magnitude * dt * 180f / (float)Math.PI;
			if (fAngle > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(fAngle, m_v3AngularVelocity) * transform.rotation;
			}
		}
	}

	/// <summary>
	/// A collider only carries its material here; contacts and triggers are reported by the host.
	/// </summary>
	public class Collider : Component
	{
		private PhysicMaterial m_matMaterial;

		public PhysicMaterial material
		{
			get
			{
				if (m_matMaterial == null)
				{
					m_matMaterial = new PhysicMaterial();
				}
				return m_matMaterial;
			}
		}
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
	}

	/// <summary>
	/// What a contact message (OnCollisionEnter / OnCollisionExit) carries; the host builds it:
	/// the other body's collider and the contact points (each naming this body's collider).
	/// As in Unity, an exit may carry no contact points.
	/// </summary>
	public class Collision
	{
		public Collision(Collider otherCollider, params ContactPoint[] contactPoints)
		{
			collider = otherCollider;
			contacts = contactPoints ?? new ContactPoint[0];
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public ContactPoint[] contacts { get; private set; }
	}

	public struct ContactPoint
	{
		public ContactPoint(Collider thisCollider)
		{
			this.thisCollider = thisCollider;
		}

		public Collider thisCollider { get; private set; }
	}
}
