// Stand-in for the game engine: objects, components, behaviours and transforms.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		static bool isNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		// A destroyed object counts as null.
		public static bool operator ==(Object a, Object b) {
			return isNull(a) && isNull(b) || ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object o) {
			return base.Equals(o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Only a GameObject can be copied here; any other Object fails on the null the cast gives,
		/// where Unity also copies a component together with its object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			Transform t = (original as GameObject).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		// Copies the object with its children and components, wakes the copy at once and starts
		// its sound.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			List<GameObject> made = new List<GameObject>();
			GameObject go = (original as GameObject).Clone(null, made);
			go.name = original.name + "(Clone)";
			go.transform.position = position;
			go.transform.rotation = rotation;
			Engine.Awake(made);
			if (go.GetComponent<AudioSource>() != null) {
				Engine.Report("sound " + original.name);
			}
			return go as T;
		}

		// Removed with its children at the end of the frame once t seconds have passed.
		public static void Destroy(Object obj, float t = 0f) {
			Engine.destroys.Add((obj as GameObject, Time.time + t));
		}
	}

	public class GameObject : Object {
		/// <summary>
		/// Any tag string is accepted here, where Unity throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only sets the flag: no OnEnable or OnDisable is sent, and an object built inactive never
		/// gets Awake here, where Unity sends it on first activation.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		// Looks on this object first, then up its parents.
		public T GetComponentInParent<T>() where T : Component {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) {
					return c;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		internal GameObject Clone(Transform parent, List<GameObject> made) {
			GameObject go = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
			made.Add(go);
			go.transform.parentTransform = parent;
			parent?.children.Add(go.transform);
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach (Component c in components.Where(c => !(c is Transform))) {
				go.components.Add(c.Copy(go));
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(go.transform, made);
			}
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>() where T : Component {
			return gameObject.GetComponentInParent<T>();
		}

		internal Component Copy(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is MonoBehaviour b) {
				b.started = false;
			}
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Calls the message if this script has a method of that name, private ones included.
		internal void Send(string message, params object[] args) {
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
		}

		/// <summary>
		/// The parent's scale is ignored, where Unity scales the local position by it.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		// Turns about the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}
}
