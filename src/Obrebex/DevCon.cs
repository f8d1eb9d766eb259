using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using UnityEngine;

namespace Obrebex
{
	/// <summary>
	/// The developer console that DevConView shows. It records every Unity log message and its own
	/// feedback as DevConEntry items, opens the view on the BackQuote key, and runs typed commands.
	/// </summary>
	public class DevCon : MonoBehaviour
	{
		/// <summary>
		/// Type name of the console's own entries.
		/// </summary>
		private const string DEVCON_TYPE = "DevCon";

		/// <summary>
		/// Our singleton instance.
		/// </summary>
		private static DevCon _instance;

		/// <summary>
		/// The DevCon placed in the scene, or else one made on first use on its own object named
		/// "DevCon" that is kept across scene loads.
		/// </summary>
		public static DevCon Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<DevCon>();
				}

				if (_instance == null)
				{
					GameObject go = new GameObject("DevCon");
					DontDestroyOnLoad(go);
					// Assigned here too, since Awake may be held while a scene is being built.
					_instance = go.AddComponent<DevCon>();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Every recorded entry, oldest first (read-only).
		/// </summary>
		public IList<DevConEntry> History
		{
			get { return _historyView ?? (_historyView = _history.AsReadOnly()); }
		}

		/// <summary>
		/// Every entry type recorded so far, in the order first seen, DevCon first (read-only).
		/// </summary>
		public IList<string> UsedTypes
		{
			get { return _usedTypesView ?? (_usedTypesView = _usedTypes.AsReadOnly()); }
		}

		private List<DevConEntry> _history = new List<DevConEntry>();
		private ReadOnlyCollection<DevConEntry> _historyView;
		private List<string> _usedTypes = new List<string>() { DEVCON_TYPE };
		private ReadOnlyCollection<string> _usedTypesView;

		/// <summary>
		/// True from the BackQuote press that opened the view until that key is released, so the
		/// view does not close again on the key events of that same press.
		/// </summary>
		private bool _swallowBackQuote;

		private void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Debug.LogWarning("A DevCon already exists on " + _instance.gameObject.name + "; removing the one on " + gameObject.name);
				Destroy(this);
				return;
			}

			_instance = this;
			Application.logMessageReceived += HandleLog;
		}

		private void OnDestroy()
		{
			if (_instance == this)
			{
				Application.logMessageReceived -= HandleLog;
				_instance = null;
			}
		}

		private void Update()
		{
			// A duplicate waiting for its Destroy does nothing.
			if (_instance != this)
			{
				return;
			}

			if (Input.GetKeyDown(KeyCode.BackQuote))
			{
				// A press while the view is open is left to the view, which closes on it.
				bool viewOpen = DevConView.Exists && DevConView.Instance.IsOpen;
				if (viewOpen == false)
				{
					DevConView.Toggle(true);
				}
				_swallowBackQuote = viewOpen == false;
			}
			else if (Input.GetKey(KeyCode.BackQuote) == false && Input.GetKeyUp(KeyCode.BackQuote) == false)
			{
				_swallowBackQuote = false;
			}
		}

		private void OnGUI()
		{
			if (_instance != this)
			{
				return;
			}

			// The view closes on a BackQuote key down. This component sits before the view on
			// the object, so using the event here hides the opening press from it.
			Event current = Event.current;
			if (_swallowBackQuote && current != null && current.keyCode == KeyCode.BackQuote
				&& (current.type == EventType.KeyDown || current.type == EventType.KeyUp))
			{
				current.Use();
			}
		}

		/// <summary>
		/// Application.logMessageReceived handler: records each Unity log message under its LogType
		/// name. Unity raises it on the main thread only, so messages logged on other threads are
		/// not recorded.
		/// </summary>
		private void HandleLog(string condition, string stackTrace, LogType type)
		{
			AddEntry(new DevConEntry(type.ToString(), condition, stackTrace));
		}

		private void AddEntry(DevConEntry entry)
		{
			_history.Add(entry);
			if (_usedTypes.Contains(entry.Type) == false)
			{
				_usedTypes.Add(entry.Type);
			}
		}

		private void AddFeedback(string text)
		{
			AddEntry(new DevConEntry(DEVCON_TYPE, text, string.Empty));
		}

		/// <summary>
		/// Echoes the input as a DevCon entry, then runs it. The first word is the name of a public
		/// method (any case) declared by a MonoBehaviour class, the other words its string
		/// arguments. The method is called on every active and enabled MonoBehaviour that has one
		/// with that many string parameters, and a DevCon entry says what ran or that nothing has
		/// the command. An exception thrown by the method is logged.
		/// </summary>
		public void ExecuteCommand(string input)
		{
			AddFeedback("> " + input);

			string[] words = (input ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}

			string command = words[0];
			string[] args = new string[words.Length - 1];
			Array.Copy(words, 1, args, 0, args.Length);

			bool nameFound = false;
			int ran = 0;
			foreach (UnityEngine.Object found in FindObjectsOfType(typeof(MonoBehaviour)))
			{
				MonoBehaviour behaviour = found as MonoBehaviour;
				if (behaviour == null || behaviour.isActiveAndEnabled == false)
				{
					continue;
				}

				foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					// Only the game's own methods: not those of MonoBehaviour and its bases, nor
					// property accessors.
					if (method.IsSpecialName
						|| string.Equals(method.Name, command, StringComparison.OrdinalIgnoreCase) == false
						|| method.DeclaringType == typeof(MonoBehaviour)
						|| typeof(MonoBehaviour).IsAssignableFrom(method.DeclaringType) == false)
					{
						continue;
					}

					nameFound = true;
					if (TakesStrings(method, args.Length) == false)
					{
						continue;
					}

					try
					{
						object result = method.Invoke(behaviour, args);
						AddFeedback("Ran " + method.Name + " on " + behaviour.gameObject.name + " (" + behaviour.GetType().Name + ")"
							+ (result != null ? ": " + result : string.Empty));
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException ?? e);
					}
					ran++;
					// One call per behaviour, even when overloads match.
					break;
				}
			}

			if (ran == 0)
			{
				AddFeedback(nameFound
					? "No active object has " + command + " taking " + args.Length + " string argument(s)"
					: "No active object has the command " + command);
			}
		}

		private static bool TakesStrings(MethodInfo method, int count)
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != count)
			{
				return false;
			}

			foreach (ParameterInfo parameter in parameters)
			{
				if (parameter.ParameterType != typeof(string))
				{
					return false;
				}
			}
			return true;
		}
	}
}
