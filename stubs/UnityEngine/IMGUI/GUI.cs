// Stand-in for Unity's GUI (UnityEngine is not on this machine): controls are recorded as text
// lines in GuiFrame; a button returns true in the frame after the host clicks its label.
namespace UnityEngine
{
	public class GUI
	{
		static GUISkin s_Skin;

		// Setting null goes back to the default skin, as in Unity.
		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin()); }
			set { s_Skin = value; }
		}

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		// Disabled controls are drawn but do not respond.
		public static bool enabled { get; set; } = true;

		// Unity resets these at the start of each OnGUI pass.
		internal static void ResetState()
		{
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			enabled = true;
		}

		public static void Label(Rect position, string text)
		{
			Label(position, text, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			GuiFrame.TakeControlName();
			if (!string.IsNullOrEmpty(text))
			{
				GuiFrame.Add(text);
			}
		}

		public static void Box(Rect position, string text)
		{
			Box(position, text, skin.box);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			GuiFrame.TakeControlName();
			if (!string.IsNullOrEmpty(text))
			{
				GuiFrame.Add("[Box] " + text);
			}
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, text, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			GuiFrame.TakeControlName();
			GuiFrame.Add("[Button] " + text);
			return GuiFrame.TakeClick(text) && enabled;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return Toggle(position, value, text, skin.toggle);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			GuiFrame.TakeControlName();
			if (GuiFrame.TakeClick(text) && enabled)
			{
				value = !value;
			}
			GuiFrame.Add((value ? "[Toggle x] " : "[Toggle  ] ") + text);
			return value;
		}

		public static string TextField(Rect position, string text)
		{
			return TextField(position, text, skin.textField);
		}

		public static string TextField(Rect position, string text, GUIStyle style)
		{
			return DoTextField(text, false);
		}

		internal static string DoTextField(string text, bool multiline)
		{
			string name = GuiFrame.TakeControlName();
			if (enabled)
			{
				text = GuiFrame.Edit(text, name, multiline);
			}
			GuiFrame.Add("[Field] " + text);
			return text;
		}

		public static void SetNextControlName(string name)
		{
			GuiFrame.SetNextControlName(name);
		}

		// Gives keyboard focus to the control with that name; it keeps it in later frames.
		public static void FocusControl(string name)
		{
			GuiFrame.FocusControl(name);
		}
	}
}
