using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zennotix;

/// <summary>
/// Keeps the score, its multiplier and the play counters, shows them, and fills in the game-over
/// panel. The multiplier starts at 1, grows by one with each locked row and drops back to 1 on a
/// wrong bonus answer.
/// </summary>
public class ScoreController : MonoBehaviour
{
	[SerializeField] int _slotLockedPoints = 10; // Points for a tile locked into its slot, times the multiplier
	[SerializeField] int _rowLockedPoints = 50; // Points for a locked row, times the multiplier
	[SerializeField] Text _scoreText; // The running score
	[SerializeField] Text _multiplierText; // The multiplier, as "x2"
	[SerializeField] Text _finalScoreText; // Game-over panel: the final score
	[SerializeField] Text _roundsPlayedText; // Game-over panel: problems loaded
	[SerializeField] Text _tilesMovedText; // Game-over panel: tiles dragged
	[SerializeField] List<GameOverCategoryController> _categoryResults = new List<GameOverCategoryController>(); // Game-over panel: one per topic

	static ScoreController _instance;

	int _score;
	int _multiplier = 1;
	int _roundsPlayed;
	int _tilesMoved;

	/// <summary>
	/// Falls back to a scene search if used before Awake.
	/// </summary>
	public static ScoreController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ScoreController>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Problems loaded this game (PrimaryModuleController counts every load).
	/// </summary>
	public int RoundsPlayed
	{
		get { return _roundsPlayed; }
		set { _roundsPlayed = value; }
	}

	/// <summary>
	/// Tile drags ended this game.
	/// </summary>
	public int TilesMoved
	{
		get { return _tilesMoved; }
		set { _tilesMoved = value; }
	}

	void Awake()
	{
		_instance = this;
		ShowScore();
	}

	/// <summary>
	/// Adds the points of that kind times the multiplier; a locked row then raises the multiplier
	/// by one.
	/// </summary>
	public void ModifyScore(ScoringType type)
	{
		switch (type)
		{
			case ScoringType.SlotLocked:
				_score += _slotLockedPoints * _multiplier;
				break;
			case ScoringType.RowLocked:
				_score += _rowLockedPoints * _multiplier;
				_multiplier++;
				break;
		}

		ShowScore();
	}

	public void ResetMultiplier()
	{
		_multiplier = 1;
		ShowScore();
	}

	/// <summary>
	/// Shows the final score and counters, each played topic's share of the problems played in
	/// percent, and reports the final score to the game centre (which ignores it when nobody has
	/// signed in).
	/// </summary>
	public void GameOverLogic()
	{
		_finalScoreText.text = _score.ToString();
		_roundsPlayedText.text = _roundsPlayed.ToString();
		_tilesMovedText.text = _tilesMoved.ToString();

		Stack<PrimaryModuleStorage> played = PrimaryModuleController.Instance.PlayedProblems;
		if (played.Count > 0)
		{
			foreach (GameOverCategoryController result in _categoryResults)
			{
				int count = 0;
				foreach (PrimaryModuleStorage problem in played)
				{
					if (problem != null && problem.MyType == result.MyType)
					{
						count++;
					}
				}

				if (count > 0)
				{
					result.DisplayPercentage(Mathf.RoundToInt(count * 100f / played.Count));
				}
			}
		}

		ZennotixManager.Instance().ReportFinalScore(_score);
	}

	void ShowScore()
	{
		_scoreText.text = _score.ToString();
		_multiplierText.text = "x" + _multiplier;
	}
}
