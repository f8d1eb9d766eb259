// Stand-in for Unity's Transform (UnityEngine is not on this machine): the hierarchy and local/world
// position, rotation and scale with real maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent link and a child list for each transform, and works out world position,
	/// rotation and scale by walking up through the parents. When a SetParent call changes whether
	/// the object is active in the hierarchy, it also calls EngineHost to activate or deactivate
	/// that object.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		// With worldPositionStays the world position, rotation and (approximately) scale are kept.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
				return;
			for (Transform t = p; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					Debug.LogError("Cannot make a transform a child of itself.");
					return;
				}
			}
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				rotation = worldRot;
				position = worldPos;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			bool nowActive = m_GameObject.activeInHierarchy;
			if (!wasActive && nowActive)
				EngineHost.Activate(m_GameObject);
			else if (wasActive && !nowActive)
				EngineHost.Deactivate(m_GameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		// RectTransform keeps x and y as an anchored position instead.
		internal virtual Vector3 GetLocalPosition()
		{
			return m_LocalPosition;
		}

		internal virtual void SetLocalPosition(Vector3 value)
		{
			m_LocalPosition = value;
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		// Product of the scales up the hierarchy (exact without rotations, as Unity's is approximate).
		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		// Local point of this transform to world space.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
		}

		// World point to the local space of this transform.
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
	}
}
