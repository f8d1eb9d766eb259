// Stand-in for Unity's UnityEngine.UI.InputField (UnityEngine is not on this machine): the edited
// text is kept; nothing is rendered.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string m_Text = string.Empty;

		// Null is stored as the empty string, as in Unity.
		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
