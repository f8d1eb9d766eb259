// Stand-in for Unity's IMGUI drawing (UnityEngine is not on this machine): instead of pixels, each
// label, button, toggle, text field and box drawn in a frame's OnGUI is kept as one line of text.
// Lines: plain label text, "[Button] label", "[Toggle x] label" (on) or "[Toggle  ] label" (off),
// "[Field] text", "[Box] text".
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class GuiFrame
	{
		static readonly List<string> s_Lines = new List<string>();
		static List<string> s_PendingClicks = new List<string>();
		static List<string> s_Clicks = new List<string>();
		static string s_NextControlName;
		static string s_FocusedControl;

		// Called by the frame loop before the frame's OnGUI calls: clears the drawn lines, makes
		// the clicks asked for since the last frame live, and sets Event.current from the keys
		// that went down or up this frame.
		public static void BeginFrame()
		{
			s_Lines.Clear();
			s_Clicks = s_PendingClicks;
			s_PendingClicks = new List<string>();
			s_NextControlName = null;
			GUI.ResetState();
			Event.BeginFrame();
		}

		// The lines drawn by the last frame's OnGUI calls.
		public static string Text
		{
			get { return string.Join("\n", s_Lines); }
		}

		// In the next frame, the first GUI button (or toggle) drawn with this label is clicked.
		internal static void Click(string label)
		{
			s_PendingClicks.Add(label);
		}

		// For EngineHost.Reset: forget lines, clicks and keyboard focus.
		internal static void Reset()
		{
			s_Lines.Clear();
			s_Clicks.Clear();
			s_PendingClicks.Clear();
			s_NextControlName = null;
			s_FocusedControl = null;
			GUI.ResetState();
			GUI.skin = null;
			Event.BeginFrame();
		}

		internal static void Add(string line)
		{
			s_Lines.Add(line);
		}

		internal static bool TakeClick(string label)
		{
			return s_Clicks.Remove(label ?? string.Empty);
		}

		internal static void SetNextControlName(string name)
		{
			s_NextControlName = name;
		}

		// The name given by SetNextControlName applies to the next control drawn only.
		internal static string TakeControlName()
		{
			string name = s_NextControlName;
			s_NextControlName = null;
			return name;
		}

		internal static void FocusControl(string name)
		{
			s_FocusedControl = name;
		}

		// A text field with keyboard focus receives the characters typed this frame
		// (Input.inputString); backspace removes the last character, and a single-line field
		// ignores line breaks.
		internal static string Edit(string text, string controlName, bool multiline)
		{
			text = text ?? string.Empty;
			if (controlName == null || controlName != s_FocusedControl)
			{
				return text;
			}
			string typed = Input.inputString;
			if (string.IsNullOrEmpty(typed))
			{
				return text;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					if (sb.Length > 0)
					{
						sb.Length--;
					}
				}
				else if (c == '\n' || c == '\r')
				{
					if (multiline)
					{
						sb.Append('\n');
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
