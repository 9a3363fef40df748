// Stand-in for UnityEngine's object tree and frame loop (the Unity engine is not here):
// GameObject, Component, Transform, MonoBehaviour, colliders, and Engine, the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class GameObject {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find (string name) {
			return all.Find (o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour behaviour && activeInHierarchy) {
				behaviour.Send ("Awake");
				behaviour.Send ("OnEnable");
			}
			return component;
		}

		public T GetComponent<T> () where T : class {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInParent<T> () where T : class {
			return GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> ();
		}

		/// <summary>
		/// Unlike Unity, this sends no OnDisable when an object goes inactive. Only a change to
		/// active sends OnEnable, down through children that are active themselves.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) {
				Enable (transform);
			}
		}

		static void Enable (Transform t) {
			foreach (MonoBehaviour behaviour in t.gameObject.components.OfType<MonoBehaviour> ()) {
				behaviour.Send ("OnEnable");
			}
			foreach (Transform child in t.children.Where (c => c.gameObject.activeSelf)) {
				Enable (child);
			}
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform> ();
		private Transform parentTransform;
		public Vector3 localPosition;

		// As in Unity, a new parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}

		/// <summary>
		/// World position is the sum of the parents' positions and the local one. Rotation and
		/// scale, which Unity applies, are not kept here.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform FindChild (string name) {
			return children.Find (c => c.name == name);
		}
	}

	public class Collider : Component {
	}

	public class BoxCollider : Collider {
		public Vector3 size;
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public static void print (object message) {
			Debug.Log (message);
		}

		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) {
				Engine.waiting.Add (routine);
			}
		}

		internal void Send (string message) {
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			GetType ().GetMethod (message, flags, null, Type.EmptyTypes, null)?.Invoke (this, null);
		}
	}

	// A coroutine that yields this resumes at the end of the frame.
	public class WaitForEndOfFrame {
	}

	// Unity's player loop: the host calls Frame once a frame.
	public static class Engine {
		internal static List<IEnumerator> waiting = new List<IEnumerator> ();

		public static void NewScene () {
			GameObject.all.Clear ();
			waiting.Clear ();
			Input.touches = new Touch[0];
		}

		/// <summary>
		/// Every waiting routine is resumed once per frame after OnGUI, whatever it yielded,
		/// whereas Unity would hold a WaitForSeconds for its time.
		/// </summary>
		public static void Frame () {
			Send ("Start", b => !b.started && (b.started = true));
			Send ("Update", b => b.started);
			GUI.labels.Clear ();
			Send ("OnGUI", b => b.started);
			List<IEnumerator> resumed = new List<IEnumerator> (waiting);
			waiting.Clear ();
			foreach (IEnumerator routine in resumed.Where (r => r.MoveNext ())) {
				waiting.Add (routine);
			}
		}

		static void Send (string message, Func<MonoBehaviour, bool> when) {
			foreach (MonoBehaviour b in GameObject.all.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ()) {
				if (b.gameObject.activeInHierarchy && when (b)) {
					b.Send (message);
				}
			}
		}
	}
}
