// Stand-in for Unity's player loop internals (UnityEngine is not on this machine): object lists, the
// lifecycle order (Awake/OnEnable, Start, updates, OnDisable/OnDestroy), destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static int s_Frame;
		internal static int s_MainThread;
		internal static bool s_QuitPending;
		static bool s_QuitDone;
		static int s_Hold;
		static double s_NextFixed;
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<int, AsyncOperation>> s_Loads = new List<KeyValuePair<int, AsyncOperation>>();

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static void Register(Component c)
		{
			s_Components.Add(c);
		}

		static void StepFrame()
		{
			s_Frame++;
			Action posted;
			while (s_Posted.TryDequeue(out posted))
			{
				try
				{
					posted();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			BeginInput();
			RunStarts();
			int fixedSteps = 0;
			// Fixed steps catch up with game time, at most 50 per frame here; Unity bounds this
			// catch-up by Time.maximumDeltaTime instead.
			while (Time.fixedDeltaTime > 0f && s_NextFixed <= Time.s_Time + 1e-9 && fixedSteps++ < 50)
			{
				Time.s_FixedTime = s_NextFixed;
				Time.s_InFixedUpdate = true;
				try
				{
					Dispatch("FixedUpdate", true);
				}
				finally
				{
					Time.s_InFixedUpdate = false;
				}
				s_NextFixed += Time.fixedDeltaTime;
			}
			RunStarts();
			Dispatch("Update", true);
			RunCoroutines();
			foreach (Component c in s_Components.ToArray())
			{
				Animator animator = c as Animator;
				if (animator != null && !animator.m_Destroyed)
					animator.Tick(Time.deltaTime);
			}
			Dispatch("LateUpdate", true);
			GuiFrame.BeginFrame();
			// OnGUI is sent once per frame here, whereas Unity calls it several times a frame,
			// once for each GUI event such as Layout and Repaint.
			Dispatch("OnGUI", false);
			EndOfFrame();
			// The clock moves by the fixed FrameStep each frame instead of the real elapsed time
			// Unity measures; only game time is scaled by timeScale, unscaled time always gains
			// the full step.
			Time.s_Time += s_FrameStep * Time.timeScale;
			Time.s_UnscaledTime += s_FrameStep;
		}

		// Held keys become this frame's keys; last frame's keys that are no longer held go up.
		static void BeginInput()
		{
			List<KeyCode> next = new List<KeyCode>();
			lock (s_InputLock)
			{
				foreach (KeyCode k in s_PendingKeys)
					if (!next.Contains(k))
						next.Add(k);
				s_PendingKeys.Clear();
				Input.s_InputString = s_PendingChars;
				s_PendingChars = string.Empty;
			}
			Input.s_Up.Clear();
			foreach (KeyCode k in Input.s_Held)
				if (!next.Contains(k))
					Input.s_Up.Add(k);
			Input.s_Down.Clear();
			Input.s_DownOrder.Clear();
			foreach (KeyCode k in next)
			{
				if (!Input.s_Held.Contains(k))
				{
					Input.s_Down.Add(k);
					Input.s_DownOrder.Add(k);
				}
			}
			Input.s_Held.Clear();
			Input.s_Held.UnionWith(next);
		}

		// Start once, before the first update, for awake scripts that are active and enabled; a Start
		// returning IEnumerator runs as a coroutine.
		static void RunStarts()
		{
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled)
					continue;
				mb.m_Started = true;
				IEnumerator routine = Messages.Send(mb, "Start") as IEnumerator;
				if (routine != null && mb.isActiveAndEnabled)
					mb.StartCoroutine(routine);
			}
		}

		static void Dispatch(string message, bool needsStart)
		{
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || (needsStart && !mb.m_Started) || !mb.isActiveAndEnabled)
					continue;
				Messages.Send(mb, message);
			}
		}

		static void RunCoroutines()
		{
			s_Coroutines.RemoveAll(co => co.m_Done);
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.m_Owner == null)
					co.Stop();
				else if (co.IsReady)
					co.Advance();
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		static void SendToAll(string message, bool value)
		{
			s_MainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
					Messages.Send(mb, message, value);
			}
		}

		static void EndOfFrame()
		{
			float now = Time.time;
			List<Object> due = new List<Object>();
			s_Destroys.RemoveAll(pair =>
			{
				if (pair.Value > now + 1e-4f)
					return false;
				due.Add(pair.Key);
				return true;
			});
			foreach (Object obj in due)
				DestroyNow(obj);
			if (s_QuitPending && !s_QuitDone)
				QuitNow();
			// Loads asked for while a scene builds wait for the next frame.
			int loads = s_Loads.Count;
			while (loads-- > 0 && s_Loads.Count > 0 && s_Loads[0].Value.allowSceneActivation)
			{
				KeyValuePair<int, AsyncOperation> load = s_Loads[0];
				s_Loads.RemoveAt(0);
				LoadSceneNow(load.Key);
				load.Value.m_Done = true;
			}
		}

		static void QuitNow()
		{
			if (s_QuitDone)
				return;
			s_QuitDone = true;
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
					Messages.Send(mb, "OnApplicationQuit");
			}
			foreach (GameObject go in RootObjects())
				DestroyNow(go);
		}

		static int FindScene(string name, int index)
		{
			if (name == null)
				return index >= 0 && index < s_Scenes.Count ? index : -1;
			for (int i = 0; i < s_Scenes.Count; i++)
				if (s_Scenes[i].Key == name)
					return i;
			return -1;
		}

		// From game code: the load happens at the end of the frame. An unknown scene logs an error.
		internal static AsyncOperation QueueSceneLoad(string name, int index)
		{
			int found = FindScene(name, index);
			if (found < 0)
			{
				Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add(new KeyValuePair<int, AsyncOperation>(found, op));
			return op;
		}

		static void LoadSceneNow(int index)
		{
			foreach (GameObject go in RootObjects())
				if (!go.m_KeepOnLoad)
					DestroyNow(go);
			s_ActiveScene = s_Scenes[index].Key;
			RunHeld(s_Scenes[index].Value);
		}

		// Awake/OnEnable of everything created by build wait until it returns, then go parents first.
		static void RunHeld(Action build)
		{
			s_Hold++;
			try
			{
				build();
			}
			finally
			{
				s_Hold--;
			}
			if (s_Hold > 0)
				return;
			foreach (GameObject go in RootObjects())
				if (go.activeInHierarchy)
					ActivateTree(go);
		}

		// The object became active in the hierarchy (or a held build ended).
		internal static void Activate(GameObject go)
		{
			if (s_Hold == 0)
				ActivateTree(go);
		}

		// Awake (once) then OnEnable for each component, then the active children.
		static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				ActivateComponent(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (child.m_GameObject.activeSelf)
					ActivateTree(child.m_GameObject);
			}
		}

		// A component added to an active object: Awake then OnEnable at once, unless a build holds them.
		internal static void ActivateComponent(Component c)
		{
			if (s_Hold > 0 || c.m_Destroyed)
				return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				c.EngineAwake();
				if (c is MonoBehaviour)
					Messages.Send(c, "Awake");
			}
			if (!c.m_Destroyed && !c.m_EnableCalled && c.IsEnabledForEngine && c.m_GameObject.activeInHierarchy)
				EnableComponent(c);
		}

		internal static void EnableComponent(Component c)
		{
			if (c.m_EnableCalled)
				return;
			c.m_EnableCalled = true;
			c.EngineEnable();
			if (c is MonoBehaviour)
				Messages.Send(c, "OnEnable");
		}

		internal static void DisableComponent(Component c)
		{
			if (!c.m_EnableCalled)
				return;
			c.m_EnableCalled = false;
			c.EngineDisable();
			if (c is MonoBehaviour)
				Messages.Send(c, "OnDisable");
		}

		// The object left the active hierarchy: OnDisable for it and its children; their coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				DisableComponent(c);
				StopCoroutinesOf(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.activeSelf)
					Deactivate(child.m_GameObject);
		}

		static void StopCoroutinesOf(Component c)
		{
			if (!(c is MonoBehaviour))
				return;
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == c)
					co.Stop();
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		// Destroys at once: OnDisable for what was enabled, OnDestroy for what was awake, then the
		// object compares equal to null.
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				SendDestroy(go);
				Transform parent = go.transform.m_Parent;
				if (parent != null)
					parent.m_Children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (component != null)
			{
				DisableComponent(component);
				StopCoroutinesOf(component);
				if (component.m_Awoken)
				{
					if (component is MonoBehaviour)
						Messages.Send(component, "OnDestroy");
					component.EngineDestroy();
				}
				component.m_Destroyed = true;
				component.m_GameObject.m_Components.Remove(component);
				s_Components.Remove(component);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				StopCoroutinesOf(c);
				if (!c.m_Awoken || c.m_Destroyed)
					continue;
				if (c is MonoBehaviour)
					Messages.Send(c, "OnDestroy");
				c.EngineDestroy();
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				SendDestroy(child.m_GameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray())
				MarkDestroyed(child.m_GameObject);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				s_Components.Remove(c);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}
	}
}
