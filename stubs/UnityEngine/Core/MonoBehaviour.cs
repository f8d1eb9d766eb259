// Stand-in for Unity's MonoBehaviour (UnityEngine is not on this machine): coroutines by IEnumerator
// or by method name; the lifecycle messages are sent by EngineHost through reflection.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine to its first yield at once; fails while the object is inactive.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutineNamed(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		// The method may be private and may take one argument.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.FindRoutine(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!m_GameObject.activeInHierarchy)
				return StartCoroutineNamed(null, methodName);
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return StartCoroutineNamed(routine, methodName);
		}

		Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.activeInHierarchy || m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			if (routine == null)
				throw new NullReferenceException("routine is null");
			Coroutine co = new Coroutine(this, routine, methodName);
			EngineHost.s_Coroutines.Add(co);
			co.Advance();
			return co;
		}

		// Stops the coroutines of this behaviour that were started by this method name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in EngineHost.s_Coroutines)
				if (co.m_Owner == this && co.m_MethodName == methodName)
					co.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in EngineHost.s_Coroutines)
				if (co.m_Owner == this && co.m_Routine == routine)
					co.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this)
				routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineHost.s_Coroutines)
				if (co.m_Owner == this)
					co.Stop();
		}
	}
}
