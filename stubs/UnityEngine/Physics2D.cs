// Stand-in for the Unity engine: plain 2D physics (bodies, box-shaped colliders and edges of segments, contacts and their messages, raycasts, joints as pins).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4,
		FreezePosition = 3,
		FreezeAll = 7
	}

	public sealed class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }

		/// <summary>
		/// Friction is stored here but no contact ever reads it, so surfaces in this stub slide
		/// without friction, unlike Unity, which applies the combined friction of the two materials
		/// at each contact.
		/// </summary>
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
	}

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private float m_GravityScale = 1f;
		[SerializeField] private bool m_IsKinematic;
		[SerializeField] private bool m_FixedAngle;
		[SerializeField] private RigidbodyConstraints2D m_Constraints;
		[SerializeField] private bool m_Simulated = true;
		[SerializeField] private float m_Inertia = -1f;
		internal Vector2 m_Velocity;
		internal float m_AngularVelocity;
		internal Vector2 m_Force;
		internal float m_Torque;
		internal bool m_Sleeping;
		internal Vector2? m_MoveTarget;
		internal Vector2 m_StepDelta;

		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(1e-4f, value); } }
		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool fixedAngle { get { return m_FixedAngle; } set { m_FixedAngle = value; } }
		public bool freezeRotation { get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
		public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
		/// <summary>
		/// Defaults to zero here and is never derived from the colliders, unlike Unity, which
		/// computes the centre of mass from the attached colliders' shapes unless it is set.
		/// </summary>
		public Vector2 centerOfMass { get; set; }
		public Vector2 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public float inertia
		{
			get
			{
				if (m_Inertia >= 0f)
				{
					return m_Inertia;
				}
				// With no inertia set, this stub takes the inertia of a solid box filling the
				// body's collider bounds, mass times (width² + height²) / 12, unlike Unity, which
				// derives it from the colliders' actual shapes.
				Bounds b = Physics2D.BodyBounds(this);
				return m_Mass * (b.size.x * b.size.x + b.size.y * b.size.y) / 12f;
			}
			set { m_Inertia = value; }
		}

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }

		public Vector2 position
		{
			// Reads and writes the transform at once in this stub, unlike Unity, where setting the
			// body's position moves the body and the transform follows only after the next
			// simulation step.
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		internal bool IsDynamic { get { return !m_IsKinematic; } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (m_IsKinematic)
			{
				return;
			}
			m_Sleeping = false;
			if (mode == ForceMode2D.Force)
			{
				m_Force += force;
			}
			else
			{
				m_Velocity += force / m_Mass;
			}
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
			Vector2 r = position - worldCenterOfMass;
			AddTorque(r.x * force.y - r.y * force.x, mode);
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (m_IsKinematic)
			{
				return;
			}
			m_Sleeping = false;
			if (mode == ForceMode2D.Force)
			{
				m_Torque += torque;
			}
			else if (inertia > 0f)
			{
				m_AngularVelocity += torque / inertia * Mathf.Rad2Deg;
			}
		}

		public void MovePosition(Vector2 position) { m_MoveTarget = position; }
		/// <summary>
		/// A body sleeps here only after Sleep is called, unlike Unity, which also puts a body to
		/// sleep on its own once it comes to rest.
		/// </summary>
		public bool IsSleeping() { return m_Sleeping; }
		public void Sleep() { m_Sleeping = true; }
		public void WakeUp() { m_Sleeping = false; }
	}

	#region Colliders

	public class Collider2D : Behaviour
	{
		[SerializeField] private bool m_IsTrigger;
		[SerializeField] private Vector2 m_Offset;
		[SerializeField] private PhysicsMaterial2D m_Material;

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null && !body.m_Destroyed)
					{
						return body;
					}
				}
				return null;
			}
		}

		// The shape's corners or points in local space; the collider is the world-space box around them.
		internal virtual Vector2[] LocalPoints() { return new[] { m_Offset }; }
		internal virtual float Radius() { return 0f; }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector2[] points = LocalPoints();
				Bounds b = new Bounds(t.TransformPoint(points[0]), Vector3.zero);
				for (int i = 1; i < points.Length; i++)
				{
					b.Encapsulate(t.TransformPoint(points[i]));
				}
				float r = Radius();
				if (r > 0f)
				{
					Vector3 s = t.lossyScale;
					r *= Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
					b.Expand(2f * r);
					b.size = new Vector3(b.size.x, b.size.y, 0f);
				}
				return b;
			}
		}

		internal bool IsLive { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }

	}

	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override Vector2[] LocalPoints()
		{
			Vector2 h = m_Size * 0.5f, o = offset;
			return new[] { o - h, o + h, new Vector2(o.x - h.x, o.y + h.y), new Vector2(o.x + h.x, o.y - h.y) };
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override float Radius() { return m_Radius; }
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		[SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); } }

		internal override Vector2[] LocalPoints()
		{
			return m_Points.Length == 0 ? new[] { offset } : Array.ConvertAll(m_Points, p => p + offset);
		}

		internal Vector2[] WorldPoints()
		{
			return Array.ConvertAll(LocalPoints(), p => (Vector2)transform.TransformPoint(p));
		}
	}

	#endregion

	#region Joints

	[Serializable]
	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	[Serializable]
	public struct JointSuspension2D
	{
		public float dampingRatio { get; set; }
		public float frequency { get; set; }
		public float angle { get; set; }
	}

	public class Joint2D : Behaviour
	{
		[SerializeField] private Rigidbody2D m_ConnectedBody;
		[SerializeField] private bool m_EnableCollision;

		public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
		public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
	}

	// Pins: with no connected body the anchor is held at connectedAnchor in the world; else the connected body is carried at the anchor.
	public class AnchoredJoint2D : Joint2D
	{
		[SerializeField] private Vector2 m_Anchor;
		[SerializeField] private Vector2 m_ConnectedAnchor;

		public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }

		/// <summary>
		/// In this stub a joint only moves positions and copies velocity; angles are never
		/// constrained and no angular velocity is passed on, unlike Unity's joints, which solve
		/// forces, rotations and limits.
		/// </summary>
		internal void Apply(Rigidbody2D body)
		{
			Vector3 anchorWorld = transform.TransformPoint(m_Anchor);
			Rigidbody2D other = connectedBody;
			if (other == null)
			{
				body.position += m_ConnectedAnchor - (Vector2)anchorWorld;
				body.m_Velocity = Vector2.zero;
			}
			else if (!other.m_Destroyed && other.gameObject.activeInHierarchy)
			{
				other.position += (Vector2)anchorWorld - (Vector2)other.transform.TransformPoint(m_ConnectedAnchor);
				other.m_Velocity = body.m_Velocity;
			}
		}
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// Stored but never read by the simulation in this stub, unlike Unity, which enforces hinge
		/// angle limits when they are switched on.
		/// </summary>
		public JointAngleLimits2D limits { get; set; }
	}

	public sealed class WheelJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// Stored but never read by the simulation in this stub, so the wheel acts as a rigid pin,
		/// unlike Unity, which simulates a spring along the suspension angle.
		/// </summary>
		public JointSuspension2D suspension { get; set; }
	}

	#endregion

	#region Contacts and hits

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public float separation { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Rigidbody2D otherRigidbody { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false when the contact's response
		/// has been disabled, for example by an effector.
		/// </summary>
		public bool enabled { get { return true; } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	internal sealed class Contact
	{
		internal Collider2D m_A;
		internal Collider2D m_B;
		internal bool m_Trigger;
		internal Vector2 m_Normal;
		internal Vector2 m_Point;
		internal Vector2 m_RelativeVelocity;
		internal float m_Separation;
	}

	#endregion

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		private const float k_ContactOffset = 0.01f;

		internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
		internal static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
		private static readonly bool[,] s_IgnoreLayers = new bool[32, 32];
		private static readonly HashSet<long> s_IgnorePairs = new HashSet<long>();

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;

		internal static void Reset()
		{
			s_Colliders.Clear();
			s_Bodies.Clear();
			s_Contacts.Clear();
			Array.Clear(s_IgnoreLayers, 0, s_IgnoreLayers.Length);
			s_IgnorePairs.Clear();
			gravity = new Vector2(0f, -9.81f);
			queriesHitTriggers = true;
		}

		private static long PairKey(Object a, Object b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		#region Ignore tables

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			s_IgnoreLayers[layer1, layer2] = ignore;
			s_IgnoreLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return s_IgnoreLayers[layer1, layer2];
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore)
			{
				s_IgnorePairs.Add(PairKey(collider1, collider2));
			}
			else
			{
				s_IgnorePairs.Remove(PairKey(collider1, collider2));
			}
		}

		public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			return s_IgnorePairs.Contains(PairKey(collider1, collider2));
		}

		#endregion

		#region Queries

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		// Hits on the colliders' boxes and the edges' segments, nearest first.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			direction = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in s_Colliders)
			{
				if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers))
				{
					continue;
				}
				// Non-edge colliders are hit on their world-space axis-aligned bounds in this
				// stub, so circles and rotated boxes give hits at box corners, unlike Unity, which
				// casts against the true shapes.
				Bounds b = c.bounds;
				Vector2 bmin = b.min, bmax = b.max;
				float tEnter = 0f, tExit = distance;
				Vector2 normal = -direction;
				bool miss = false;
				if (c is EdgeCollider2D)
				{
					miss = !RaySegments(((EdgeCollider2D)c).WorldPoints(), origin, direction, distance, out tEnter, out normal);
				}
				else
				{
					for (int axis = 0; axis < 2 && !miss; axis++)
					{
						float o = origin[axis], d = direction[axis], min = bmin[axis], max = bmax[axis];
						if (Mathf.Abs(d) < 1e-8f)
						{
							miss = o < min || o > max;
							continue;
						}
						float t1 = (min - o) / d, t2 = (max - o) / d;
						float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
						if (near > tEnter)
						{
							tEnter = near;
							normal = axis == 0 ? new Vector2(-Mathf.Sign(d), 0f) : new Vector2(0f, -Mathf.Sign(d));
						}
						tExit = Mathf.Min(tExit, far);
						miss = tEnter > tExit;
					}
				}
				if (miss)
				{
					continue;
				}
				RaycastHit2D hit = new RaycastHit2D();
				hit.collider = c;
				hit.distance = tEnter;
				hit.point = origin + direction * tEnter;
				hit.normal = normal;
				hit.fraction = float.IsInfinity(distance) ? 0f : tEnter / distance;
				hits.Add(hit);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		// The nearest crossing of the ray with a segment, and that segment's normal facing the ray.
		private static bool RaySegments(Vector2[] points, Vector2 origin, Vector2 direction, float distance, out float tNearest, out Vector2 normal)
		{
			tNearest = distance;
			normal = Vector2.zero;
			for (int i = 1; i < points.Length; i++)
			{
				Vector2 d = points[i] - points[i - 1], w = points[i - 1] - origin;
				float denom = direction.x * d.y - direction.y * d.x;
				if (Mathf.Abs(denom) < 1e-8f)
				{
					continue;
				}
				float t = (w.x * d.y - w.y * d.x) / denom, s = (w.x * direction.y - w.y * direction.x) / denom;
				if (t >= 0f && t <= tNearest && s >= 0f && s <= 1f)
				{
					tNearest = t;
					normal = new Vector2(-d.y, d.x).normalized;
					normal = Vector2.Dot(normal, direction) > 0f ? -normal : normal;
				}
			}
			return normal != Vector2.zero;
		}


		#endregion

		#region Simulation

		internal static Bounds BodyBounds(Rigidbody2D body)
		{
			Bounds b = new Bounds(body.transform.position, Vector3.zero);
			bool first = true;
			foreach (Collider2D c in s_Colliders)
			{
				if (c.IsLive && c.attachedRigidbody == body)
				{
					if (first)
					{
						b = c.bounds;
						first = false;
					}
					else
					{
						b.Encapsulate(c.bounds);
					}
				}
			}
			return b;
		}

		private static bool IsSimulated(Rigidbody2D body)
		{
			return body != null && !body.m_Destroyed && body.simulated && body.gameObject.activeInHierarchy;
		}

		// One physics step: integrate bodies, apply joints, separate overlapping boxes, re-apply joints, then send the contact messages.
		internal static void Simulate(float dt)
		{
			Rigidbody2D[] bodies = s_Bodies.FindAll(IsSimulated).ToArray();
			foreach (Rigidbody2D body in bodies)
			{
				Integrate(body, dt);
			}
			List<KeyValuePair<AnchoredJoint2D, Rigidbody2D>> joints = new List<KeyValuePair<AnchoredJoint2D, Rigidbody2D>>();
			HashSet<long> joined = new HashSet<long>();
			// A connected body is pinned to its joint's body: in the contacts their colliders are one body's.
			Dictionary<Rigidbody2D, Rigidbody2D> pinned = new Dictionary<Rigidbody2D, Rigidbody2D>();
			foreach (Rigidbody2D body in bodies)
			{
				foreach (AnchoredJoint2D joint in body.GetComponents<AnchoredJoint2D>())
				{
					if (joint.isActiveAndEnabled)
					{
						joints.Add(new KeyValuePair<AnchoredJoint2D, Rigidbody2D>(joint, body));
						if (joint.connectedBody != null)
						{
							pinned[joint.connectedBody] = body;
							if (!joint.enableCollision)
							{
								joined.Add(PairKey(body, joint.connectedBody));
							}
						}
					}
				}
			}
			ApplyJoints(joints);

			List<Collider2D> live = s_Colliders.FindAll(c => c.IsLive);
			Rigidbody2D[] owners = new Rigidbody2D[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				Rigidbody2D body = live[i].attachedRigidbody, carrier;
				owners[i] = IsSimulated(body) ? (pinned.TryGetValue(body, out carrier) ? carrier : body) : null;
			}

			int n = live.Count;
			Bounds[] bounds = new Bounds[n];
			float[] box = new float[n * 4];
			Dictionary<Rigidbody2D, List<int>> byBody = new Dictionary<Rigidbody2D, List<int>>();
			for (int i = 0; i < n; i++)
			{
				SetBounds(live, bounds, box, i);
				if (owners[i] != null)
				{
					List<int> list;
					if (!byBody.TryGetValue(owners[i], out list))
					{
						byBody[owners[i]] = list = new List<int>();
					}
					list.Add(i);
				}
			}

			Dictionary<long, Contact> current = new Dictionary<long, Contact>();
			foreach (KeyValuePair<Rigidbody2D, List<int>> pair in byBody)
			{
				foreach (int i in pair.Value)
				{
					for (int j = 0; j < n; j++)
					{
						// Boxes apart by more than the contact offset, or colliders of one body: no contact.
						if (box[i * 4] > box[j * 4 + 2] + k_ContactOffset || box[j * 4] > box[i * 4 + 2] + k_ContactOffset
							|| box[i * 4 + 1] > box[j * 4 + 3] + k_ContactOffset || box[j * 4 + 1] > box[i * 4 + 3] + k_ContactOffset
							|| ReferenceEquals(owners[j], pair.Key))
						{
							continue;
						}
						Collider2D a = live[i], b = live[j];
						long key = PairKey(a, b);
						if (current.ContainsKey(key) || s_IgnoreLayers[a.gameObject.layer, b.gameObject.layer] || s_IgnorePairs.Contains(key)
							|| (owners[j] != null && joined.Contains(PairKey(pair.Key, owners[j]))))
						{
							continue;
						}
						Contact contact = Touch(a, owners[i], bounds[i], b, owners[j], bounds[j]);
						if (contact == null)
						{
							continue;
						}
						current[key] = contact;
						if (contact.m_Separation < 0f && !contact.m_Trigger)
						{
							foreach (Rigidbody2D moved in new[] { owners[i], owners[j] })
							{
								if (moved != null)
								{
									foreach (int k in byBody[moved])
									{
										SetBounds(live, bounds, box, k);
									}
								}
							}
						}
					}
				}
			}
			ApplyJoints(joints);
			SendContactMessages(current);
		}

		private static void ApplyJoints(List<KeyValuePair<AnchoredJoint2D, Rigidbody2D>> joints)
		{
			foreach (KeyValuePair<AnchoredJoint2D, Rigidbody2D> pair in joints)
			{
				pair.Key.Apply(pair.Value);
			}
		}

		private static void SetBounds(List<Collider2D> live, Bounds[] bounds, float[] box, int i)
		{
			Bounds b = live[i].bounds;
			Vector3 min = b.min, max = b.max;
			bounds[i] = b;
			box[i * 4] = min.x;
			box[i * 4 + 1] = min.y;
			box[i * 4 + 2] = max.x;
			box[i * 4 + 3] = max.y;
		}

		private static void Integrate(Rigidbody2D body, float dt)
		{
			Vector2 start = body.position;
			if (body.m_Sleeping)
			{
				body.m_StepDelta = Vector2.zero;
				return;
			}
			RigidbodyConstraints2D frozen = body.constraints;
			if (body.IsDynamic)
			{
				Vector2 accel = gravity * body.gravityScale + body.m_Force / body.mass;
				body.m_Velocity += accel * dt;
				float inertia = body.m_Torque != 0f ? body.inertia : 0f;
				if (inertia > 0f)
				{
					body.m_AngularVelocity += body.m_Torque / inertia * Mathf.Rad2Deg * dt;
				}
			}
			body.m_Force = Vector2.zero;
			body.m_Torque = 0f;
			if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0)
			{
				body.m_Velocity.x = 0f;
			}
			if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0)
			{
				body.m_Velocity.y = 0f;
			}
			if (body.fixedAngle || (frozen & RigidbodyConstraints2D.FreezeRotation) != 0)
			{
				body.m_AngularVelocity = 0f;
			}
			if (body.m_MoveTarget.HasValue)
			{
				body.position = body.m_MoveTarget.Value;
				body.m_MoveTarget = null;
			}
			else
			{
				body.position = start + body.m_Velocity * dt;
			}
			if (body.m_AngularVelocity != 0f)
			{
				body.transform.Rotate(0f, 0f, body.m_AngularVelocity * dt, Space.World);
			}
			body.m_StepDelta = body.position - start;
		}

		// Tests one pair; separates a dynamic body from a solid collider along the axis it came in by.
		private static Contact Touch(Collider2D a, Rigidbody2D ra, Bounds ba, Collider2D b, Rigidbody2D rb, Bounds bb)
		{
			// Non-edge colliders meet here as their axis-aligned bounding boxes, circles and
			// rotated boxes included, and only one contact point is made per pair, unlike Unity,
			// which collides the true shapes and can report several points.
			bool trigger = a.isTrigger || b.isTrigger;
			bool dynA = ra != null && ra.IsDynamic, dynB = rb != null && rb.IsDynamic;
			if (!trigger && !dynA && !dynB)
			{
				return null;
			}
			float slop = trigger ? 0f : k_ContactOffset;
			// How far a must move along +x, -x, +y, -y to leave b.
			float px = bb.max.x - ba.min.x, nx = ba.max.x - bb.min.x, py = bb.max.y - ba.min.y, ny = ba.max.y - bb.min.y;
			if (px < -slop || nx < -slop || py < -slop || ny < -slop)
			{
				return null;
			}
			Vector2 va = ra != null ? ra.m_Velocity : Vector2.zero, vb = rb != null ? rb.m_Velocity : Vector2.zero;
			Contact contact = new Contact();
			contact.m_A = a;
			contact.m_B = b;
			contact.m_Trigger = trigger;
			contact.m_RelativeVelocity = vb - va;
			Vector3 min = Vector3.Max(ba.min, bb.min), max = Vector3.Min(ba.max, bb.max);
			contact.m_Point = (min + max) * 0.5f;

			// The axis of entry: the one on which the boxes did not overlap before this step's motion.
			Vector2 delta = (ra != null ? ra.m_StepDelta : Vector2.zero) - (rb != null ? rb.m_StepDelta : Vector2.zero);
			const float tol = k_ContactOffset;
			Vector2 normal;
			float depth;
			if (a is EdgeCollider2D || b is EdgeCollider2D)
			{
				if (!EdgeContact(a, ba, b, bb, delta, slop, out normal, out depth))
				{
					return null;
				}
			}
			else
			{
				bool fromAbove = py + delta.y <= tol, fromBelow = ny - delta.y <= tol;
				bool fromRight = px + delta.x <= tol, fromLeft = nx - delta.x <= tol;
				float depthY = Mathf.Min(py, ny), depthX = Mathf.Min(px, nx);
				bool vertical = (fromAbove || fromBelow) ? true : ((fromLeft || fromRight) ? false : depthY <= depthX);
				normal = vertical ? new Vector2(0f, py <= ny ? 1f : -1f) : new Vector2(px <= nx ? 1f : -1f, 0f);
				depth = vertical ? depthY : depthX;
			}
			contact.m_Normal = normal;
			contact.m_Separation = -depth;
			if (trigger || depth <= 0f)
			{
				return contact;
			}

			float shareA = dynA ? (dynB ? rb.mass / (ra.mass + rb.mass) : 1f) : 0f;
			if (dynA)
			{
				ra.position += normal * depth * shareA;
			}
			if (dynB)
			{
				rb.position -= normal * depth * (1f - shareA);
			}
			float approach = Vector2.Dot(va - vb, normal);
			if (approach < 0f)
			{
				float bounce = Mathf.Max(Bounciness(a), Bounciness(b));
				if (dynA)
				{
					ra.m_Velocity -= normal * approach * (1f + bounce) * shareA;
				}
				if (dynB)
				{
					rb.m_Velocity += normal * approach * (1f + bounce) * (1f - shareA);
				}
			}
			return contact;
		}

		// An edge collides along its segments with the other collider's box. Each segment pushes the box out
		// along x, y or its own normal: the axis the box came in by, else the shallowest; the deepest segment
		// gives the contact. The normal moves a out of b; two edges never touch.
		private static bool EdgeContact(Collider2D a, Bounds ba, Collider2D b, Bounds bb, Vector2 delta, float slop, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero;
			depth = float.NegativeInfinity;
			bool bIsEdgeA = a is EdgeCollider2D;
			if (bIsEdgeA && b is EdgeCollider2D)
			{
				return false;
			}
			Vector2[] points = ((EdgeCollider2D)(bIsEdgeA ? a : b)).WorldPoints();
			Bounds box = bIsEdgeA ? bb : ba;
			float sign = bIsEdgeA ? -1f : 1f;
			Vector2 centre = box.center, extents = box.extents, boxDelta = delta * sign;
			for (int i = 1; i < points.Length; i++)
			{
				Vector2 p = points[i - 1], q = points[i], d = q - p;
				if (d.sqrMagnitude < 1e-10f)
				{
					continue;
				}
				float segDepth = float.PositiveInfinity, entryDepth = float.PositiveInfinity;
				Vector2 segNormal = Vector2.zero, entryNormal = Vector2.zero;
				bool apart = false;
				foreach (Vector2 axis in new[] { Vector2.right, Vector2.up, new Vector2(-d.y, d.x).normalized })
				{
					float c = Vector2.Dot(centre, axis), r = extents.x * Mathf.Abs(axis.x) + extents.y * Mathf.Abs(axis.y);
					float s1 = Vector2.Dot(p, axis), s2 = Vector2.Dot(q, axis);
					// How far the box must move along +axis and -axis to leave the segment.
					float up = Mathf.Max(s1, s2) - (c - r), down = c + r - Mathf.Min(s1, s2);
					if (up < -slop || down < -slop)
					{
						apart = true;
						break;
					}
					float push = Mathf.Min(up, down);
					Vector2 dir = up <= down ? axis : -axis;
					if (push < segDepth)
					{
						segDepth = push;
						segNormal = dir;
					}
					if (push + Vector2.Dot(boxDelta, dir) <= k_ContactOffset && push < entryDepth)
					{
						entryDepth = push;
						entryNormal = dir;
					}
				}
				if (apart)
				{
					continue;
				}
				if (entryNormal != Vector2.zero)
				{
					segDepth = entryDepth;
					segNormal = entryNormal;
				}
				if (segDepth > depth)
				{
					depth = segDepth;
					normal = segNormal * sign;
				}
			}
			return normal != Vector2.zero;
		}

		private static float Bounciness(Collider2D c)
		{
			return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f;
		}

		private static void SendContactMessages(Dictionary<long, Contact> current)
		{
			Dictionary<long, Contact> previous = s_Contacts;
			s_Contacts = current;
			foreach (KeyValuePair<long, Contact> pair in current)
			{
				Contact old;
				bool stay = previous.TryGetValue(pair.Key, out old) && old.m_Trigger == pair.Value.m_Trigger;
				Send(pair.Value, stay ? "Stay2D" : "Enter2D");
			}
			foreach (KeyValuePair<long, Contact> pair in previous)
			{
				if (!current.ContainsKey(pair.Key))
				{
					Send(pair.Value, "Exit2D");
				}
			}
		}

		private static void Send(Contact contact, string suffix)
		{
			SendSide(contact, contact.m_A, contact.m_B, 1f, suffix);
			SendSide(contact, contact.m_B, contact.m_A, -1f, suffix);
		}

		// The message to the objects of `self` (its own and its body's) about `other`.
		private static void SendSide(Contact contact, Collider2D self, Collider2D other, float sign, string suffix)
		{
			if (self.m_Destroyed || !self.gameObject.activeInHierarchy)
			{
				return;
			}
			object arg;
			string message;
			if (contact.m_Trigger)
			{
				message = "OnTrigger" + suffix;
				arg = other;
			}
			else
			{
				message = "OnCollision" + suffix;
				Collision2D collision = new Collision2D();
				collision.collider = other;
				collision.otherCollider = self;
				collision.rigidbody = other.m_Destroyed ? null : other.attachedRigidbody;
				collision.otherRigidbody = self.attachedRigidbody;
				collision.relativeVelocity = contact.m_RelativeVelocity * sign;
				ContactPoint2D point = new ContactPoint2D();
				point.point = contact.m_Point;
				point.normal = contact.m_Normal * sign;
				point.collider = other;
				point.otherCollider = self;
				point.separation = contact.m_Separation;
				collision.contacts = suffix == "Exit2D" ? new ContactPoint2D[0] : new[] { point };
				arg = collision;
			}
			Engine.SendEvent(self.gameObject, message, arg);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				Engine.SendEvent(body.gameObject, message, arg);
			}
		}

		#endregion
	}
}
