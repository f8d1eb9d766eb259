// Stand-in for Unity's UnityEngine.Object (UnityEngine is not on this machine): names, the
// destroyed-equals-null rule, Destroy at the end of the frame, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		// Set once the engine has destroyed the object; from then on it compares equal to null.
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Destroyed at the end of the current frame (OnDisable, then OnDestroy).
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Destroyed at the end of the first frame that is at least t game seconds later.
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			EngineHost.DestroyNow(obj);
		}

		// Only root GameObjects (or components on them) are kept, as in Unity.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go == null)
				return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_KeepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjects(type, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjects(typeof(T), false);
		}

		// The array really is of the asked element type, so `as AudioSource[]` works.
		public static Object[] FindObjectsOfType(Type type)
		{
			return FindObjects(type, false);
		}

		// GameObjects and components on active objects, in creation order.
		static Object[] FindObjects(Type type, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineHost.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					result.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						result.Add(c);
				}
				if (firstOnly && result.Count > 0)
					break;
			}
			Array array = Array.CreateInstance(type, result.Count);
			for (int i = 0; i < result.Count; i++)
				array.SetValue(result[i], i);
			return (Object[])array;
		}
	}
}
