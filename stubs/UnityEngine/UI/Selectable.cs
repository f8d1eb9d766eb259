// Stand-in for Unity's UnityEngine.UI.Selectable (UnityEngine is not on this machine): the
// interactable base of Button and InputField.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// As in Unity, an enabled CanvasGroup on this object or a parent with interactable off
		// makes the selectable non-interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
				{
					return false;
				}
			}
			return true;
		}
	}
}
