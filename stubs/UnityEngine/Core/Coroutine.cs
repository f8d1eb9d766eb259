// Stand-in for Unity's coroutine types (UnityEngine is not on this machine): YieldInstruction,
// Coroutine, WaitForSeconds and AsyncOperation, resumed by EngineHost each frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Resumes the coroutine once this many game seconds (scaled) have passed.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// A scene load started by Application.LoadLevelAsync; done once the scene is built.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		bool m_AllowSceneActivation = true;

		public bool isDone
		{
			get { return m_Done; }
		}

		// 0.9 while waiting for allowSceneActivation, 1 when done, as in Unity.
		public float progress
		{
			get { return m_Done ? 1f : 0.9f; }
		}

		public bool allowSceneActivation
		{
			get { return m_AllowSceneActivation; }
			set { m_AllowSceneActivation = value; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		// What the routine waits for: a frame, a game time, a scene load or another coroutine.
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal AsyncOperation m_WaitOperation;
		internal Coroutine m_WaitCoroutine;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}

		internal bool IsReady
		{
			get
			{
				return !m_Done && m_WaitCoroutine == null
					&& EngineHost.s_Frame >= m_ResumeFrame && Time.time + 1e-4f >= m_ResumeTime
					&& (m_WaitOperation == null || m_WaitOperation.isDone);
			}
		}

		internal void Stop()
		{
			m_Done = true;
		}

		// Runs the routine to its next yield and records what it waits for.
		internal void Advance()
		{
			if (m_Done)
				return;
			if (m_Owner == null)
			{
				m_Done = true;
				return;
			}
			m_WaitOperation = null;
			m_ResumeTime = 0f;
			m_ResumeFrame = EngineHost.s_Frame + 1;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (m_Done)
				return;
			if (!more)
			{
				Finish();
				return;
			}
			object current = m_Routine.Current;
			if (current is WaitForSeconds)
			{
				m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is AsyncOperation)
			{
				m_WaitOperation = (AsyncOperation)current;
			}
			else if (current is IEnumerator)
			{
				WaitFor(m_Owner.StartCoroutine((IEnumerator)current));
			}
			else if (current is Coroutine)
			{
				WaitFor((Coroutine)current);
			}
		}

		void WaitFor(Coroutine other)
		{
			if (other == null || other.m_Done)
				return;
			m_WaitCoroutine = other;
			other.m_Waiters.Add(this);
		}

		// A coroutine waiting on this one resumes in the same frame, as in Unity.
		void Finish()
		{
			m_Done = true;
			foreach (Coroutine waiter in m_Waiters.ToArray())
			{
				if (waiter.m_WaitCoroutine != this)
					continue;
				waiter.m_WaitCoroutine = null;
				waiter.Advance();
			}
			m_Waiters.Clear();
		}
	}
}
