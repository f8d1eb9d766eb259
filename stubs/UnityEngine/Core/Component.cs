// Stand-in for Unity's Component and Behaviour (UnityEngine is not on this machine): the link to the
// GameObject, GetComponent forwarding and the enabled switch with its OnEnable/OnDisable messages.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		// Lifecycle bookkeeping kept by the engine.
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }

		// Whether the engine treats this component as enabled (Behaviours can be switched off).
		internal virtual bool IsEnabledForEngine
		{
			get { return true; }
		}

		// Engine hooks for built-in components (Animator, AudioSource); scripts get messages instead.
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		// Switching a Behaviour on an active object sends OnEnable/OnDisable at once; its
		// coroutines keep running while it is disabled, as in Unity.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_Destroyed || !m_Awoken || !m_GameObject.activeInHierarchy)
					return;
				if (value)
					EngineHost.EnableComponent(this);
				else
					EngineHost.DisableComponent(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_EnableCalled && !m_Destroyed && m_GameObject.activeInHierarchy; }
		}

		internal override bool IsEnabledForEngine
		{
			get { return m_Enabled; }
		}
	}
}
