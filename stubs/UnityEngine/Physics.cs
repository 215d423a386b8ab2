// Stand-in for the game engine's physics, kept plain: bodies turn forces into velocity and
// velocity into motion, grounded wheels grip sideways, trigger boxes report bodies entering and
// leaving, solid boxes report bodies running into them, and rays hit solid boxes. No gravity, no
// collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Acceleration }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		internal Vector3 m_acceleration;
		internal Vector3 m_angularAcceleration;

		// The force is given in the body's own axes.
		public void AddRelativeForce(Vector3 force)
		{
			m_acceleration += transform.rotation * force / mass;
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			m_angularAcceleration += torque;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool contains(Vector3 point)
		{
			Vector3 p = transform.InverseTransformPoint(point) - center;
			return Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2 && Math.Abs(p.z) <= size.z / 2;
		}
	}

	public class SphereCollider : Collider
	{
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public class WheelCollider : Collider
	{
		public bool isGrounded;
		public WheelFrictionCurve sidewaysFriction;

		public WheelCollider()
		{
			sidewaysFriction.stiffness = 1;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider thisCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Transform transform;
	}

	public static class Physics
	{
		// How fast grounded wheels of stiffness 1 take out sideways slip and spin, per second.
		private const float c_grip = 10f;

		internal static HashSet<KeyValuePair<BoxCollider, Rigidbody>> m_inside = new HashSet<KeyValuePair<BoxCollider, Rigidbody>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool isHit = false;
			float best = maxDistance;
			Vector3 dir = direction.normalized;
			foreach (BoxCollider box in cEngine.sceneComponents<BoxCollider>())
			{
				// A ray that starts inside a box does not hit that box.
				if (box.isTrigger || box.contains(origin))
				{
					continue;
				}
				Transform t = box.transform;
				Vector3 o = t.InverseTransformPoint(origin) - box.center;
				Vector3 d = t.InverseTransformPoint(origin + dir) - t.InverseTransformPoint(origin);
				float near = 0;
				float far = best;
				float[] os = { o.x, o.y, o.z };
				float[] ds = { d.x, d.y, d.z };
				float[] hs = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(ds[i]) < 1e-9)
					{
						if (Math.Abs(os[i]) > hs[i])
						{
							far = -1;
						}
						continue;
					}
					float t1 = (-hs[i] - os[i]) / ds[i];
					float t2 = (hs[i] - os[i]) / ds[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far)
				{
					best = near;
					isHit = true;
					hitInfo.point = origin + dir * near;
					hitInfo.distance = near;
					hitInfo.transform = t;
				}
			}
			return isHit;
		}

		internal static void step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>(cEngine.sceneComponents<Rigidbody>());
			foreach (Rigidbody rb in bodies)
			{
				rb.velocity += rb.m_acceleration * dt;
				rb.angularVelocity += rb.m_angularAcceleration * dt;
				rb.m_acceleration = Vector3.zero;
				rb.m_angularAcceleration = Vector3.zero;

				float grip = 0;
				foreach (WheelCollider wheel in wheelsOf(rb.transform))
				{
					if (wheel.isGrounded)
					{
						grip = Math.Max(grip, Math.Min(1, wheel.sidewaysFriction.stiffness * c_grip * dt));
					}
				}
				Vector3 local = rb.transform.InverseTransformDirection(rb.velocity);
				local.x *= 1 - grip;
				rb.velocity = rb.transform.rotation * local;
				rb.angularVelocity *= 1 - grip;

				Transform t = rb.transform;
				t.position += rb.velocity * dt;
				t.rotation = Quaternion.Euler(rb.angularVelocity * (float)(dt * 180 / Math.PI)) * t.rotation;
			}

			// pairs whose box or body is gone are dropped
			m_inside.RemoveWhere(pair => !pair.Key || !pair.Value);
			foreach (BoxCollider box in new List<BoxCollider>(cEngine.sceneComponents<BoxCollider>()))
			{
				foreach (Rigidbody rb in bodies)
				{
					// A trigger box takes the body's position; a solid box the centre of the body's
					// own solid box, when that box is on another object.
					BoxCollider hull = rb.GetComponent<BoxCollider>();
					Vector3 point = rb.transform.position;
					if (!box.isTrigger)
					{
						if (!hull || hull.isTrigger || hull.gameObject == box.gameObject)
						{
							continue;
						}
						point = rb.transform.TransformPoint(hull.center);
					}
					KeyValuePair<BoxCollider, Rigidbody> pair = new KeyValuePair<BoxCollider, Rigidbody>(box, rb);
					bool inside = rb.gameObject.activeInHierarchy && box.gameObject.activeInHierarchy && box.contains(point);
					if (inside && m_inside.Add(pair))
					{
						if (box.isTrigger)
						{
							cEngine.sendToBehaviours(box.gameObject, "OnTriggerEnter", rb.GetComponent<Collider>());
						}
						else
						{
							cEngine.sendToBehaviours(rb.gameObject, "OnCollisionEnter", collision(rb, hull, point, box));
						}
					}
					else if (!inside && m_inside.Remove(pair) && box.isTrigger)
					{
						cEngine.sendToBehaviours(box.gameObject, "OnTriggerExit", rb.GetComponent<Collider>());
					}
				}
			}
		}

		// One contact at the centre of the body's box; no collision response.
		private static Collision collision(Rigidbody rb, BoxCollider hull, Vector3 point, BoxCollider other)
		{
			ContactPoint contact = new ContactPoint();
			contact.point = point;
			contact.thisCollider = hull;
			Collision hit = new Collision();
			hit.contacts = new ContactPoint[] { contact };
			hit.relativeVelocity = rb.velocity;
			if (other.rigidbody)
			{
				hit.relativeVelocity -= other.rigidbody.velocity;
			}
			return hit;
		}

		private static IEnumerable<WheelCollider> wheelsOf(Transform t)
		{
			foreach (Transform child in t)
			{
				WheelCollider wheel = child.GetComponent<WheelCollider>();
				if (wheel)
				{
					yield return wheel;
				}
				foreach (WheelCollider w in wheelsOf(child))
				{
					yield return w;
				}
			}
		}
	}
}
