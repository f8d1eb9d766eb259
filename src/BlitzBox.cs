using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One Blitz question box of one colour (or a bonus box): shows a question from BlitzDataGrabber,
/// its expression on the BlitzValues and its answers on the BlitzButtons, and shows whether the
/// chosen answer was right. Registers itself in BlitzController.Blitzes in Start, after
/// BlitzController.Awake has cleared that list, and loads its first question once its children
/// have woken and the Blitz data is loaded.
/// </summary>
public class BlitzBox : MonoBehaviour
{
	[SerializeField] BlitzCategory _mycategory; // The colour of this box; its children copy it in their Awake
	[SerializeField] bool _bonusBox; // A bonus question: answers touch the multiplier, not the Blitz round
	[SerializeField] TextMeshProUGUI _questionText; // Shows the question
	[SerializeField] List<BlitzValue> _values = new List<BlitzValue>(); // In data order: left top, left bottom, operator, right top, right bottom
	[SerializeField] GameObject _correctDisplay; // Shown after a right answer
	[SerializeField] GameObject _incorrectDisplay; // Shown after a wrong answer

	List<BlitzButton> _buttons = new List<BlitzButton>(); // The answer buttons, in hierarchy order
	BlitzBoxPolishHandler _myPolisher; // Lays out the expression, if this object has one
	BlitzStorage _currentBlitz; // The question shown now
	bool _runningAnswerDisplay; // True from an answer until the next question loads

	public BlitzCategory Mycategory
	{
		get { return _mycategory; }
	}

	public bool BonusBox
	{
		get { return _bonusBox; }
	}

	public BlitzBoxPolishHandler MyPolisher
	{
		get { return _myPolisher; }
	}

	public List<BlitzButton> Buttons
	{
		get { return _buttons; }
	}

	/// <summary>
	/// While true, BlitzButton ignores clicks.
	/// </summary>
	public bool RunningAnswerDisplay
	{
		get { return _runningAnswerDisplay; }
	}

	void Awake()
	{
		_myPolisher = GetComponent<BlitzBoxPolishHandler>();
		// Inactive ones too: a button with a blank answer hides itself.
		_buttons = new List<BlitzButton>(GetComponentsInChildren<BlitzButton>(true));
	}

	void Start()
	{
		if (!BlitzController.Blitzes.Contains(this))
		{
			BlitzController.Blitzes.Add(this);
		}

		StartCoroutine(LoadFirstBlitzWhenReady());
	}

	void OnDestroy()
	{
		BlitzController.Blitzes.Remove(this);
	}

	IEnumerator LoadFirstBlitzWhenReady()
	{
		while (!BlitzDataGrabber.ReadyToPlay)
		{
			yield return null;
		}

		// A question shown before the data was ready (none, normally) is kept.
		if (_currentBlitz == null)
		{
			LoadNewBlitz(ProblemNavigationDirection.Random);
		}
	}

	public void MarkAsCorrect()
	{
		_runningAnswerDisplay = true;
		_correctDisplay.SetActive(true);
		_incorrectDisplay.SetActive(false);
	}

	public void MarkAsIncorrect()
	{
		_runningAnswerDisplay = true;
		_correctDisplay.SetActive(false);
		_incorrectDisplay.SetActive(true);
	}

	/// <summary>
	/// Takes a question of this box's colour: random, next or previous; Exact shows the current one
	/// again (a random one when there is none yet). Clears the result and re-enables answering.
	/// </summary>
	public void LoadNewBlitz(ProblemNavigationDirection direction)
	{
		BlitzStorage blitz = null;

		switch (direction)
		{
			case ProblemNavigationDirection.Random:
				blitz = BlitzDataGrabber.GetRandomBlitzByColor(_mycategory);
				break;
			case ProblemNavigationDirection.Next:
				blitz = BlitzDataGrabber.GetNextBlitzByColor(_mycategory);
				break;
			case ProblemNavigationDirection.Previous:
				blitz = BlitzDataGrabber.GetPreviousBlitzByColor(_mycategory);
				break;
			case ProblemNavigationDirection.Exact:
				blitz = _currentBlitz ?? BlitzDataGrabber.GetRandomBlitzByColor(_mycategory);
				break;
		}

		// The grabber has already logged an empty colour.
		if (blitz == null)
		{
			return;
		}

		_currentBlitz = blitz;

		_questionText.text = blitz.Question;

		// Missing entries are blank, which hides that value.
		for (int i = 0; i < _values.Count; i++)
		{
			string value = i < blitz.Values.Count ? blitz.Values[i] : string.Empty;
			_values[i].MyValue = PrimaryModuleController.CleanUpValue(value);
		}

		string correctAnswer = blitz.CorrectAnswer == null ? null : PrimaryModuleController.CleanUpValue(blitz.CorrectAnswer);

		for (int i = 0; i < _buttons.Count; i++)
		{
			string answer = i < blitz.Answers.Count ? PrimaryModuleController.CleanUpValue(blitz.Answers[i]) : string.Empty;
			_buttons[i].Reset();
			_buttons[i].IsCorrectAnswer = answer.Length > 0 && answer == correctAnswer;
			_buttons[i].MyValue = answer;
		}

		_runningAnswerDisplay = false;
		_correctDisplay.SetActive(false);
		_incorrectDisplay.SetActive(false);

		if (_myPolisher != null)
		{
			_myPolisher.CleanBlitzBoxOnMyObject();
		}
	}
}
