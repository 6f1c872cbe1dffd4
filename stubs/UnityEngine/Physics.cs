// Stand-in for the game engine's physics, kept plain: axis-aligned boxes that do not turn, rays,
// gravity and landing on box tops, no friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	// A box of the given size around the object's position moved by center.
	public class Collider : Component {
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 Min(Vector3 at) {
			return at + center - size / 2;
		}

		internal Vector3 Max(Vector3 at) {
			return at + center + size / 2;
		}
	}

	public class BoxCollider : Collider {
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }
		Collider ground;

		// A box without a Rigidbody is a wall: a move into one keeps its old x and z.
		public void Move(Vector3 motion) {
			Vector3 from = transform.position, to = from + motion;
			Vector3 level = new Vector3(to.x, from.y, to.z);
			if (Physics.Colliders().Any(c => c != this && c.GetComponent<Rigidbody>() == null && Physics.Overlap(this, level, c, false))) {
				to.x = from.x;
				to.z = from.z;
			}
			isGrounded = Physics.Land(this, from, ref to, ref ground);
			transform.position = to;
		}
	}

	// Of mass 1; a force is added to the velocity at once.
	public class Rigidbody : Component {
		public bool useGravity = true;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		Collider ground;

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode) {
			velocity += transform.rotation * force;
		}

		// Boxes do not turn, so a spin changes nothing.
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) {
		}

		// Away from the centre, weaker with distance, nothing past the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 away = transform.position - explosionPosition;
			if (away.magnitude <= explosionRadius) {
				velocity += away.normalized * explosionForce * (1 - away.magnitude / explosionRadius);
			}
		}

		internal void Step() {
			Collider box = GetComponent<Collider>();
			if (box == null || !box.enabled) {
				return;
			}
			if (useGravity) {
				velocity += Physics.gravity * Time.deltaTime;
			}
			Vector3 from = transform.position, to = from + velocity * Time.deltaTime;
			if (Physics.Land(box, from, ref to, ref ground)) {
				velocity = Vector3.zero;
			}
			transform.position = to;
		}
	}

	public class Collision {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;

		public Transform transform {
			get { return collider == null ? null : collider.transform; }
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public enum ForceMode { Impulse }

	public enum CollisionDetectionMode { Discrete, Continuous }

	public enum RigidbodyConstraints { None }

	public struct LayerMask {
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The nearest box hit; a box that holds the origin is not hit, nor is anything along a zero
		// direction.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders()) {
				if (enters(c, origin, d, out float t, out Vector3 normal) && t <= maxDistance) {
					maxDistance = t;
					hitInfo = new RaycastHit { point = origin + d * t, normal = normal, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) {
			return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Colliders().Where(c => {
				Vector3 lo = c.Min(c.transform.position), hi = c.Max(c.transform.position);
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
				return Vector3.Distance(nearest, position) <= radius;
			}).ToArray();
		}

		// Enabled colliders of active objects.
		internal static List<Collider> Colliders() {
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		internal static void Step() {
			foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList()) {
				body.Step();
			}
		}

		// Whether box a, put at the given place, overlaps box b; flat looks at x and z only.
		internal static bool Overlap(Collider a, Vector3 at, Collider b, bool flat) {
			Vector3 lo = a.Min(at), hi = a.Max(at), blo = b.Min(b.transform.position), bhi = b.Max(b.transform.position);
			for (int i = 0; i < 3; i++) {
				if ((i != 1 || !flat) && (lo[i] >= bhi[i] - 0.001f || hi[i] <= blo[i] + 0.001f)) {
					return false;
				}
			}
			return true;
		}

		// Sets a box moving down onto the highest top that it passes; the first contact with a box
		// sends OnCollisionEnter to both.
		internal static bool Land(Collider self, Vector3 from, ref Vector3 to, ref Collider ground) {
			float bottom = self.center.y - self.size.y / 2, top = 0;
			Collider hit = null;
			foreach (Collider c in Colliders()) {
				float y = c.Max(c.transform.position).y;
				if (c != self && from.y + bottom >= y - 0.001f && to.y + bottom <= y && (hit == null || y > top) && Overlap(self, to, c, true)) {
					hit = c;
					top = y;
				}
			}
			if (hit != null) {
				to.y = top - bottom;
				if (hit != ground) {
					collide(self, hit);
					collide(hit, self);
				}
			}
			ground = hit;
			return hit != null;
		}

		static void collide(Collider self, Collider other) {
			foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				b.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
			}
		}

		// Where a ray from outside the box enters it, and the face it enters by.
		static bool enters(Collider c, Vector3 o, Vector3 d, out float t, out Vector3 normal) {
			Vector3 lo = c.Min(c.transform.position), hi = c.Max(c.transform.position);
			float exit = float.MaxValue;
			int face = -1;
			t = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-6f) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						return false;
					}
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				if (Math.Min(a, b) > t) {
					t = Math.Min(a, b);
					face = i;
				}
				exit = Math.Min(exit, Math.Max(a, b));
			}
			if (face < 0 || t > exit) {
				return false;
			}
			float s = d[face] > 0 ? -1 : 1;
			normal = new Vector3(face == 0 ? s : 0, face == 1 ? s : 0, face == 2 ? s : 0);
			return true;
		}
	}
}
