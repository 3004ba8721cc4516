// Stand-in for Unity's physics: rigidbodies moved by their velocity (no gravity, no collision response,
// no spin), axis-aligned box colliders around their transform, raycasts, sphere overlaps and layers.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float maxAngularVelocity = 7;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		/// <summary>Mass 1: the force over this frame's time is added to the velocity.</summary>
		public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
	}

	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger, enabled = true;
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;

		internal bool Overlaps(Collider o) =>
			min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
	}

	public struct ContactPoint
	{
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 normal;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest box the ray enters within the distance; a box holding the origin is skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			hit.distance = float.MaxValue;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			foreach (Collider c in Engine.Live().OfType<Collider>().Where(c => c.enabled))
			{
				float[] lo = { c.min.x, c.min.y, c.min.z }, hi = { c.max.x, c.max.y, c.max.z };
				float enter = float.MinValue, exit = float.MaxValue;
				int face = 0;
				for (int i = 0; i < 3; i++)
				{
					if (MathF.Abs(d[i]) < 1e-6f)
					{
						if (o[i] < lo[i] || o[i] > hi[i])
							exit = -1;
						continue;
					}
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					if (Math.Min(t1, t2) > enter)
					{
						enter = Math.Min(t1, t2);
						face = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter < 0 || enter > exit || enter > maxDistance || enter >= hit.distance)
					continue;
				float[] n = new float[3];
				n[face] = -MathF.Sign(d[face]);
				hit = new RaycastHit { collider = c, normal = new Vector3(n[0], n[1], n[2]), distance = enter };
			}
			return hit.collider != null;
		}

		/// <summary>Enabled boxes whose closest point lies within the radius, on a layer in the mask.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			Engine.Live().OfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0).Where(c =>
			{
				Vector3 p = new Vector3(Math.Clamp(position.x, c.min.x, c.max.x), Math.Clamp(position.y, c.min.y, c.max.y), Math.Clamp(position.z, c.min.z, c.max.z));
				return (p - position).magnitude <= radius;
			}).ToArray();
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", null, null, null, null, null, null, null, "Bonus" };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
	}
}
