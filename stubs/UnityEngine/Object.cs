// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). No renderer and no physics: Engine runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate((GameObject)original); }

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return base.Equals(other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object Copy() { return (Object)MemberwiseClone(); }
	}

	public class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.roots.Add(transform);
		}

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new() { return (T)Engine.Attach(this, new T()); }

		/// <summary>A name, or a path that may start below the root; only active objects are found.</summary>
		public static GameObject Find(string path) {
			Transform found = Engine.Find(path, false);
			return found == null ? null : found.gameObject;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public enum Space { World, Self }

	/// <summary>World positions follow the parent's position; rotation and scale are not carried to children.</summary>
	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 eulerAngles { get; set; }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>A new parent keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				Engine.SetParent(this, value);
				position = world;
			}
		}

		public Transform FindChild(string name) { return children.Find(child => child.gameObject.name == name); }

		public Transform Find(string name) { return FindChild(name); }

		public void Rotate(Vector3 axis, float angle) { eulerAngles += axis * angle; }

		// The objects moved this way are never rotated, so both spaces move along the world axes.
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { position += new Vector3(x, y, z); }
	}
}
