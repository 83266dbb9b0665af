// Stand-ins for UnityEngine's physics (Unity engine, not available outside Unity): Collider,
// BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, CharacterController, Rigidbody,
// Collision, RaycastHit, LayerMask and Physics. Colliders take their shape from their transforms;
// Raycast, RaycastAll, SphereCast and CapsuleCast test them with layer masks; each frame the
// overlaps give OnTriggerEnter/Stay/Exit and OnCollisionEnter/Exit, and the mouse over a collider
// OnMouseEnter/Exit. There is no gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Material material;

		public Rigidbody attachedRigidbody
		{
			get { return gameObject.GetComponentInParent<Rigidbody>(); }
		}

		// The shape in local space as a box: centre and size.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		public Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = LocalCenter, e = LocalSize * 0.5f;
				Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		// Where a ray first meets the shape, by the slab test in the collider's local space.
		internal virtual bool Intersect(Ray ray, float maxDistance, float radius, out float distance, out Vector3 point, out Vector3 normal)
		{
			distance = 0f;
			point = normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 scale = transform.lossyScale;
			Vector3 grow = new Vector3(radius / Mathf.Max(Mathf.Abs(scale.x), 1e-6f), radius / Mathf.Max(Mathf.Abs(scale.y), 1e-6f), radius / Mathf.Max(Mathf.Abs(scale.z), 1e-6f));
			Vector3 min = LocalCenter - LocalSize * 0.5f - grow, max = LocalCenter + LocalSize * 0.5f + grow;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			float sign = -1f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
					sign = s;
				}
				tmax = Mathf.Min(tmax, t2);
			}
			if (tmax < Mathf.Max(tmin, 0f) || tmin < 0f)
				return false;
			Vector3 localPoint = o + d * tmin;
			point = transform.localToWorldMatrix.MultiplyPoint3x4(localPoint);
			distance = Vector3.Distance(ray.origin, point);
			if (distance > maxDistance)
				return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float dist;
			Vector3 p, n;
			if (!enabled || !Intersect(ray, maxDistance, 0f, out dist, out p, out n))
				return false;
			hitInfo = new RaycastHit { point = p, normal = n, distance = dist, collider = this };
			return true;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }
		/// <summary>
		/// The sphere is tested as its bounding cube, so rays and overlaps can hit near its
		/// corners, unlike Unity, which uses the round shape.
		/// </summary>
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[direction] = Mathf.Max(height, radius * 2f);
				return s;
			}
		}
	}

	/// <summary>
	/// Only the box around sharedMesh is tested here, unlike Unity, which tests the mesh's
	/// triangles.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		internal override Vector3 LocalCenter { get { return sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.one; } }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }

		public Vector3 velocity { get; private set; }
		/// <summary>
		/// Always true in this stub; in Unity it is true only when the last Move touched something
		/// below.
		/// </summary>
		public bool isGrounded { get { return true; } }

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.Below;
		}

		/// <summary>
		/// No gravity is added here and the result is always true, unlike Unity's SimpleMove, which
		/// applies gravity and returns isGrounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return true;
		}
	}

	public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

	public class Rigidbody : Component, Engine.ITick
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		/// <summary>
		/// Velocity changes at once here, and Force mode scales by Time.deltaTime, whereas Unity
		/// applies forces over the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void Sleep()
		{
			velocity = angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
		}

		void Engine.ITick.Tick(float deltaTime)
		{
			if (isKinematic)
				return;
			velocity *= Mathf.Clamp01(1f - drag * deltaTime);
			transform.position += velocity * deltaTime;
			if (!freezeRotation && angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * deltaTime) * transform.rotation;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			// Only the built-in names in the table are known, so a project-defined layer name
			// gives -1 here, unlike Unity, which returns its index.
			return Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : string.Empty;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static GameObject mouseOver;

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.ActiveComponents().OfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0);
		}

		static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask).ToArray())
			{
				float dist;
				Vector3 p, n;
				if (c.Intersect(ray, maxDistance, radius, out dist, out p, out n))
					hits.Add(new RaycastHit { point = p, normal = n, distance = dist, collider = c });
			}
			return hits.OrderBy(h => h.distance);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = Cast(ray, 0f, distance, layerMask).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, 0f, distance, layerMask).ToArray();
		}

		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, radius, distance, layerMask).Any();
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = Cast(ray, radius, distance, layerMask).FirstOrDefault();
			return hitInfo.collider != null;
		}

		// A capsule swept along a direction: the sphere cast from each end, whichever hits first.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = Cast(new Ray(point1, direction), radius, distance, layerMask)
				.Concat(Cast(new Ray(point2, direction), radius, distance, layerMask))
				.Concat(Cast(new Ray((point1 + point2) * 0.5f, direction), radius, distance, layerMask))
				.OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			// Each collider's bounds box is tested rather than its shape, unlike Unity.
			return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		// One physics step: trigger and collision messages from overlapping bounds (a pair needs a
		// Rigidbody or CharacterController on one side, as in Unity), then the mouse-over messages.
		internal static void Simulate()
		{
			Collider[] all = Colliders(AllLayers).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.transform.root == b.transform.root && a.attachedRigidbody == b.attachedRigidbody)
						continue;
					if (!Moves(a) && !Moves(b))
						continue;
					if (a.bounds.Intersects(b.bounds))
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach (var pair in now)
			{
				// Solid pairs that stay touching get no OnCollisionStay here, unlike Unity, which
				// sends it every physics step while they touch.
				bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
				bool wasTouching = touching.Contains(pair);
				if (trigger)
					Notify(pair, wasTouching ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!wasTouching)
					NotifyCollision(pair, "OnCollisionEnter");
			}
			foreach (var pair in touching)
			{
				if (now.Contains(pair) || pair.Item1.destroyed || pair.Item2.destroyed)
					continue;
				if (pair.Item1.isTrigger || pair.Item2.isTrigger)
					Notify(pair, "OnTriggerExit");
				else
					NotifyCollision(pair, "OnCollisionExit");
			}
			touching.Clear();
			touching.UnionWith(now);
			UpdateMouseOver();
		}

		static bool Moves(Collider c)
		{
			return c is CharacterController || c.attachedRigidbody != null;
		}

		static void Notify((Collider, Collider) pair, string message)
		{
			Send(pair.Item1, message, pair.Item2);
			Send(pair.Item2, message, pair.Item1);
		}

		static void Send(Collider self, string message, object argument)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy)
				return;
			Messages.Send(self.gameObject, message, argument, false);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				Messages.Send(body.gameObject, message, argument, false);
		}

		static void NotifyCollision((Collider, Collider) pair, string message)
		{
			// Collisions here carry no contact points and a zero relativeVelocity, unlike Unity,
			// which fills both.
			Send(pair.Item1, message, new Collision { collider = pair.Item2 });
			Send(pair.Item2, message, new Collision { collider = pair.Item1 });
		}

		static void UpdateMouseOver()
		{
			Camera cam = Camera.main;
			GameObject over = null;
			RaycastHit hit;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				over = hit.collider.gameObject;
			// A message goes out only when the object under the mouse changes; Unity also sends
			// OnMouseOver each frame while the mouse stays on it.
			if (over == mouseOver)
				return;
			if (mouseOver != null)
				Messages.Send(mouseOver, "OnMouseExit", null, false);
			mouseOver = over;
			if (over != null)
				Messages.Send(over, "OnMouseEnter", null, false);
		}

		internal static void Reset()
		{
			touching.Clear();
			mouseOver = null;
		}
	}
}
