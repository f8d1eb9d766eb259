// Stand-in for Unity's UnityEngine.UI.Button (UnityEngine is not on this machine): a left click
// invokes onClick when the button is active, enabled and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}

		void Press()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			m_OnClick.Invoke();
		}
	}
}
