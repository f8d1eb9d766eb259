// Stand-in for Unity's UnityEngine.Events (UnityEngine is not on this machine): UnityAction and
// UnityEvent with runtime listeners, as Button.onClick uses them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Calls.Add(call);
		}

		// Like Unity, removes every registration of that target and method.
		public void RemoveListener(UnityAction call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		// Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
			{
				call();
			}
		}
	}
}
