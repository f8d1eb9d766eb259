// Stand-in for Unity's UnityEngine.EventSystems (UnityEngine is not on this machine): the UI base
// behaviour, the event system, pointer event data and the click and drag-and-drop handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		// The first enabled event system, as in Unity.
		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set
			{
				s_Systems.Remove(value);
				if (value != null)
				{
					s_Systems.Insert(0, value);
				}
			}
		}

		void OnEnable()
		{
			s_Systems.Add(this);
		}

		void OnDisable()
		{
			s_Systems.Remove(this);
		}
	}

	public class BaseEventData
	{
		// The stand-in has no input modules or selection, so the event system is not kept.
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}
}
