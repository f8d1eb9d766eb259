// Stand-in for Unity's GUILayout and GUILayoutOption (UnityEngine is not on this machine): the
// controls are those of GUI, recorded as text lines; groups, areas, spaces and size options have
// nothing to lay out.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		/// <summary>
		/// Unity also has minHeight and maxHeight kinds, made by GUILayout.MinHeight and
		/// GUILayout.MaxHeight; this stub has neither.
		/// </summary>
		internal enum Type
		{
			fixedWidth,
			fixedHeight,
			minWidth,
			maxWidth,
			stretchWidth,
			stretchHeight
		}

		internal readonly Type type;
		internal readonly object value;

		internal GUILayoutOption(Type type, object value)
		{
			this.type = type;
			this.value = value;
		}
	}

	public class GUILayout
	{
		/// <summary>
		/// The options are ignored here, while in Unity they size the control within its layout
		/// group; in this stub each control is drawn with an empty Rect.
		/// </summary>
		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Label(default(Rect), text, GUI.skin.label);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Label(default(Rect), text, style);
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
			GUI.Box(default(Rect), text, GUI.skin.box);
		}

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Box(default(Rect), text, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Button(default(Rect), text, GUI.skin.button);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(default(Rect), text, style);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return GUI.Toggle(default(Rect), value, text, GUI.skin.toggle);
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Toggle(default(Rect), value, text, style);
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return GUI.DoTextField(text, false);
		}

		/// <summary>
		/// The style is ignored here, unlike Unity, which draws the field with it.
		/// </summary>
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.DoTextField(text, false);
		}

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			return GUI.DoTextField(text, true);
		}

		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.DoTextField(text, true);
		}

		/// <summary>
		/// Empty in this stub, unlike Unity, where the controls drawn up to EndHorizontal are
		/// placed side by side.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
		}

		public static void EndArea()
		{
		}

		// Nothing is measured, so the scroll position comes back as given.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height);
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth);
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth);
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0);
		}

		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1 : 0);
		}
	}
}
