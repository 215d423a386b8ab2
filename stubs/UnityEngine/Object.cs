// Stand-in for the game engine's object model (namespace UnityEngine): objects, game objects,
// components, behaviours and transforms, with the members that src/, the host and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum PrimitiveType { Sphere, Capsule }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { Self }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {}

	public class Object
	{
		private string m_name = string.Empty;
		public HideFlags hideFlags;
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		// A destroyed object is false and equal to null, as in the engine.
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = a;
			bool bAlive = b;
			if (!aAlive || !bAlive)
			{
				return aAlive == bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			return cEngine.instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			cEngine.destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			cEngine.destroy(obj, true);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			Component c = obj as Component;
			GameObject go = c ? c.gameObject : obj as GameObject;
			// Marks the root of whatever object is given, so a child keeps its whole hierarchy.
			// Unity accepts only root objects and warns for any other.
			go.transform.root.gameObject.m_keepOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		internal bool m_keepOnLoad;
		private Transform m_transform;
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = new Transform();
			attach(m_transform);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
			cEngine.m_objects.Add(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_transform.parent;
				return m_activeSelf && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
			}
		}

		// In the scene: alive and not part of a prefab.
		internal bool inScene
		{
			get { return !m_destroyed && !m_transform.root.gameObject.m_isPrefab; }
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			if (wasActive != activeInHierarchy)
			{
				cEngine.sendActive(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public Component AddComponent(Type type)
		{
			// No Awake or OnEnable runs when a component is added here, unlike Unity, which calls
			// them at once on an active object.
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal void attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			cEngine.sendMessage(this, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in cEngine.m_objects)
			{
				// Compares the whole name only. Unity also reads a name containing '/' as a path
				// through the hierarchy.
				if (go.name == name && go.inScene && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			// A capsule gets no collider here, unlike Unity, which gives it a CapsuleCollider.
			if (type == PrimitiveType.Sphere)
			{
				go.AddComponent<SphereCollider>();
			}
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Rigidbody rigidbody
		{
			get { return m_gameObject.rigidbody; }
		}

		public Renderer renderer
		{
			get { return m_gameObject.renderer; }
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so changing it sends no OnEnable or OnDisable, unlike Unity's
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Transform : Component, IEnumerable
	{
		private Vector3 m_localPosition;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = new Vector3(1, 1, 1);
		private Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return m_parent; }
			set { setParent(value, true); }
		}

		internal void setParent(Transform newParent, bool keepWorld)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (!ReferenceEquals(m_parent, null))
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if (!ReferenceEquals(newParent, null))
			{
				newParent.m_children.Add(this);
			}
			// Only world position and rotation are kept; localScale stays as it was. Unity also
			// adjusts localScale to keep the world scale.
			if (keepWorld)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Transform root
		{
			get { return ReferenceEquals(m_parent, null) ? this : m_parent.root; }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(eulers);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
			return ReferenceEquals(m_parent, null) ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (!ReferenceEquals(m_parent, null))
			{
				point = m_parent.InverseTransformPoint(point);
			}
			Vector3 p = Quaternion.Inverse(m_localRotation) * (point - m_localPosition);
			return new Vector3(p.x / m_localScale.x, p.y / m_localScale.y, p.z / m_localScale.z);
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Transform FindChild(string name)
		{
			foreach (Transform t in m_children)
			{
				if (t.name == name)
				{
					return t;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}
	}
}
