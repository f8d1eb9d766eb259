// Stand-in for Unity's UnityEngine.UI.Text (UnityEngine is not on this machine): the string and
// its settings are kept; nothing is rendered.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;
		int m_FontSize = 14;
		TextAnchor m_Alignment = TextAnchor.UpperLeft;

		// Null is stored as the empty string, as in Unity.
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}
	}
}
