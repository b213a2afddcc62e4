// A stand-in for the Unity engine's objects: game objects, components, transforms and the
// messages between them, with only what the game's scripts and the example host use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Q = System.Numerics.Quaternion;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Destruction happens at once here; Unity destroys the object after the current Update
		/// loop.
		/// </summary>
		public static void Destroy (Object o) {
			if (o is GameObject g) {
				g.Remove ();
			} else if (o is Component c) {
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			}
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		bool active = true;
		public string tag = "Untagged";
		internal int layer;
		public Transform transform { get; }

		public GameObject () {
			name = "New Game Object";
			all.Add (this);
			transform = AddComponent<Transform> ();
		}

		/// <summary>
		/// Inactive objects are found too, whereas Unity's Find returns only active ones.
		/// </summary>
		public static GameObject Find (string name) { return all.Find (g => g.name == name); }

		public AudioSource audio { get { return transform.GetComponent<AudioSource> (); } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add (c);
			(c as MonoBehaviour)?.Call ("Awake");
			return c;
		}

		public void SendMessage (string message) { SendMessage (message, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string message, SendMessageOptions options) { SendMessage (message, null, options); }

		public void SendMessage (string message, object value, SendMessageOptions options) {
			if (!Send (message, value) && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + message + " has no receiver!");
			}
		}

		internal bool Send (string message, object value) {
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ()) {
				received |= b.Call (message, value);
			}
			return received;
		}

		internal void Remove () {
			foreach (var child in transform.children.ToArray ()) {
				child.gameObject.Remove ();
			}
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ()) {
				b.Call ("OnDestroy");
			}
			foreach (var c in components) {
				c.destroyed = true;
			}
			destroyed = true;
			all.Remove (this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public AudioSource audio { get { return gameObject.audio; } }
		public new string name { get { return gameObject.name; } }

		public T GetComponent<T> () where T : Component { return gameObject.components.OfType<T> ().FirstOrDefault (); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal bool live { get { return this && enabled && gameObject.activeInHierarchy; } }

		public void Invoke (string method, float time) { Application.Schedule (this, time, method, null); }
		public void StartCoroutine (IEnumerator routine) { Application.Resume (this, routine); }
		public void StartCoroutine (string method) { StartCoroutine ((IEnumerator)Method (method).Invoke (this, null)); }

		// Calls the named method, public or not, with the value when it takes one parameter.
		internal bool Call (string message, object value = null) {
			var m = Method (message);
			if (m == null) {
				return false;
			}
			var p = m.GetParameters ();
			if (p.Length == 1 && value is IConvertible && p[0].ParameterType.IsPrimitive) {
				value = Convert.ChangeType (value, p[0].ParameterType);
			}
			m.Invoke (this, p.Length == 0 ? null : new[] { value });
			return true;
		}

		MethodInfo Method (string name) {
			return GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length < 2);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		internal Vector3 localPosition;
		internal Q localRotation = Q.Identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		internal Q rotation { get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; } }

		/// <summary>
		/// Position ignores the parents' scale, which Unity applies to a child's local position.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + Rotation.Apply (parentTransform.rotation, localPosition); }
			set { localPosition = parentTransform == null ? value : Rotation.Apply (Q.Inverse (parentTransform.rotation), value - parentTransform.position); }
		}

		public Vector3 eulerAngles {
			get { return Rotation.ToEuler (rotation); }
			set { localRotation = Q.Inverse (parentTransform == null ? Q.Identity : parentTransform.rotation) * Rotation.Euler (value); }
		}

		public Transform parent {
			get { return parentTransform; }
			// Only the world position is kept; Unity's parent setter also keeps the world rotation
			// and scale.
			set {
				var p = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
			}
		}

		public Vector3 forward { get { return Rotation.Apply (rotation, new Vector3 (0, 0, 1)); } }
		public Vector3 right { get { return Rotation.Apply (rotation, new Vector3 (1, 0, 0)); } }
		public Vector3 up { get { return Rotation.Apply (rotation, new Vector3 (0, 1, 0)); } }

		public void LookAt (Transform target) {
			var d = target.position - position;
			eulerAngles = Rotation.FromRadians (MathF.Atan2 (-d.y, MathF.Sqrt (d.x * d.x + d.z * d.z)), MathF.Atan2 (d.x, d.z), 0);
		}

		public void Rotate (Vector3 eulers) { localRotation = localRotation * Rotation.Euler (eulers); }

		public Transform FindChild (string name) { return children.Find (c => c.name == name); }
	}

	public class HideInInspector : Attribute {
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver,
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
}
