using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands: what a person does to the running game (clicks, drags, keys, waits) and
/// what they see of it (show). Run returns the text to print.
/// </summary>
public class Commands
{
	/// <summary>
	/// Frames run after each command, so its effects show.
	/// </summary>
	public int FramesAfter = 3;

	public bool Quit { get; private set; }

	public string Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return "";
		}
		int space = line.IndexOf(' ');
		string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string result;
		try
		{
			switch (verb)
			{
				case "show": return Show(rest);
				case "press": result = Press(rest); break;
				case "type": result = Type(rest); break;
				case "drag": result = Drag(rest); break;
				case "key": result = Key(rest); break;
				case "write": result = Write(rest); break;
				case "wait": result = Wait(rest); break;
				case "menu": result = Menu(rest); break;
				case "quit":
					EngineHost.Quit();
					Quit = true;
					return "Bye.";
				default:
					return "Unknown command '" + verb + "'. Commands: show [NAME], press NAME, type NAME TEXT, drag TILE TARGET|none, key KEY..., write TEXT, wait SECONDS, menu NAME ITEM, quit.";
			}
		}
		catch (Exception e)
		{
			Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Debug.LogException(inner);
			result = "Error: " + inner.GetType().Name + ": " + inner.Message;
		}
		Frames(FramesAfter);
		if (EngineHost.QuitRequested)
		{
			EngineHost.Quit();
			Quit = true;
			result += " The game quit.";
		}
		return result;
	}

	/// <summary>
	/// Runs frames; each takes at least a millisecond of real time, so that answers from the
	/// game-centre server (which arrive in real time) come in while game time passes.
	/// </summary>
	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Step();
			Thread.Sleep(1);
		}
	}

	string Press(string name)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			return "No object named '" + name + "'.";
		}
		Button button = go.GetComponent<Button>();
		if (button == null)
		{
			return go.name + " is not a button.";
		}
		if (!go.activeInHierarchy || !OnScreen(go))
		{
			return go.name + " is not shown.";
		}
		if (!button.enabled || !button.IsInteractable() || !Blocks(go))
		{
			return go.name + " does not respond.";
		}
		button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
		return "Pressed " + go.name + ".";
	}

	string Type(string rest)
	{
		string name, text;
		if (!Split(rest, (n, t) => Find(n) != null && Find(n).GetComponent<InputField>() != null, out name, out text))
		{
			return "Usage: type FIELD TEXT (no input field named so).";
		}
		GameObject go = Find(name);
		if (!go.activeInHierarchy)
		{
			return go.name + " is not shown.";
		}
		go.GetComponent<InputField>().text = text;
		return "Typed '" + text + "' into " + go.name + ".";
	}

	/// <summary>
	/// Begins a drag on the tile, drags it over the target, drops it there and ends the drag, as the
	/// event system does: the drop goes to what the pointer is over that takes raycasts.
	/// </summary>
	string Drag(string rest)
	{
		string tileName, targetName;
		if (!Split(rest, (n, t) => Find(n) != null && Find(n).GetComponent<IBeginDragHandler>() != null
			&& (t.Equals("none", StringComparison.OrdinalIgnoreCase) || Find(t) != null), out tileName, out targetName))
		{
			return "Usage: drag TILE TARGET (a slot, a tile or none).";
		}
		GameObject tile = Find(tileName);
		GameObject target = targetName.Equals("none", StringComparison.OrdinalIgnoreCase) ? null : Find(targetName);
		if (!tile.activeInHierarchy || !OnScreen(tile))
		{
			return tile.name + " is not shown.";
		}
		if (!Blocks(tile))
		{
			return tile.name + " cannot be picked up.";
		}
		if (target != null && (!target.activeInHierarchy || !OnScreen(target)))
		{
			return target.name + " is not shown.";
		}

		PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
		EngineHost.SetMousePosition(tile.transform.position);
		Execute<IBeginDragHandler>(tile, h => h.OnBeginDrag(data));
		Frames(1);
		EngineHost.SetMousePosition(target != null ? target.transform.position : new Vector3(0, -700, 0));
		Execute<IDragHandler>(tile, h => h.OnDrag(data));
		Frames(1);
		// The dragged tile is under the pointer: it takes the drop unless it stopped blocking
		// raycasts. Otherwise the first object from the target up that takes raycasts is hit, and
		// the drop goes to the first drop handler from there up.
		GameObject hit = Blocks(tile) ? tile : target;
		while (hit != null && !Blocks(hit))
		{
			hit = Parent(hit);
		}
		while (hit != null && hit.GetComponent<IDropHandler>() == null)
		{
			hit = Parent(hit);
		}
		if (hit != null)
		{
			Execute<IDropHandler>(hit, h => h.OnDrop(data));
		}
		Execute<IEndDragHandler>(tile, h => h.OnEndDrag(data));
		return "Dragged " + tile.name + " to " + (target == null ? "the background" : target.name) + ": " + Where(tile) + ".";
	}

	static GameObject Parent(GameObject go)
	{
		return go.transform.parent == null ? null : go.transform.parent.gameObject;
	}

	static string Where(GameObject tile)
	{
		EquationValue value = tile.GetComponent<EquationValue>();
		if (tile.transform.parent == BackgroundBank.Instance.transform)
		{
			return "it lies on the background";
		}
		if (value != null && value.MyCurrentSlot)
		{
			return "it sits in " + value.MyCurrentSlot.name + (value.Locked ? ", locked gold" : "");
		}
		return "it is under " + tile.transform.parent.name;
	}

	/// <summary>
	/// Sends the event to every handler on the object; as in Unity, a handler's exception is
	/// logged and does not stop the rest of the gesture.
	/// </summary>
	static void Execute<T>(GameObject go, Action<T> call) where T : class
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is T handler)
			{
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	string Key(string rest)
	{
		List<KeyCode> keys = new List<KeyCode>();
		foreach (string word in rest.Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries))
		{
			KeyCode key;
			if (!ParseKey(word, out key))
			{
				return "Unknown key '" + word + "' (use KeyCode names, e.g. Z, Alpha9, Equals, Shift+P).";
			}
			keys.Add(key);
		}
		if (keys.Count == 0)
		{
			return "Usage: key KEY [KEY...]";
		}
		EngineHost.HoldKeys(keys.ToArray());
		// The frame the keys are down, then the frame they come up.
		Frames(2);
		return "Pressed " + string.Join("+", keys) + ".";
	}

	static bool ParseKey(string word, out KeyCode key)
	{
		Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Shift", KeyCode.LeftShift }, { "Ctrl", KeyCode.LeftControl }, { "Alt", KeyCode.LeftAlt },
			{ "=", KeyCode.Equals }, { ".", KeyCode.Period }, { ",", KeyCode.Comma }, { ";", KeyCode.Semicolon },
			{ "`", KeyCode.BackQuote }, { "Enter", KeyCode.Return }, { "Esc", KeyCode.Escape },
			{ "Up", KeyCode.UpArrow }, { "Down", KeyCode.DownArrow }, { "Left", KeyCode.LeftArrow }, { "Right", KeyCode.RightArrow },
		};
		if (names.TryGetValue(word, out key))
		{
			return true;
		}
		if (word.Length == 1 && char.IsDigit(word[0]))
		{
			word = "Alpha" + word;
		}
		return Enum.TryParse(word, true, out key) && !int.TryParse(word, out _);
	}

	string Write(string text)
	{
		EngineHost.TypeCharacters(text);
		Frames(1);
		return "Wrote '" + text + "'.";
	}

	string Wait(string rest)
	{
		float seconds;
		if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
		{
			return "Usage: wait SECONDS";
		}
		Frames(Mathf.CeilToInt(seconds / EngineHost.FrameStep));
		return "Waited " + seconds + " s (game time " + Time.time.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s).";
	}

	/// <summary>
	/// Runs a [ContextMenu] item of a component on the object, as the inspector would.
	/// </summary>
	string Menu(string rest)
	{
		string name, item;
		Component owner = null;
		if (!Split(rest, (n, i) => Find(n) != null && ContextMethod(Find(n), i, out owner) != null, out name, out item))
		{
			return "Usage: menu NAME ITEM (no such context menu item).";
		}
		ContextMethod(owner.gameObject, item, out owner).Invoke(owner, null);
		return "Ran '" + item + "' of " + owner.GetType().Name + " on " + owner.name + ".";
	}

	static MethodInfo ContextMethod(GameObject go, string item, out Component owner)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			for (System.Type type = c.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ContextMenu menu = m.GetCustomAttribute<ContextMenu>();
					if (menu != null && string.Equals(menu.menuItem, item, StringComparison.OrdinalIgnoreCase))
					{
						owner = c;
						return m;
					}
				}
			}
		}
		owner = null;
		return null;
	}

	/// <summary>
	/// Splits "NAME REST" where NAME may hold spaces: the longest name that fits wins.
	/// </summary>
	static bool Split(string text, Func<string, string, bool> fits, out string name, out string rest)
	{
		for (int i = text.Length; i > 0; i--)
		{
			if (i < text.Length && text[i] != ' ')
			{
				continue;
			}
			name = text.Substring(0, i).Trim();
			rest = i < text.Length ? text.Substring(i + 1).Trim() : "";
			if (fits(name, rest))
			{
				return true;
			}
		}
		name = rest = null;
		return false;
	}

	static IEnumerable<GameObject> All()
	{
		foreach (GameObject root in EngineHost.RootObjects())
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				yield return t.gameObject;
			}
		}
	}

	/// <summary>
	/// The object of that name (any case), preferring one that is shown.
	/// </summary>
	public static GameObject Find(string name)
	{
		GameObject hidden = null;
		foreach (GameObject go in All())
		{
			if (string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
			{
				if (go.activeInHierarchy && OnScreen(go))
				{
					return go;
				}
				if (hidden == null)
				{
					hidden = go;
				}
			}
		}
		return hidden;
	}

	/// <summary>
	/// Whether the event system's raycast stops at this object: it is shown, has an enabled image
	/// that is a raycast target, and no CanvasGroup above it turns raycasts off.
	/// </summary>
	static bool Blocks(GameObject go)
	{
		Image image = go.GetComponent<Image>();
		if (!go.activeInHierarchy || image == null || !image.enabled || !image.raycastTarget)
		{
			return false;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.blocksRaycasts)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Panels moved far away (the bonus container, the Blitz boxes while the board shows) are off
	/// the screen.
	/// </summary>
	static bool OnScreen(GameObject go)
	{
		Vector3 p = go.transform.position;
		return Mathf.Abs(p.x) < 2000 && Mathf.Abs(p.y) < 1000;
	}

	/// <summary>
	/// The shown objects, indented, with what a person sees of each, then the IMGUI text.
	/// </summary>
	string Show(string name)
	{
		StringBuilder sb = new StringBuilder();
		if (name.Length > 0)
		{
			GameObject go = Find(name);
			if (go == null)
			{
				return "No object named '" + name + "'.";
			}
			if (!go.activeInHierarchy)
			{
				return go.name + " is not shown.";
			}
			Write(sb, go, 0);
		}
		else
		{
			sb.AppendLine("Time " + Time.time.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s");
			foreach (GameObject root in EngineHost.RootObjects())
			{
				Write(sb, root, 0);
			}
		}
		string gui = EngineHost.GuiText;
		if (!string.IsNullOrEmpty(gui))
		{
			sb.AppendLine("GUI:");
			foreach (string line in gui.Split('\n'))
			{
				sb.AppendLine("  " + line.TrimEnd('\r'));
			}
		}
		return sb.ToString().TrimEnd();
	}

	static bool Write(StringBuilder sb, GameObject go, int depth)
	{
		if (!go.activeSelf)
		{
			return false;
		}
		// An object moved off the screen shows nothing itself, but a child may be moved back on.
		bool onScreen = OnScreen(go);
		string parts = onScreen ? Describe(go) : "";
		if (parts == null)
		{
			return false;
		}
		int start = sb.Length;
		sb.Append(' ', depth * 2).Append(go.name).Append(parts).AppendLine();
		if (onScreen && Collapsed(go))
		{
			return true;
		}
		bool any = onScreen && parts.Length > 0;
		foreach (Transform child in go.transform)
		{
			any |= Write(sb, child.gameObject, depth + 1);
		}
		if (!any)
		{
			sb.Length = start;
		}
		return any;
	}

	static bool Collapsed(GameObject go)
	{
		return go.GetComponent<Button>() || go.GetComponent<EquationSlot>() || go.GetComponent<EquationValue>()
			|| go.GetComponent<BlitzValue>() || go.GetComponent<InputField>();
	}

	/// <summary>
	/// What shows of one object, after its name; null when nothing of it shows.
	/// </summary>
	static string Describe(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		EquationSlot slot = go.GetComponent<EquationSlot>();
		EquationValue tile = go.GetComponent<EquationValue>();
		InputField field = go.GetComponent<InputField>();
		if (slot != null)
		{
			List<string> tiles = new List<string>();
			foreach (EquationValue v in go.GetComponentsInChildren<EquationValue>())
			{
				tiles.Add(v.name + TileText(v));
			}
			if (!ImageText(go, sb) && tiles.Count == 0)
			{
				return null;
			}
			sb.Append(": ").Append(tiles.Count > 0 ? string.Join(", ", tiles) : slot.IsFiller ? "no tile here" : "empty");
			return sb.ToString();
		}
		if (tile != null)
		{
			return TileText(tile);
		}
		if (field != null)
		{
			return " input '" + field.text + "'";
		}
		if (go.GetComponent<Button>() != null)
		{
			sb.Append(" button");
			if (!go.GetComponent<Button>().enabled)
			{
				sb.Append(" (disabled)");
			}
		}
		ImageText(go, sb);
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null && audio.volume == 0f)
		{
			sb.Append(" (sound muted)");
		}
		Text text = go.GetComponent<Text>();
		if (text != null && text.enabled && text.text.Length > 0)
		{
			sb.Append(" \"").Append(Plain(text.text)).Append('"');
		}
		TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
		if (tmp != null && tmp.enabled && tmp.text.Length > 0)
		{
			sb.Append(" \"").Append(Plain(tmp.text)).Append('"');
		}
		if (Collapsed(go))
		{
			foreach (Text t in go.GetComponentsInChildren<Text>())
			{
				if (t.gameObject != go && t.enabled && t.text.Length > 0)
				{
					sb.Append(" \"").Append(Plain(t.text)).Append('"');
				}
			}
			foreach (TextMeshProUGUI t in go.GetComponentsInChildren<TextMeshProUGUI>())
			{
				if (t.gameObject != go && t.enabled && t.text.Length > 0)
				{
					sb.Append(" \"").Append(Plain(t.text)).Append('"');
				}
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// The image's sprite, colour when not white, fill when filled, "off" when disabled.
	/// </summary>
	static bool ImageText(GameObject go, StringBuilder sb)
	{
		Image image = go.GetComponent<Image>();
		if (image == null)
		{
			return false;
		}
		if (!image.enabled)
		{
			return false;
		}
		if (image.sprite != null)
		{
			string sprite = image.sprite.name;
			sb.Append(" [").Append(sprite.Length > 0 ? sprite : "picture " + image.sprite.rect.width + "x" + image.sprite.rect.height).Append(']');
		}
		if (image.color != Color.white)
		{
			sb.Append(' ').Append(ColorName(image.color));
		}
		if (image.fillAmount < 1f)
		{
			sb.Append(" fill ").Append(image.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		}
		return true;
	}

	static string ColorName(Color c)
	{
		if (c == Color.red) return "red";
		if (c == Color.yellow) return "yellow";
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
	}

	/// <summary>
	/// A tile as seen: its term (fraction as a/b, radical as √), "gold" when locked.
	/// </summary>
	static string TileText(EquationValue tile)
	{
		Transform t = tile.transform;
		string text = "";
		Transform fraction = Child(t, "Fraction");
		Transform radical = Child(t, "Radical");
		if (fraction != null && fraction.gameObject.activeSelf)
		{
			text = Tmp(fraction, "Pre") + "(" + Tmp(fraction, "Numerator") + ")/(" + Tmp(fraction, "Denominator") + ")" + Tmp(fraction, "Post");
		}
		else if (radical != null && radical.gameObject.activeSelf)
		{
			text = Tmp(radical, "Pre") + "√(" + Tmp(radical, "Radicand") + ")" + Tmp(radical, "Post");
		}
		else
		{
			foreach (string sign in new[] { "=", "<", ">", "≤", "≥" })
			{
				Image image = Child(t, sign) != null ? Child(t, sign).GetComponent<Image>() : null;
				if (image != null && image.enabled)
				{
					text = sign;
				}
			}
			if (text.Length == 0)
			{
				text = Tmp(t, "Text");
			}
		}
		Animator animator = tile.GetComponent<Animator>();
		bool hidden = animator != null && animator.enabled && animator.GetCurrentAnimatorStateInfo(0).IsName("Hide");
		Transform snooze = Child(t, "Snooze");
		bool snoozing = snooze != null && snooze.gameObject.activeSelf;
		return " \"" + text + "\"" + (tile.Locked ? " gold" : "") + (hidden ? " (hidden)" : "") + (snoozing ? " (snoozing)" : "");
	}

	static string Tmp(Transform parent, string child)
	{
		Transform t = Child(parent, child);
		TextMeshProUGUI tmp = t != null ? t.GetComponent<TextMeshProUGUI>() : null;
		return tmp != null && t.gameObject.activeSelf && tmp.enabled ? Plain(tmp.text) : "";
	}

	static Transform Child(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Rich text as one plain line: superscripts as ^(..), subscripts as _(..), other tags dropped
	/// (only well-formed tags, as Unity's rich text: "x < 5" keeps its sign).
	/// </summary>
	static string Plain(string text)
	{
		text = text.Replace("\r", "").Replace("\n", " / ");
		text = Regex.Replace(text, "<sup>(.*?)</sup>", "^($1)");
		text = Regex.Replace(text, "<sub>(.*?)</sub>", "_($1)");
		return Regex.Replace(text, "</?[a-z]+(=[^<>]*)?>", "");
	}
}
