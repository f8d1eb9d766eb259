using System;
using UnityEngine;

namespace Obrebex
{
	/// <summary>
	/// One line of the DevCon history: a Unity log message or DevCon's own feedback.
	/// </summary>
	public class DevConEntry
	{
		/// <summary>
		/// The kind of entry: a Unity LogType name ("Log", "Warning", "Error", "Exception",
		/// "Assert") or "DevCon" for the console's own feedback. The view filters on it.
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// The message text.
		/// </summary>
		public string Entry { get; private set; }

		/// <summary>
		/// The stack trace Unity gave with the message; empty for DevCon feedback.
		/// </summary>
		public string StackTrace { get; private set; }

		/// <summary>
		/// Local clock time the entry was recorded, as "HH:mm:ss".
		/// </summary>
		public string TimeStamp { get; private set; }

		public DevConEntry(string type, string entry, string stackTrace)
		{
			Type = type;
			Entry = entry;
			StackTrace = stackTrace ?? string.Empty;
			TimeStamp = DateTime.Now.ToString("HH:mm:ss");
		}

		/// <summary>
		/// Text colour by type: errors, exceptions and asserts red, warnings yellow, DevCon
		/// feedback green, anything else white.
		/// </summary>
		public Color Color
		{
			get
			{
				switch (Type)
				{
					case "Error":
					case "Exception":
					case "Assert":
						{
							return Color.red;
						}
					case "Warning":
						{
							return Color.yellow;
						}
					case "DevCon":
						{
							return Color.green;
						}
					default:
						{
							return Color.white;
						}
				}
			}
		}
	}
}
