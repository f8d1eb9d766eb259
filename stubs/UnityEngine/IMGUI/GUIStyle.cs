// Stand-in for Unity's GUIStyle, GUIStyleState and GUISkin (UnityEngine is not on this machine):
// the styles are kept as data; nothing is rendered.
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }

		internal GUIStyleState Copy()
		{
			return new GUIStyleState { background = background, textColor = textColor };
		}
	}

	public sealed class GUIStyle
	{
		static GUIStyle s_None;

		public GUIStyle()
		{
			normal = new GUIStyleState();
			active = new GUIStyleState();
			focused = new GUIStyleState();
		}

		// A copy whose states can change without touching the original's.
		public GUIStyle(GUIStyle other)
		{
			normal = other.normal.Copy();
			active = other.active.Copy();
			focused = other.focused.Copy();
		}

		public static GUIStyle none
		{
			get { return s_None ?? (s_None = new GUIStyle()); }
		}

		public GUIStyleState normal { get; set; }
		public GUIStyleState active { get; set; }
		public GUIStyleState focused { get; set; }
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
	}
}
