using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Obrebex
{
	/// <summary>
	/// A view implementation for the DevCon console in OnGUI (IMGUI) mode.
	/// </summary>
	public class DevConView : MonoBehaviour
	{
		/// <summary>
		/// Our singleton instance.
		/// </summary>
		private static DevConView _instance;

		/// <summary>
		/// Does the viewer exist yet.
		/// </summary>
		public static bool Exists
		{
			get
			{
				return _instance != null;
			}
		}

		/// <summary>
		/// Lazy loaded instance for the convenient singleton.
		/// </summary>
		public static DevConView Instance
		{
			get
			{
				if (_instance == null)
				{
					// Created lazily on the DevCon object and starts hidden, so touching Instance
					// never opens the console by itself.
					_instance = DevCon.Instance.gameObject.AddComponent<DevConView>();
					_instance.EnableGUI = false;
				}
				return _instance;
			}
		}

		/// <summary>
		/// Toggle the visibility of the console viewer.
		/// </summary>
		public static void Toggle()
		{
			Instance.EnableGUI = !Instance.EnableGUI;
		}

		/// <summary>
		/// Toggle the visibility of the console viewer explicitly (instead of flipping the current state).
		/// </summary>
		/// <param name="enable"></param>
		public static void Toggle(bool enable)
		{
			Instance.EnableGUI = enable;
		}

		/// <summary>
		/// We handle GUI visibility as a protected property, so derived classes can easily hook into when console is going from hidden to shown.
		/// </summary>
		protected bool EnableGUI
		{
			get
			{
				return _enableGui;
			}
			set
			{
				// Only a hidden-to-shown change resets the scroll; setting the same value again
				// keeps the user's place.
				if (_enableGui != value)
				{
					_enableGui = value;
					if (_enableGui == true)
					{
						// Scroll to window to bottom.
						_scroll.y = float.MaxValue;
					}
				}
			}
		}

		/// <summary>
		/// (Protected) Width of the GameData window, if drawn.
		/// Encapsulated as virtual protected property so derived classes can easily change this.
		/// </summary>
		protected virtual int GameDataWidth
		{
			get
			{
				return 200;
			}
		}

		/// <summary>
		/// Protected variable tracking whether console should be showing.
		/// </summary>
		protected bool _enableGui;

		/// <summary>
		/// Exposed public property to ascertain whether console is open.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				// Both must hold: a disabled component stops OnGUI, so EnableGUI alone would
				// report open while nothing draws.
				return EnableGUI && enabled;
			}
		}

		/// <summary>
		/// Protected variable for scroll position.
		/// </summary>
		protected Vector2 _scroll = Vector2.zero;

		/// <summary>
		/// The currently selected entry. Persisted between draws, but cleanup occurs if entry changes.
		/// </summary>
		protected DevConEntry _selectedEntry;

		/// <summary>
		/// Internal storage for the last command entered into console. Allows us to implement a cycling back through history feel.
		/// </summary>
		protected string _input = string.Empty;

		/// <summary>
		/// Index for which command in history we're currently on.
		/// </summary>
		protected int _inputHistoryIndex = -1;

		/// <summary>
		/// Backing store for whether we should be showing timestamps.
		/// Nullable, so we don't load player preferences until our first call.
		/// Encapsulated by a property wrapper for convenient setting of player preference storage.
		/// </summary>
		protected bool? _timeStamps = null;

		/// <summary>
		/// Protected property wrapper around saving and reading the timestamp status.
		/// </summary>
		protected bool TimeStamps
		{
			get
			{
				if (_timeStamps == null)
				{
					// Stored as 1 or 0; any other stored int reads as false.
					_timeStamps = PlayerPrefs.GetInt("DevConViewTimestamps", 0) == 1;
				}

				return _timeStamps.Value;
			}
			set
			{
				// Writes PlayerPrefs only on a real change, since the setter runs on every OnGUI
				// pass.
				if (_timeStamps == null || _timeStamps.Value != value)
				{
					PlayerPrefs.SetInt("DevConViewTimestamps", value == true ? 1 : 0);

					_timeStamps = value;
				}
			}
		}

		/// <summary>
		/// Backing store for whether we should be showing the game data.
		/// Nullable, so we don't load player preferences until our first call.
		/// Encapsulated by a property wrapper for convenient setting of player preference storage.
		/// </summary>
		protected bool? _gameData = null;

		/// <summary>
		/// Protected property wrapper around saving and reading the game data status.
		/// </summary>
		protected bool GameData
		{
			get
			{
				if (_gameData == null)
				{
					_gameData = PlayerPrefs.GetInt("DevConViewGameData", 0) == 1;
				}

				return _gameData.Value;
			}
			set
			{
				if (_gameData == null || _gameData.Value != value)
				{
					PlayerPrefs.SetInt("DevConViewGameData", value == true ? 1 : 0);

					_gameData = value;
				}
			}
		}

		/// <summary>
		/// History of the last 10 commands entered into the console. Only the last used command is kept across plays.
		/// </summary>
		protected List<string> _history = new List<string>();

		/// <summary>
		/// Background texture used for some of the window drawing.
		/// </summary>
		private Texture2D _backgroundTexture;

		/// <summary>
		/// Protected variable for the scroll state of the inline filters.
		/// </summary>
		protected Vector2 _filterScroll;

		/// <summary>
		/// Sets instance members of the console, including loading saved console history.
		/// </summary>
		protected virtual void Awake()
		{
			// Only one command persists across plays, so history starts with at most one entry.
			string lastUsedCommand = PlayerPrefs.GetString("DevConViewLastUsedCommand", null);
			if (lastUsedCommand.IsNullOrWhitespace() == false)
			{
				// Insert our last used command into history, useul for repeatedly using enable.
				_history.Insert(0, lastUsedCommand);
			}

			// Generate a background texture for the panel.
			_backgroundTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);

			// A semi-transparent black background.
			const float BACKGROUND_ALPHA = 0.75f;
			// 1x1 texture is stretched by GUIStyle to fill any box.
			_backgroundTexture.SetPixel(0, 0, new Color(0, 0, 0, BACKGROUND_ALPHA));
			_backgroundTexture.Apply();
		}

		/// <summary>
		/// Destroys the background texture made in Awake, so a recreated view does not leak one.
		/// </summary>
		protected virtual void OnDestroy()
		{
			Destroy(_backgroundTexture);
		}

		/// <summary>
		/// Wrapper around submitting console input to DevCon instance for execution.
		/// </summary>
		protected virtual void AttemptInput()
		{
			// Scroll to the bottom of the view. This doesn't normalize, so we can just apply MaxValue.
			_scroll = new Vector2(0, float.MaxValue);

			// will not execute empty commands.
			if (_input.IsNullOrWhitespace())
			{
				// Empty input still scrolls to the bottom but is neither executed nor stored in
				// history.
				return;
			}

			// Execute the command.
			DevCon.Instance.ExecuteCommand(_input);

			// Add our last input to the top of history.
			_history.Insert(0, _input);

			// Strip history down to 10.
			while (_history.Count > 10)
			{
				// Removing index 10 drops the oldest entries, keeping the 10 newest at indices 0
				// to 9.
				_history.RemoveAt(10);
			}

			// Store just this latest command.
			PlayerPrefs.SetString("DevConViewLastUsedCommand", _input);

			// Clear previous input and restart history.
			_input = string.Empty;
			// -1 means "not browsing history" and shows an empty field.
			_inputHistoryIndex = -1;
		}

		/// <summary>
		/// Core logic for moving forward/backward through input history.
		/// </summary>
		protected virtual void UpdateInput()
		{
			// Up arrow raises the index toward older commands, down lowers it toward newer ones.
			if (_inputHistoryIndex > -1 && _inputHistoryIndex < _history.Count)
			{
				_input = _history[_inputHistoryIndex];
			}
			else if (_inputHistoryIndex > 0)
			{
				// Loop...
				_inputHistoryIndex = -1;
			}
			else if (_inputHistoryIndex < -1)
			{
				// Loop...
				_inputHistoryIndex = _history.Count - 1;
			}

			// With an empty history every wrap lands on -1, so the field simply clears.
			if (_inputHistoryIndex == -1)
			{
				_input = string.Empty;
			}
		}

		/// <summary>
		/// Called when the view should close, e.g. on the escape or tilde key.
		/// This is virtual, so that derived classes can override the tilde functionality with something else.
		/// </summary>
		/// <param name="shouldOpen"></param>
		protected virtual void ToggleView(bool shouldOpen)
		{
			Toggle(shouldOpen);
		}

		/// <summary>
		/// Implementation of filter string for entries. Mostly for cleanliness, since it will be called several times during draw.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		protected virtual string GetFilterSaveString(string type)
		{
			return "DevConViewFilter" + type;
		}

		/// <summary>
		/// Get whether the desired filter type should default to being enabled. In general, only the DevCon feedback and Errors should be enabled.
		/// </summary>
		/// <param name="logType"></param>
		/// <returns></returns>
		protected virtual bool CheckDefaultsToEnabled(string logType)
		{
			return logType == "DevCon" || logType == "Error";
		}

		/// <summary>
		/// Draw an individual entry... if it's available via filters.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="useTimestamp"></param>
		protected virtual void DrawEntry(DevConEntry entry, bool useTimestamp)
		{
			// Only draws entry if the filter is enabled. If not found it will add.
			// This means that by default (just after install) only DevCon entries will show if you simply write to console and not throw an error.
			if (SortaPrefs.GetBool(GetFilterSaveString(entry.Type), CheckDefaultsToEnabled(entry.Type)))
			{
				GUILayout.BeginHorizontal();

				if (useTimestamp == true)
				{
					GUI.contentColor = GetFilterTimestampColor(entry.Type);

					// Attach some formatting to get a space-after bar effect.
					GUILayout.Label("[" + entry.TimeStamp + "]", GUILayout.Width(150));
				}

				GUI.contentColor = entry.Color;
				if (GUILayout.Button(entry.Entry, GUI.skin.label) == true)
				{
					_selectedEntry = entry;
					// Resets scroll so the selected entry's stack trace starts at the top.
					_scroll = Vector2.zero;
				}

				GUILayout.EndHorizontal();
				// Negative space packs entries tightly; the label style leaves extra padding per
				// row.
				GUILayout.Space(-8);
			}

			// Reset this.
			GUI.contentColor = Color.white;
		}

		/// <summary>
		/// Common and Game-Specific protected virtual methods to draw game data.
		/// </summary>
		protected virtual void DrawGameData()
		{
			GUILayout.BeginVertical(new GUIStyle(GUI.skin.box) { normal = { background = _backgroundTexture } });

			GUILayout.Label("Game Data");

			// This "COULD" be taken care of somewhere else, but it's really convenient to show this here as well as a perf panel.
			GUILayout.Label("FPS: " + (1.0f / Time.smoothDeltaTime).ToString());

			DrawGameSpecificData();

			GUILayout.EndVertical();
		}

		/// <summary>
		/// Override this in your own derived class to show game-specific data. e.g. mouse position or whatever.
		/// </summary>
		protected virtual void DrawGameSpecificData()
		{

		}

		/// <summary>
		/// Get a color for the timestamp so we can show the filter colors on timestamp.
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		protected virtual Color GetFilterTimestampColor(string filter)
		{
			switch (filter)
			{
				case "Error":
					{
						return new Color(0.5f, 0.2f, 0.2f, 1);
					}
				case "Warning":
					{
						// Component-wise multiply of yellow (1,0.92,0,1), giving about
						// (0.5,0.42,0,1).
						return Color.yellow * new Color(0.5f, 0.46f,0.008f, 1);
					}
				case "DevCon":
					{
						return new Color(0.2f, 0.5f, 0.2f, 1);
					}

				default:
					{
						return Color.gray;
					}
			}
		}

		protected virtual void OnGUI()
		{
			// Hide window when closed. If open, draw contents of window.
			if (EnableGUI == true)
			{
				// Box style with a nice, transparent black background.
				GUIStyle defaultBoxStyle = new GUIStyle(GUI.skin.box);
				defaultBoxStyle.normal.background = _backgroundTexture;

				// HACK: Force the entire window to 60%, because we're always anchoring to the left.
				GUILayout.BeginArea(new Rect(0, 0, Screen.width * 0.6f, Screen.height), defaultBoxStyle);

				const int HEADER_WIDTH = 100;

				GUILayout.BeginHorizontal(defaultBoxStyle);

				// Draw header, show timestamp, and potentially game data indicators.
				GUI.contentColor = Color.green;
				GUILayout.Label("DevCon", GUILayout.Width(HEADER_WIDTH));
				GUI.contentColor = Color.white;
				TimeStamps = GUILayout.Toggle(TimeStamps, "Timestamps", GUILayout.Width(HEADER_WIDTH));
				GameData = GUILayout.Toggle(GameData, "GameData", GUILayout.Width(HEADER_WIDTH));

				// The skin's scrollbar style is swapped out only for the filter row and must be
				// restored before the history view, or its scrollbar also disappears.
				GUIStyle backedUpVertical = GUI.skin.verticalScrollbar;

				// Strip the vertical scrollbar down to nothing
				// NOTE: We can't set it to null, because it's marked as readonly
				GUI.skin.verticalScrollbar = GUIStyle.none;

				GUILayout.EndHorizontal();

				// Show inline filters to toggle visibility of log types.
				_filterScroll = GUILayout.BeginScrollView(_filterScroll, GUILayout.ExpandHeight(false));
				GUILayout.BeginHorizontal(defaultBoxStyle);
				GUILayout.Label("Filters:", GUILayout.Width(HEADER_WIDTH));
				foreach (string type in DevCon.Instance.UsedTypes)
				{
					// When any of these change, it means we should navigate to the bottom of the window, so the user does not get lost.
					if (SortaPrefs.SetBool(GetFilterSaveString(type), GUILayout.Toggle(SortaPrefs.GetBool(GetFilterSaveString(type), CheckDefaultsToEnabled(type)), type, GUILayout.Width(HEADER_WIDTH))))
					{
						// This means a change occurred, so we need to scroll to the bottom.
						_scroll.y = float.MaxValue;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndScrollView();

				// Replace back upon exiting GUILayout.
				GUI.skin.verticalScrollbar = backedUpVertical;

				// Next column...
				GUILayout.BeginHorizontal();

				//
				// History
				//
				// https://docs.unity3d.com/ScriptReference/GUILayout.BeginVertical.html
				GUILayout.BeginVertical(defaultBoxStyle);
				// A y of float.MaxValue is clamped by the scroll view to the bottom.
				_scroll = GUILayout.BeginScrollView(_scroll);

				// No selected entry, show history.
				if (_selectedEntry == null)
				{
					foreach (DevConEntry entry in DevCon.Instance.History)
					{
						DrawEntry(entry, TimeStamps);
					}

					GUILayout.Space(8);
				}
				else
				{
					DrawEntry(_selectedEntry, true);
					if (_selectedEntry.StackTrace.IsNullOrWhitespace() == true)
					{
						GUILayout.Label("StackTrace not available.");
					}
					else
					{
						GUILayout.Label(_selectedEntry.StackTrace);
					}

					if (GUILayout.Button("Close Entry") == true)
					{
						_selectedEntry = null;
					}
				}

				GUILayout.EndScrollView();

				//
				// Input Field
				//

				// Allow input.
				// This will add text as it's being typed, similar to a standard console... which would be expected behavior I think.
				const string INPUT_FIELD_NAME = "DevConViewInput";
				GUI.SetNextControlName(INPUT_FIELD_NAME);

				var horribleBackground = new GUIStyle(GUI.skin.textField);
				horribleBackground.normal.background = _backgroundTexture;
				horribleBackground.active.background = _backgroundTexture;
				horribleBackground.focused.background = _backgroundTexture;

				// This is just a silly anti-tilde fix to make sure tilde doesn't get typed as a first/last character into our field.
				_input = GUILayout.TextField(_input, horribleBackground).Replace("`", string.Empty);
				GUI.FocusControl(INPUT_FIELD_NAME);

				GUILayout.EndVertical();

				GUILayout.EndHorizontal();

				GUILayout.EndArea();

				// To the right we write some game data about what's currently happening
				// This at least needs to be a flag, because a render specialization would override this
				if (GameData == true)
				{
					GUILayout.BeginArea(new Rect(Screen.width * 0.6f, 0, GameDataWidth, Screen.height), defaultBoxStyle);
					DrawGameData();
					GUILayout.EndArea();
				}

				//
				// Input Processing
				// 

				// ESC key check, or EVENT!!!
				bool useEvents = Event.current.type == EventType.KeyDown;
				// Key handling runs after layout so the text field already holds this frame's
				// typing before Return submits it.
				if (useEvents == true)
				{
					// ESC or ~ cancels.
					if (Event.current.keyCode == KeyCode.Escape || Event.current.keyCode == KeyCode.BackQuote)
					{
						// Goes through the virtual ToggleView so derived classes can change what
						// closing does.
						ToggleView(false);
					}
					else if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter)
					{
						AttemptInput();

						// Re-focus control on enter press. This fixes a mono bug where our input box does not retain control.
						// Existing fix is overly invasive...
						GUI.FocusControl(INPUT_FIELD_NAME);
					}
					else if (Event.current.keyCode == KeyCode.UpArrow)
					{
						// Backwards!
						_inputHistoryIndex++;

						UpdateInput();
					}
					else if (Event.current.keyCode == KeyCode.DownArrow)
					{
						// Forwads.
						_inputHistoryIndex--;

						UpdateInput();
					}
				}

				// Kind of a HACK: Always keep the focus on this control
				GUI.FocusControl(INPUT_FIELD_NAME);
			}
		}
	}
}
