// A stand-in for the Unity engine's physics, audio and camera: plain boxes and straight moves,
// sounds printed as "sound: NAME", with only what the game's scripts and the example host use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Rigidbody : Component {
		public Vector3 velocity;
		internal float mass = 1;

		public void AddForce (Vector3 force) { velocity += force / mass * 0.02f; }
	}

	// The unit cube scaled by its transform's localScale about its position; rotation is ignored.
	public class Collider : Component {
		public bool isTrigger;
	}

	public class Collision {
		public Transform transform { get; internal set; }
	}

	public class FixedJoint : Component {
		public float breakForce = float.PositiveInfinity;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioClip : Object {
		/// <summary>
		/// Every clip lasts one second here, whereas Unity's length is the clip's real duration.
		/// </summary>
		internal float length = 1;
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1, dopplerLevel = 1, maxDistance = 500;
		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && (loop || Time.time - startTime < clip.length); } }

		public void Play () {
			playing = clip;
			startTime = Time.time;
			if (playing && AudioListener.volume != 0) {
				Console.WriteLine ("sound: " + clip.name);
			}
		}

		public void Stop () { playing = false; }
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				return GameObject.all.Where (g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select (g => g.transform.GetComponent<Camera> ()).FirstOrDefault (c => c && c.enabled);
			}
		}

		// An 800 x 600 screen, (0, 0) at the bottom left, with a vertical field of view of 60 degrees.
		public Ray ScreenPointToRay (Vector3 p) {
			float t = MathF.Tan (MathF.PI / 6);
			var d = transform.forward + transform.right * ((p.x / 400 - 1) * t * 4 / 3) + transform.up * ((p.y / 300 - 1) * t);
			return new Ray (transform.position, d);
		}
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		static Collider[] Colliders () {
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<Collider> ()).ToArray ();
		}

		public static bool Raycast (Ray ray, float distance) { return Raycast (ray, out _, distance, -1); }

		// The nearest box ahead within the distance; a box that holds the ray's origin is not hit.
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit ();
			foreach (var c in Colliders ().Where (c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					float o = ray.origin[i], d = ray.direction[i], p = c.transform.position[i], h = Math.Abs (c.transform.localScale[i]) / 2;
					if (d == 0) {
						if (o <= p - h || o >= p + h) {
							far = float.NegativeInfinity;
						}
						continue;
					}
					float t1 = (p - h - o) / d, t2 = (p + h - o) / d;
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (near > 0 && near <= far && near <= distance) {
					distance = near;
					hit.transform = c.transform;
				}
			}
			return hit.transform != null;
		}

		static Rigidbody Body (Transform t) {
			for (; t != null; t = t.parent) {
				if (t.GetComponent<Rigidbody> ()) {
					return t.GetComponent<Rigidbody> ();
				}
			}
			return null;
		}

		static bool Overlap (Collider a, Collider b) {
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (a.transform.position[i] - b.transform.position[i]) * 2 >= Math.Abs (a.transform.localScale[i]) + Math.Abs (b.transform.localScale[i])) {
					return false;
				}
			}
			return true;
		}

		// Moves the bodies one fixed step, then sends the trigger and collision messages.
		internal static void Step () {
			foreach (var r in GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<Rigidbody> ()).ToArray ()) {
				// Bodies move only by their velocity: there is no gravity, which Unity applies to
				// a Rigidbody by default, and boxes that touch are not pushed apart.
				r.transform.position += r.velocity * 0.02f;
			}
			var colliders = Colliders ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = Body (a.transform), rb = Body (b.transform);
					if (ra == rb || !Overlap (a, b)) {
						continue;
					}
					now.Add ((a, b));
					bool enter = !touching.Contains ((a, b));
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.Send (enter ? "OnTriggerEnter" : "OnTriggerStay", b);
						b.gameObject.Send (enter ? "OnTriggerEnter" : "OnTriggerStay", a);
						continue;
					}
					if (enter) {
						BreakJoint (a, ra, rb);
						BreakJoint (b, rb, ra);
					}
					a.gameObject.Send (enter ? "OnCollisionEnter" : "OnCollisionStay", new Collision { transform = b.transform });
					b.gameObject.Send (enter ? "OnCollisionEnter" : "OnCollisionStay", new Collision { transform = a.transform });
				}
			}
			// Pairs that stop touching are simply dropped; Unity would send OnTriggerExit or
			// OnCollisionExit for them.
			touching = now;
		}

		static void BreakJoint (Collider c, Rigidbody body, Rigidbody other) {
			var joint = c.GetComponent<FixedJoint> ();
			if (!joint || !body) {
				return;
			}
			float force = (body.velocity - (other ? other.velocity : Vector3.zero)).magnitude * body.mass / 0.02f;
			if (force > joint.breakForce) {
				Object.Destroy (joint);
				c.gameObject.Send ("OnJointBreak", force);
			}
		}
	}
}
