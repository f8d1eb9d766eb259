// Stand-in for Unity's IMGUI Event and EventType (UnityEngine is not on this machine): during a
// frame's OnGUI, Event.current is a KeyDown for the first key that went down that frame, else a
// KeyUp for a key released that frame, otherwise a Repaint.
using System.Linq;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Ignore = 11,
		Used = 12
	}

	public sealed class Event
	{
		static Event s_Current = new Event { type = EventType.Repaint };

		public static Event current
		{
			get { return s_Current; }
			set { s_Current = value ?? new Event { type = EventType.Repaint }; }
		}

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }

		public bool isKey
		{
			get { return type == EventType.KeyDown || type == EventType.KeyUp; }
		}

		// Marks the event as handled; later OnGUI code sees EventType.Used.
		public void Use()
		{
			type = EventType.Used;
		}

		internal static void BeginFrame()
		{
			Event e = new Event { type = EventType.Repaint };
			foreach (KeyCode key in Input.s_Up.Take(1))
			{
				e.type = EventType.KeyUp;
				e.keyCode = key;
			}
			foreach (KeyCode key in Input.KeysDownThisFrame.Take(1))
			{
				e.type = EventType.KeyDown;
				e.keyCode = key;
			}
			s_Current = e;
		}
	}
}
