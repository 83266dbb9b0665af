// Stand-ins for UnityEngine's navigation (Unity engine, not available outside Unity): NavMesh,
// NavMeshAgent, NavMeshPath, NavMeshHit and OffMeshLinkData. The ground is walkable everywhere and
// there are no off-mesh links: a path is the straight line to the target, and an agent moves
// straight toward its destination at its speed, turning to face where it goes.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public sealed class NavMeshPath
	{
		internal Vector3[] points = new Vector3[0];
		internal NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
		public NavMeshPathStatus status { get { return pathStatus; } }

		public void ClearCorners()
		{
			points = new Vector3[0];
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public struct OffMeshLinkData
	{
		public Vector3 startPos;
		public Vector3 endPos;
		public bool valid;
		public bool activated;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>
		/// This stub always reports a hit at sourcePosition itself when areaMask is nonzero,
		/// whatever maxDistance is. Unity instead finds the nearest navmesh point within
		/// maxDistance, or fails.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = areaMask != 0 };
			return hit.hit;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.points = new[] { sourcePosition, targetPosition };
			path.pathStatus = areaMask != 0 ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
			return areaMask != 0;
		}
	}

	public class NavMeshAgent : Behaviour, Engine.ITick
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public bool autoTraverseOffMeshLink = true;
		public bool autoBraking = true;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public int walkableMask = -1;

		Vector3 target;
		bool moving;
		bool stopped;

		public Vector3 velocity { get; private set; }
		public bool hasPath { get { return moving; } }
		/// <summary>
		/// Always false in this stub. In Unity a path may take some frames after SetDestination,
		/// and this is true meanwhile.
		/// </summary>
		public bool pathPending { get { return false; } }
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
		public Vector3 nextPosition { get { return transform.position; } }
		public Vector3 steeringTarget { get { return moving ? target : transform.position; } }

		public Vector3 destination
		{
			get { return moving ? target : transform.position; }
			set { SetDestination(value); }
		}

		public float remainingDistance
		{
			get { return moving ? Vector3.Distance(transform.position, target) : 0f; }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (moving)
					NavMesh.CalculatePath(transform.position, target, walkableMask, p);
				return p;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			moving = true;
			stopped = false;
			return true;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			return NavMesh.CalculatePath(transform.position, targetPosition, walkableMask, path);
		}

		public void Stop()
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		public void Stop(bool stopUpdates)
		{
			Stop();
		}

		public void Resume()
		{
			stopped = false;
		}

		public void ResetPath()
		{
			moving = false;
			velocity = Vector3.zero;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			moving = false;
			velocity = Vector3.zero;
			return true;
		}

		public void CompleteOffMeshLink()
		{
		}

		void Engine.ITick.Tick(float deltaTime)
		{
			if (!enabled || !moving || stopped || !updatePosition)
				return;
			Vector3 pos = transform.position;
			Vector3 to = target - pos;
			float dist = to.magnitude;
			if (dist <= Mathf.Max(stoppingDistance, 0.0001f))
			{
				moving = false;
				velocity = Vector3.zero;
				return;
			}
			// The agent moves at full speed from the first tick, ignoring acceleration and
			// autoBraking, unlike Unity's agent, which speeds up and brakes.
			float step = speed * deltaTime;
			Vector3 dir = to / dist;
			transform.position = dist <= step ? target : pos + dir * step;
			velocity = deltaTime > 0f ? dir * speed : Vector3.zero;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * deltaTime);
			if (dist <= step)
			{
				moving = false;
				velocity = Vector3.zero;
			}
		}
	}
}
