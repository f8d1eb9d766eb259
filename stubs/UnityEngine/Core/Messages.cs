// Stand-in for Unity's message dispatch (UnityEngine is not on this machine): finds the lifecycle
// methods (Awake, Update, ...) of a script by name, public or private, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();

		// The method of that name with no parameters (or one of the given type), nearest class first.
		public static MethodInfo Find(Type type, string name, Type parameter)
		{
			var key = (type, name, parameter);
			MethodInfo found;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out found))
					return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (parameter == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == parameter)
					{
						found = m;
						break;
					}
				}
			}
			lock (s_Cache)
				s_Cache[key] = found;
			return found;
		}

		// A coroutine method started by name: returns IEnumerator and takes at most one argument.
		public static MethodInfo FindRoutine(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
						return m;
				}
			}
			return null;
		}

		// Sends the message if the script has it; exceptions are logged and the frame goes on.
		public static object Send(Component target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, null);
			if (m == null)
				return null;
			return Invoke(target, m, null);
		}

		public static void Send(Component target, string name, bool value)
		{
			MethodInfo m = Find(target.GetType(), name, typeof(bool));
			if (m != null)
				Invoke(target, m, new object[] { value });
		}

		public static bool Has(Component target, string name)
		{
			return Find(target.GetType(), name, null) != null;
		}

		static object Invoke(Component target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
