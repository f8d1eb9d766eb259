using System.Collections.Generic;
using Obrebex;
using UnityEngine;

/// <summary>
/// Loads the board problems of the chosen topics from ConMan (PrimaryModule/{Category}/Problem{i},
/// each with Rows and Distractors) and hands them out at random or in order. Categories are matched
/// as BlitzDataGrabber matches them: with topics chosen, a category is loaded for every topic
/// string it contains; with none chosen, every category is loaded once.
/// </summary>
public class PrimaryModuleDataGrabber
{
	private const int GRID_ROWS = 5;
	private const int GRID_COLUMNS = 7;

	private static PrimaryModuleDataGrabber _instance;

	private List<PrimaryModuleStorage> _activeSet = new List<PrimaryModuleStorage>();
	// -1 until a problem has been handed out.
	private int _currentIndex = -1;
	private bool _readyToPlay;

	/// <summary>
	/// Made on first use; it is plain data, so it outlives scene reloads.
	/// </summary>
	public static PrimaryModuleDataGrabber Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PrimaryModuleDataGrabber();
			}

			return _instance;
		}
	}

	public bool ReadyToPlay
	{
		get { return _readyToPlay; }
	}

	/// <summary>
	/// Replaces the active set with the problems of PrimaryModuleController.Instance.GameTypes, or
	/// of every category when none is chosen, and starts again before the first problem.
	/// </summary>
	public void LoadActiveSet()
	{
		_readyToPlay = false;
		_activeSet.Clear();
		_currentIndex = -1;

		List<ProblemType> gameTypes = PrimaryModuleController.Instance.GameTypes;

		foreach (string category in ConMan.GetStringList("PrimaryModule", false))
		{
			if (gameTypes.Count > 0)
			{
				bool loaded = false;
				foreach (ProblemType type in gameTypes)
				{
					foreach (string str in type.ToLoadDataStringList())
					{
						if (!loaded && category.Contains(str))
						{
							loaded = true;
							LoadCategory(category, type);
						}
					}
				}
			}
			else
			{
				ProblemType type;
				if (TryFindType(category, out type))
				{
					LoadCategory(category, type);
				}
				else
				{
					Debug.LogWarning("No problem type loads the board category " + category + "; it is skipped.");
				}
			}
		}

		Debug.Log("Board problem count: " + _activeSet.Count);
		_readyToPlay = true;
	}

	/// <summary>
	/// A random problem, never the current one while there are two or more.
	/// </summary>
	public PrimaryModuleStorage GetNewProblemOfActiveSet()
	{
		if (!HasProblems())
		{
			return null;
		}

		int index = Random.Range(0, _activeSet.Count);
		while (index == _currentIndex && _activeSet.Count > 1)
		{
			index = Random.Range(0, _activeSet.Count);
		}

		_currentIndex = index;
		return _activeSet[_currentIndex];
	}

	/// <summary>
	/// The problem after the current one, wrapping from the last to the first. Before any problem
	/// it gives the first.
	/// </summary>
	public PrimaryModuleStorage GetNextProblemOfActiveSet()
	{
		if (!HasProblems())
		{
			return null;
		}

		_currentIndex = (_currentIndex + 1) % _activeSet.Count;
		return _activeSet[_currentIndex];
	}

	/// <summary>
	/// The problem before the current one, wrapping from the first to the last. Before any problem
	/// it gives the last.
	/// </summary>
	public PrimaryModuleStorage GetPreviousProblemOfActiveSet()
	{
		if (!HasProblems())
		{
			return null;
		}

		_currentIndex = _currentIndex <= 0 ? _activeSet.Count - 1 : _currentIndex - 1;
		return _activeSet[_currentIndex];
	}

	/// <summary>
	/// Zero-based index of the current problem in the active set, -1 before any was handed out.
	/// </summary>
	public int GetLastAccessedProblemNumber()
	{
		return _currentIndex;
	}

	private bool HasProblems()
	{
		if (_activeSet.Count <= 0)
		{
			Debug.LogError("No board problems loaded. Was LoadActiveSet called, and does the data hold the chosen topics?");
			return false;
		}

		return true;
	}

	/// <summary>
	/// The topic whose data string the category contains; the longest match wins.
	/// </summary>
	private static bool TryFindType(string category, out ProblemType found)
	{
		found = default(ProblemType);
		int bestLength = 0;

		foreach (ProblemType type in System.Enum.GetValues(typeof(ProblemType)))
		{
			foreach (string str in type.ToLoadDataStringList())
			{
				if (str.Length > bestLength && category.Contains(str))
				{
					found = type;
					bestLength = str.Length;
				}
			}
		}

		return bestLength > 0;
	}

	/// <summary>
	/// The category's list length is its problem count, counted from Problem1. Each Rows entry is
	/// one grid row of comma-separated cells; rows and cells are padded with blanks to the 5 x 7
	/// grid, so Values holds one entry per tile in row order.
	/// </summary>
	private void LoadCategory(string category, ProblemType type)
	{
		int count = ConMan.GetStringList("PrimaryModule/" + category, false).Count;

		for (int i = 1; i <= count; i++)
		{
			string accessor = "PrimaryModule/" + category + "/Problem" + i;
			List<string> rows = ConMan.GetStringList(accessor + "/Rows", false);
			List<string> distractors = ConMan.GetStringList(accessor + "/Distractors", false);

			if (rows.Count > GRID_ROWS)
			{
				Debug.LogWarning(accessor + " has " + rows.Count + " rows; only the first " + GRID_ROWS + " fit the grid.");
			}

			List<string> values = new List<string>();
			for (int r = 0; r < GRID_ROWS; r++)
			{
				string[] cells = r < rows.Count ? rows[r].Split(',') : new string[0];

				if (cells.Length > GRID_COLUMNS)
				{
					Debug.LogWarning(accessor + " row " + (r + 1) + " has " + cells.Length + " cells; only the first " + GRID_COLUMNS + " fit the grid.");
				}

				for (int c = 0; c < GRID_COLUMNS; c++)
				{
					values.Add(c < cells.Length ? cells[c] : string.Empty);
				}
			}

			_activeSet.Add(new PrimaryModuleStorage(type, values, distractors));
		}
	}
}
