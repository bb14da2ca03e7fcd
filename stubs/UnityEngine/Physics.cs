// Stand-in for the engine's physics as the game uses it: colliders as world-space boxes, each frame
// OnTriggerEnter for every pair of enabled colliders whose boxes start to overlap (no Rigidbody
// needed), and Physics.Raycast against the boxes. Nothing moves by physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}

		internal void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			this.GetLocalBox(out Vector3 center, out Vector3 size);
			Transform transform = this.go.transform;
			Vector3 scale = transform.lossyScale;
			Quaternion rotation = transform.rotation;
			Vector3 x = rotation * new Vector3(0.5f * size.x * scale.x, 0f, 0f);
			Vector3 y = rotation * new Vector3(0f, 0.5f * size.y * scale.y, 0f);
			Vector3 z = rotation * new Vector3(0f, 0f, 0.5f * size.z * scale.z);
			Vector3 half = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
			Vector3 world = transform.TransformPoint(center);
			min = world - half;
			max = world + half;
		}

		internal bool IsLive { get { return !this.destroyed && this.enabled && this.go.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = this.center;
			size = this.size;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		private static HashSet<long> touching = new HashSet<long>();

		/// <summary>The nearest enabled collider box the ray enters within maxDistance (not one it starts inside).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			Vector3 origin = ray.origin, direction = ray.direction;
			foreach (Collider collider in EngineCore.colliders)
			{
				if (!collider.IsLive)
				{
					continue;
				}
				collider.GetWorldBox(out Vector3 min, out Vector3 max);
				float near = float.NegativeInfinity, far = maxDistance;
				if (Slab(origin.x, direction.x, min.x, max.x, ref near, ref far) && Slab(origin.y, direction.y, min.y, max.y, ref near, ref far) && Slab(origin.z, direction.z, min.z, max.z, ref near, ref far) && near >= 0f)
				{
					hitInfo = new RaycastHit { point = origin + direction * near };
					maxDistance = near;
					hit = true;
				}
			}
			return hit;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-9f)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		/// <summary>Each frame after the pending Starts and before Update, as the engine runs physics: OnTriggerEnter(other) on both sides of each pair that started to overlap.</summary>
		internal static void RunTriggers()
		{
			List<Collider> live = EngineCore.colliders.FindAll(c => c.IsLive);
			int count = live.Count;
			Vector3[] min = new Vector3[count], max = new Vector3[count];
			int[] order = new int[count];
			float[] left = new float[count];
			for (int i = 0; i < count; i++)
			{
				live[i].GetWorldBox(out min[i], out max[i]);
				order[i] = i;
				left[i] = min[i].x;
			}
			Array.Sort(left, order);
			HashSet<long> now = new HashSet<long>();
			List<Collider> entered = new List<Collider>();
			for (int i = 0; i < count; i++)
			{
				int a = order[i];
				for (int j = i + 1; j < count && min[order[j]].x < max[a].x; j++)
				{
					int b = order[j];
					if (live[a].go == live[b].go || !(min[a].y < max[b].y && min[b].y < max[a].y && min[a].z < max[b].z && min[b].z < max[a].z))
					{
						continue;
					}
					int low = Math.Min(live[a].m_Id, live[b].m_Id), high = Math.Max(live[a].m_Id, live[b].m_Id);
					long key = ((long)low << 32) | (uint)high;
					now.Add(key);
					if (!touching.Contains(key))
					{
						entered.Add(live[a]);
						entered.Add(live[b]);
					}
				}
			}
			touching = now;
			for (int i = 0; i < entered.Count; i += 2)
			{
				SendEnter(entered[i], entered[i + 1]);
				SendEnter(entered[i + 1], entered[i]);
			}
		}

		/// <summary>To every MonoBehaviour of the collider's object, enabled or not, as the engine does.</summary>
		private static void SendEnter(Collider self, Collider other)
		{
			if (self.go.destroyed)
			{
				return;
			}
			foreach (Component component in self.go.components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !behaviour.destroyed)
				{
					EngineCore.Call(behaviour, behaviour.messages.OnTriggerEnter, other);
				}
			}
		}

		internal static void Reset()
		{
			touching.Clear();
		}
	}
}
