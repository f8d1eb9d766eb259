// Stand-in for the Unity player loop (UnityEngine is not on this machine): the host side that the
// player, BestHTTP and tests drive - scenes, frames, input and the IMGUI text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		const float DefaultFrameStep = 1f / 30f;
		static float s_FrameStep = DefaultFrameStep;
		static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
		static readonly object s_InputLock = new object();
		static readonly List<KeyCode> s_PendingKeys = new List<KeyCode>();
		static string s_PendingChars = string.Empty;
		static string s_ActiveScene;

		// Game seconds per frame (before Time.timeScale), default 1/30.
		public static float FrameStep
		{
			get { return s_FrameStep; }
			set { s_FrameStep = value; }
		}

		// Adds a scene; its build index is the registration order.
		public static void RegisterScene(string name, Action build)
		{
			s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Loads a scene now by name (or build index written as a number): objects not kept by
		// DontDestroyOnLoad are destroyed, then the build runs with Awake/OnEnable held until it returns.
		public static void LoadScene(string nameOrIndexName)
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			int index = FindScene(nameOrIndexName, -1);
			int number;
			if (index < 0 && int.TryParse(nameOrIndexName, out number))
				index = FindScene(null, number);
			if (index < 0)
				throw new ArgumentException("No scene registered as '" + nameOrIndexName + "'.");
			LoadSceneNow(index);
		}

		// Name of the scene loaded last, or null.
		public static string ActiveScene
		{
			get { return s_ActiveScene; }
		}

		// Creates objects like a scene build does (Awake/OnEnable held until build returns), without
		// destroying anything.
		public static void BuildObjects(Action build)
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			RunHeld(build);
		}

		// One frame: posted actions, input, Start, FixedUpdate, Update, coroutines, animators,
		// LateUpdate, OnGUI, then end-of-frame destroys, quit and scene loads; time advances.
		public static void Step()
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			StepFrame();
		}

		// Steps frames until that many unscaled seconds have passed (so it ends even at timeScale 0).
		public static void Run(float seconds)
		{
			double end = Time.s_UnscaledTime + seconds;
			do
			{
				Step();
			}
			while (Time.s_UnscaledTime < end - 1e-6);
		}

		// The keys are down (GetKeyDown and GetKey) during the next frame and up (GetKeyUp) the frame after.
		public static void HoldKeys(params KeyCode[] keys)
		{
			lock (s_InputLock)
				s_PendingKeys.AddRange(keys);
		}

		// Input.mousePosition from now on.
		public static void SetMousePosition(Vector3 p)
		{
			Input.s_MousePosition = p;
		}

		// Input.inputString for the next frame.
		public static void TypeCharacters(string s)
		{
			lock (s_InputLock)
				s_PendingChars += s;
		}

		// The IMGUI text (labels, buttons, toggles, fields) drawn in the last frame's OnGUI, one line each.
		public static string GuiText
		{
			get { return GuiFrame.Text; }
		}

		// In the next frame, GUI.Button/GUILayout.Button (or a toggle) drawn with this label is clicked.
		public static void ClickGuiButton(string label)
		{
			GuiFrame.Click(label);
		}

		// Application.Quit was called (or Quit here).
		public static bool QuitRequested
		{
			get { return s_QuitPending || s_QuitDone; }
		}

		// OnApplicationPause(paused) to every script on an active object.
		public static void SendApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		// OnApplicationFocus(focused) to every script on an active object.
		public static void SendApplicationFocus(bool focused)
		{
			SendToAll("OnApplicationFocus", focused);
		}

		// Quits now: OnApplicationQuit to every script on an active object, then every object is destroyed.
		public static void Quit()
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			s_QuitPending = true;
			QuitNow();
		}

		// For tests: destroys every object at once, forgets scenes and pending work, time and frame 0,
		// FrameStep back to 1/30, input cleared. PlayerPrefs stay.
		public static void Reset()
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			foreach (GameObject go in RootObjects())
				DestroyNow(go);
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_Scenes.Clear();
			Action ignored;
			while (s_Posted.TryDequeue(out ignored))
			{
			}
			lock (s_InputLock)
			{
				s_PendingKeys.Clear();
				s_PendingChars = string.Empty;
			}
			Input.s_Down.Clear();
			Input.s_Held.Clear();
			Input.s_Up.Clear();
			Input.s_DownOrder.Clear();
			Input.s_InputString = string.Empty;
			Input.s_MousePosition = Vector3.zero;
			Time.ResetClock();
			s_FrameStep = DefaultFrameStep;
			s_Frame = 0;
			s_NextFixed = 0;
			s_Hold = 0;
			s_QuitPending = false;
			s_QuitDone = false;
			s_ActiveScene = null;
			GuiFrame.Reset();
		}

		// Thread-safe: runs the action on the main thread at the start of the next Step.
		public static void Post(Action a)
		{
			s_Posted.Enqueue(a);
		}

		// Root objects (not destroyed) in creation order.
		public static GameObject[] RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed && go.transform.m_Parent == null)
					roots.Add(go);
			return roots.ToArray();
		}
	}
}
