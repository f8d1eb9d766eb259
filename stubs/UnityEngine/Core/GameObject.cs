// Stand-in for Unity's GameObject (UnityEngine is not on this machine): components, hierarchy
// search by Unity's rules and the active state with its OnEnable/OnDisable messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Components in the order they were added; the Transform is always first.
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_KeepOnLoad;
		bool m_ActiveSelf = true;
		Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		// Passing typeof(RectTransform) gives the object a RectTransform instead of a Transform.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = false;
			if (components != null)
				foreach (Type t in components)
					if (t == typeof(RectTransform))
						rect = true;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.Register(this);
			if (components != null)
				foreach (Type t in components)
					if (!typeof(Transform).IsAssignableFrom(t))
						AddComponent(t);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf)
					return false;
				Transform parent = m_Transform.m_Parent;
				return parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object silently ignores SetActive in this stub, unlike Unity, which
			// throws a MissingReferenceException.
			if (m_Destroyed || value == m_ActiveSelf)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now)
				EngineHost.Activate(this);
			else if (was && !now)
				EngineHost.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Required components are added first; on an active object Awake and OnEnable run at once
		// (held until the end of a scene build).
		public Component AddComponent(Type componentType)
		{
			// Unity reports a destroyed GameObject with a MissingReferenceException; this stub
			// throws InvalidOperationException instead.
			if (m_Destroyed)
				throw new InvalidOperationException("AddComponent on a destroyed GameObject '" + name + "'.");
			if (componentType == typeof(RectTransform))
			{
				if (!(m_Transform is RectTransform))
					ReplaceTransform(new RectTransform());
				return m_Transform;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
				return m_Transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.Register(c);
			if (activeInHierarchy)
				EngineHost.ActivateComponent(c);
			return c;
		}

		// The new transform takes over the old one's place in the hierarchy and its local values.
		void ReplaceTransform(Transform t)
		{
			Transform old = m_Transform;
			t.m_GameObject = this;
			t.m_Parent = old.m_Parent;
			t.m_Children.AddRange(old.m_Children);
			foreach (Transform child in t.m_Children)
				child.m_Parent = t;
			if (old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			m_Components[0] = t;
			m_Transform = t;
			old.m_Destroyed = true;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), list, false, true);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		// Self first (always, as Unity documents), then children depth first; inactive children only
		// when includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = GetComponent(type);
			if (c != null)
				return c;
			return FindInDescendants(type, includeInactive);
		}

		Component FindInDescendants(Type type, bool includeInactive)
		{
			foreach (Transform child in m_Transform.m_Children)
			{
				GameObject go = child.m_GameObject;
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if (c == null)
					c = go.FindInDescendants(type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), list, includeInactive, false);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		// Self first (always), then each parent; inactive parents only when includeInactive.
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (t != m_Transform && !includeInactive && !t.m_GameObject.activeInHierarchy)
					continue;
				Component c = t.m_GameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		static void Collect<T>(GameObject go, Type type, List<T> list, bool includeInactive, bool selfOnly, bool root = true)
		{
			if (!root && !includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					list.Add((T)(object)c);
			if (selfOnly)
				return;
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, type, list, includeInactive, false, false);
		}
	}
}
