// Stand-in for the engine's physics: boxes and circles treated as boxes, gravity, push-out from
// static solids, trigger and collision messages, and line and overlap queries by layer mask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	/// <summary>
	/// Physics2D.Step handles both 2D and 3D shapes. It adds gravity to each dynamic body that has
	/// a live collider and moves it, then pushes non-trigger dynamic colliders out of static ones.
	/// Last, it collects overlapping pairs and compares them with the previous step's touching set
	/// to choose enter or stay messages. Every shape, in steps and in queries, is the axis-aligned
	/// box given by its bounds. Layer names are read once from the settings file and cached.
	/// </summary>
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };

		static string[] names;

		// Layer names come from the project's settings file, ProjectSettings/TagManager.asset.
		public static int NameToLayer(string name)
		{
			names ??= LoadNames();
			return Array.IndexOf(names, name);
		}

		/// <summary>
		/// Throws FileNotFoundException when no TagManager.asset is found above the app or working
		/// directory, unlike Unity, whose NameToLayer reads no file.
		/// </summary>
		static string[] LoadNames()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string path = Path.Combine(d.FullName, "ProjectSettings", "TagManager.asset");
				if (!File.Exists(path)) continue;
				string text = File.ReadAllText(path);
				string block = text.Substring(text.IndexOf("\n  layers:") + 11);
				return Regex.Match(block, @"^(  - .*\n?)*").Value.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Substring(3).Trim()).ToArray();
			}
			throw new FileNotFoundException("ProjectSettings/TagManager.asset");
		}
	}

	public enum ForceMode2D { Force, Impulse }
	public enum ForceMode { Force, VelocityChange }

	// What 2D and 3D colliders share: an enabled switch, the trigger flag and box bounds.
	public abstract class ColliderShape : Behaviour
	{
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		internal abstract bool Is2D { get; }
		internal IBody Body => Is2D ? (IBody)GetComponentInParent<Rigidbody2D>() : GetComponentInParent<Rigidbody>();
		internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
	}

	internal interface IBody
	{
		bool Dynamic { get; }
		Vector3 Velocity { get; set; }
		Transform Transform { get; }
	}

	public class Collider2D : ColliderShape
	{
		public Vector2 offset;
		internal override bool Is2D => true;
		protected Vector3 Center => transform.TransformPoint(offset);
		public override Bounds bounds => new Bounds(Center, Vector3.zero);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		/// <summary>
		/// Rotation is ignored here, unlike Unity, whose bounds enclose the rotated box.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(Center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				// Steps and Linecast test this square, so a circle collides at its corners, unlike
				// Unity, which uses the round shape.
				float r = radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
				return new Bounds(Center, new Vector3(2 * r, 2 * r, 0));
			}
		}
	}

	public class Collider : ColliderShape
	{
		internal override bool Is2D => false;
		protected Vector3 Scaled(Vector3 size)
		{
			Vector3 s = Vector3.Scale(transform.lossyScale, size);
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
		public override Bounds bounds => new Bounds(transform.position, Scaled(Vector3.one));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Scaled(size));
	}

	/// <summary>
	/// Its bounds are the base unit box scaled by the object, not the mesh, unlike Unity.
	/// </summary>
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public class Rigidbody2D : Component, IBody
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1;
		public float mass = 1;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}

		bool IBody.Dynamic => !isKinematic;
		Vector3 IBody.Velocity { get => velocity; set => velocity = value; }
		Transform IBody.Transform => transform;
	}

	public class Rigidbody : Component, IBody
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public float mass = 1;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode == ForceMode.VelocityChange ? force : force / mass * Time.fixedDeltaTime;
		}

		bool IBody.Dynamic => !isKinematic;
		Vector3 IBody.Velocity { get => velocity; set => velocity = value; }
		Transform IBody.Transform => transform;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform => collider?.transform;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	// Declared by the scripts, never filled.
	public struct RaycastHit { }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) => Physics2D.Ignore(a, b, ignore);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static readonly HashSet<(ColliderShape, ColliderShape)> ignored = new HashSet<(ColliderShape, ColliderShape)>();
		static HashSet<(ColliderShape, ColliderShape)> touching = new HashSet<(ColliderShape, ColliderShape)>();
		const float ContactSlop = 0.01f;

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) => Ignore(a, b, ignore);

		internal static void Ignore(ColliderShape a, ColliderShape b, bool ignore)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		static List<ColliderShape> Colliders() =>
			Engine.Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<ColliderShape>()).Where(c => c.Live).ToList();

		static bool InMask(ColliderShape c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

		static bool Overlap(Bounds a, Bounds b, float slop, bool is2D) =>
			a.min.x <= b.max.x + slop && a.max.x >= b.min.x - slop && a.min.y <= b.max.y + slop && a.max.y >= b.min.y - slop &&
			(is2D || (a.min.z <= b.max.z + slop && a.max.z >= b.min.z - slop));

		internal static void Step(float dt)
		{
			List<ColliderShape> all = Colliders();
			var bodies = all.Select(c => c.Body).Where(b => b != null && b.Dynamic).Distinct().ToList();
			foreach (IBody body in bodies)
			{
				Vector3 v = body.Velocity;
				if (body is Rigidbody2D b2) v += (Vector3)(gravity * b2.gravityScale * dt);
				else if (((Rigidbody)body).useGravity) v += Physics.gravity * dt;
				body.Velocity = v;
				body.Transform.position += v * dt;
			}
			foreach (ColliderShape c in all.Where(c => !c.isTrigger && c.Body != null && c.Body.Dynamic))
				foreach (ColliderShape s in all.Where(s => !s.isTrigger && s.Is2D == c.Is2D && (s.Body == null || !s.Body.Dynamic)))
					if (!ignored.Contains((c, s))) PushOut(c, s);

			var now = new HashSet<(ColliderShape, ColliderShape)>();
			var moving = all.Where(c => c.Body != null).ToList();
			foreach (ColliderShape a in moving)
			{
				foreach (ColliderShape b in all)
				{
					if (a == b || a.Is2D != b.Is2D || ignored.Contains((a, b)) || now.Contains((b, a))) continue;
					if (a.Body == b.Body) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !a.Body.Dynamic && (b.Body == null || !b.Body.Dynamic)) continue;
					if (Overlap(a.bounds, b.bounds, trigger ? 0 : ContactSlop, a.Is2D)) now.Add((a, b));
				}
			}
			var before = touching;
			touching = now;
			foreach (var (a, b) in now)
			{
				bool stays = before.Contains((a, b)) || before.Contains((b, a));
				if (a.isTrigger || b.isTrigger)
				{
					// 3D triggers get only OnTriggerEnter. No exit message or OnCollisionStay is
					// ever sent, though Unity sends all of these.
					string message = a.Is2D ? (stays ? "OnTriggerStay2D" : "OnTriggerEnter2D") : stays ? null : "OnTriggerEnter";
					Send(a, message, b);
					Send(b, message, a);
				}
				else if (!stays)
				{
					Send(a, a.Is2D ? "OnCollisionEnter2D" : "OnCollisionEnter", Contact(b));
					Send(b, a.Is2D ? "OnCollisionEnter2D" : "OnCollisionEnter", Contact(a));
				}
			}
		}

		static object Contact(ColliderShape other) =>
			other is Collider2D c2 ? (object)new Collision2D { collider = c2 } : new Collision { collider = (Collider)other };

		static void Send(ColliderShape to, string message, object arg)
		{
			if (message == null || !to.Live) return;
			var targets = new List<GameObject> { to.gameObject };
			if (to.Body is Component body && body.gameObject != to.gameObject) targets.Add(body.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList())
					Engine.Call(m, message, arg);
		}

		// Moves a dynamic collider out of a static one along the shallower axis and stops it there.
		static void PushOut(ColliderShape mover, ColliderShape solid)
		{
			Bounds a = mover.bounds, b = solid.bounds;
			if (!Overlap(a, b, 0, mover.Is2D)) return;
			float dx1 = b.max.x - a.min.x, dx2 = a.max.x - b.min.x;
			float dy1 = b.max.y - a.min.y, dy2 = a.max.y - b.min.y;
			float dx = dx1 < dx2 ? dx1 : -dx2, dy = dy1 < dy2 ? dy1 : -dy2;
			IBody body = mover.Body;
			Vector3 v = body.Velocity;
			if (Math.Abs(dx) < Math.Abs(dy))
			{
				body.Transform.position += new Vector3(dx, 0, 0);
				if (Math.Sign(v.x) != Math.Sign(dx)) v.x = 0;
			}
			else
			{
				body.Transform.position += new Vector3(0, dy, 0);
				if (Math.Sign(v.y) != Math.Sign(dy)) v.y = 0;
			}
			body.Velocity = v;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
		{
			RaycastHit2D best = default;
			float bestT = float.MaxValue;
			foreach (Collider2D c in Colliders().OfType<Collider2D>().Where(c => InMask(c, layerMask)))
			{
				if (SegmentHits(start, end, c.bounds, out float t) && t < bestT)
				{
					bestT = t;
					best = new RaycastHit2D { collider = c };
				}
			}
			return best;
		}

		// Slab test of the segment start + t (end - start), t in [0, 1], against the box.
		static bool SegmentHits(Vector2 start, Vector2 end, Bounds box, out float enter)
		{
			enter = 0;
			float exit = 1;
			float[] s = { start.x, start.y }, d = { end.x - start.x, end.y - start.y };
			float[] min = { box.min.x, box.min.y }, max = { box.max.x, box.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (s[i] < min[i] || s[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - s[i]) / d[i], t2 = (max[i] - s[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit) return false;
			}
			return true;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
		{
			return Colliders().OfType<Collider2D>().FirstOrDefault(c => InMask(c, layerMask) && CircleMeetsBox(point, radius, c));
		}

		static bool CircleMeetsBox(Vector2 p, float r, Collider2D c)
		{
			if (c is CircleCollider2D circle) return Vector2.Distance(p, circle.bounds.center) <= r + circle.bounds.extents.x;
			Bounds b = c.bounds;
			float nx = Mathf.Clamp(p.x, b.min.x, b.max.x), ny = Mathf.Clamp(p.y, b.min.y, b.max.y);
			return (p.x - nx) * (p.x - nx) + (p.y - ny) * (p.y - ny) <= r * r;
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = -1)
		{
			var area = new Bounds((Vector3)((pointA + pointB) / 2), new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y), 0));
			return Colliders().OfType<Collider2D>().FirstOrDefault(c => InMask(c, layerMask) && Overlap(area, c.bounds, 0, true));
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}
	}
}
