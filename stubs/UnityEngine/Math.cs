// A stand-in for the Unity engine's vector maths, rays and layer masks: only what the game's
// scripts and the example host use. Rotations are held as System.Numerics quaternions inside.
using System;
using Q = System.Numerics.Quaternion;

namespace UnityEngine {

	public static class Mathf {
		public const float PI = MathF.PI;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator + (Vector3 a) { return a; }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator / (Vector3 a, float f) { return new Vector3 (a.x / f, a.y / f, a.z / f); }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize () { this = normalized; }

		internal float this [int axis] { get { return axis == 0 ? x : axis == 1 ? y : z; } }

		public override string ToString () { return FormattableString.Invariant ($"({x:F2}, {y:F2}, {z:F2})"); }
	}

	// Rotations in Unity's Euler order: Z first, then X, then Y.
	static class Rotation {
		internal static Q Euler (Vector3 e) {
			return Axis (0, 1, 0, e.y) * Axis (1, 0, 0, e.x) * Axis (0, 0, 1, e.z);
		}

		static Q Axis (float x, float y, float z, float degrees) {
			return Q.CreateFromAxisAngle (new System.Numerics.Vector3 (x, y, z), degrees * MathF.PI / 180);
		}

		internal static Vector3 Apply (Q q, Vector3 v) {
			var r = System.Numerics.Vector3.Transform (new System.Numerics.Vector3 (v.x, v.y, v.z), q);
			return new Vector3 (r.X, r.Y, r.Z);
		}

		internal static Vector3 ToEuler (Q q) {
			var f = Apply (q, new Vector3 (0, 0, 1));
			var r = Apply (q, new Vector3 (1, 0, 0));
			var u = Apply (q, new Vector3 (0, 1, 0));
			return FromRadians (MathF.Asin (Math.Clamp (-f.y, -1, 1)), MathF.Atan2 (f.x, f.z), MathF.Atan2 (r.y, u.y));
		}

		internal static Vector3 FromRadians (float x, float y, float z) {
			return new Vector3 (Wrap (x), Wrap (y), Wrap (z));
		}

		static float Wrap (float radians) {
			return ((radians * 180 / MathF.PI) % 360 + 360) % 360;
		}
	}

	public struct Ray {
		/// <summary>
		/// Unity exposes a ray's origin and direction as public properties; here only the stub
		/// itself can read them.
		/// </summary>
		internal Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Transform transform { get; internal set; }
	}

	public struct LayerMask {
		int value;

		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { return new LayerMask { value = v }; }
	}
}
