// Stand-in for UnityEngine.Transform and RectTransform: local position/rotation/scale under a parent,
// world values derived through the parent chain, children, Find by path. RectTransform keeps its
// layout values as plain data; rect comes from sizeDelta and pivot.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position, rotation and scale are worked out again from the parent chain on every read
	/// and never cached. Attach keeps each parent's child list and each child's parent link in
	/// step.
	/// </summary>
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return this.m_LocalPosition; } set { this.m_LocalPosition = value; } }

		public Quaternion localRotation { get { return this.m_LocalRotation; } set { this.m_LocalRotation = value; } }

		public Vector3 localScale { get { return this.m_LocalScale; } set { this.m_LocalScale = value; } }

		public Transform parent { get { return this.m_Parent; } set { this.SetParent(value); } }

		public Vector3 position
		{
			get { return this.m_Parent is null ? this.m_LocalPosition : this.m_Parent.TransformPoint(this.m_LocalPosition); }
			set { this.m_LocalPosition = this.m_Parent is null ? value : this.m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return this.m_Parent is null ? this.m_LocalRotation : this.m_Parent.rotation * this.m_LocalRotation; }
			set { this.m_LocalRotation = this.m_Parent is null ? value : Quaternion.Inverse(this.m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return this.rotation.eulerAngles; }
			set { this.rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		internal Vector3 lossyScale
		{
			get { return this.m_Parent is null ? this.m_LocalScale : Scale(this.m_Parent.lossyScale, this.m_LocalScale); }
		}

		public Vector3 forward { get { return this.rotation * Vector3.forward; } }

		public Vector3 right { get { return this.rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(this.position, this.rotation, this.lossyScale); } }

		public int childCount { get { return this.m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return this.m_Children[index];
		}

		/// <summary>A child by name, or a descendant by a path of names joined with '/'; inactive ones too.</summary>
		public Transform Find(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
			{
				found = found.m_Children.Find(child => child.go.m_Name == part);
				if (found is null)
				{
					return null;
				}
			}
			return found;
		}

		public Transform FindChild(string name)
		{
			return this.Find(name);
		}

		/// <summary>Over a copy of the children, so the loop body may re-parent them.</summary>
		public IEnumerator GetEnumerator()
		{
			return this.m_Children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			this.SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, this.m_Parent))
			{
				return;
			}
			Vector3 world_position = this.position;
			Quaternion world_rotation = this.rotation;
			Vector3 world_scale = this.lossyScale;
			bool was_active = this.go.activeInHierarchy;
			this.Attach(parent);
			if (worldPositionStays)
			{
				this.position = world_position;
				this.rotation = world_rotation;
				this.m_LocalScale = parent is null ? world_scale : Divide(world_scale, parent.lossyScale);
			}
			if (this.go.activeInHierarchy != was_active)
			{
				EngineCore.Refresh(this.go);
			}
		}

		internal void Attach(Transform parent)
		{
			this.m_Parent?.m_Children.Remove(this);
			this.m_Parent = parent;
			parent?.m_Children.Add(this);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			this.Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				this.m_LocalRotation = this.m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			}
			else
			{
				this.rotation = Quaternion.AngleAxis(angle, axis) * this.rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			this.m_LocalRotation = this.m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			for (Transform t = this; !(t is null); t = t.m_Parent)
			{
				point = t.m_LocalRotation * Scale(t.m_LocalScale, point) + t.m_LocalPosition;
			}
			return point;
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			if (!(this.m_Parent is null))
			{
				point = this.m_Parent.InverseTransformPoint(point);
			}
			return Divide(Quaternion.Inverse(this.m_LocalRotation) * (point - this.m_LocalPosition), this.m_LocalScale);
		}

		private static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get; set; }

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get; set; }

		public Rect rect
		{
			// Unlike Unity, which widens the rect by the anchors' share of the parent's size, this
			// ignores the anchors. For example, sizeDelta (100, 40) with pivot (0.5, 0.5) gives x
			// -50, y -20, 100 wide and 40 high.
			get { return new Rect(-this.pivot.x * this.sizeDelta.x, -this.pivot.y * this.sizeDelta.y, this.sizeDelta.x, this.sizeDelta.y); }
		}
	}
}
