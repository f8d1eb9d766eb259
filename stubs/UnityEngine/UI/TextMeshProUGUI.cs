// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (UnityEngine is not on this machine):
// the string and its size are kept; nothing is rendered.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		string m_Text = string.Empty;
		float m_FontSize = 36f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public float fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
