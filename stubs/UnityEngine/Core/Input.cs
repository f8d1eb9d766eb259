// Stand-in for Unity's Input (UnityEngine is not on this machine): keys, typed characters and the
// mouse position that EngineHost gives each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static string s_InputString = string.Empty;
		internal static Vector3 s_MousePosition = Vector3.zero;

		// True during every frame the key is held.
		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key);
		}

		// True only in the frame the key went down.
		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		// True only in the frame the key was released.
		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		// Characters typed this frame.
		public static string inputString
		{
			get { return s_InputString; }
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		// For the IMGUI stand-in: the keys that went down this frame, in the order they were held.
		internal static IEnumerable<KeyCode> KeysDownThisFrame
		{
			get { return s_DownOrder; }
		}

		internal static readonly List<KeyCode> s_DownOrder = new List<KeyCode>();
	}
}
