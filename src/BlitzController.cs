using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Runs the Blitz round: picks a four-colour order, shows the prompt, scores answers against that
/// order and returns after four answers. Instance points to the last one awakened.
/// </summary>
public class BlitzController : MonoBehaviour
{
	const float PANEL_POPUP_DURATION = 8f; // The amount of time to display the panel prompting the user to play "Blitz"

	static BlitzController _instance; // Reference to THE INSTANCE

    [SerializeField] GameObject _blitzPopupPanel; // The panel that is popped up when Blitz appears
    [SerializeField] Sprite _blueBlitzSprite; // The blue Blitz uhhh image
	[SerializeField] Sprite _redBlitzSprite; // The red blitz image (rather, its sprite)
	[SerializeField] Sprite _greenBlitzSprite; // The green Blitz sprite
	[SerializeField] Sprite _purpleBlitzSprite; // The purple Blitz sprite
	[SerializeField] List<Image> _blitzOrderImages; // A reference to all the images on screen displaying the order the colors should be answered in
	[SerializeField] Image _blitzPromptTimer;   // The image that shrinks while the Blitz prompt is displayed

	int _answeredBlitzes = 0; // The amount of Blitzes the user has answered so far

	List<BlitzCategory> _currentBlitzOrder = new List<BlitzCategory>(); // Horribly named list. Contains the order the colors appear
	bool _showingBlitzPrompt; // True while showing the popup that leads into the Blitz sequence
	bool _returningFromBlitz;   // True while waiting to return from a Blitz sequence

	public static BlitzController Instance
	{
		get { return _instance; }
	}


	/// <summary>
	/// Static, so it outlives scene reloads; Awake clears it so boxes from an earlier load don't
	/// stay registered.
	/// </summary>
	static List<BlitzBox> _blitzes = new List<BlitzBox>(); // A global static list containing all instances of the BlitzBox class

	public static List<BlitzBox> Blitzes
    {
		get { return _blitzes; }
		set { _blitzes = value; }
    }

	public bool CanAnswerQuestions
    {
		get
        {
			// Only blocked during the one-second return delay; answers made while the prompt is
			// showing are still accepted.
			if(_returningFromBlitz)
            {
				return false;
            }
			return true;
        }
    }

	/// <summary>
	/// Prompts the player to play the "Blitz" game.
	/// </summary>
	public void PromptBlitz()
	{
		// Started by name so SkipBlitzPrompt can stop it by name.
		StartCoroutine("BlitzStart");
	}

	/// <summary>
	/// Starts the blitz period
	/// </summary>
	/// <returns></returns>
	System.Collections.IEnumerator BlitzStart()
    {
        // Queue up our blitz images and their order
        GenerateNewBlitzOrder();
        _answeredBlitzes = 0;
	    
        // Apply the appropriate sprites to the images
        int imageIndex = 0;
        foreach(BlitzCategory cat in _currentBlitzOrder)
        {
            // If fewer images exist than colours, the extra colours are still used for scoring but
            // not shown.
            if (imageIndex >= _blitzOrderImages.Count)
            {
                break;
            }
            switch (cat)
            {
                case BlitzCategory.Blue:
                    _blitzOrderImages[imageIndex].sprite = _blueBlitzSprite;
                    break;
                
                case BlitzCategory.Green:
                    _blitzOrderImages[imageIndex].sprite = _greenBlitzSprite;
                    break;
                
                case BlitzCategory.Red:
                    _blitzOrderImages[imageIndex].sprite = _redBlitzSprite;
                    break;
                
                case BlitzCategory.Purple:
                    _blitzOrderImages[imageIndex].sprite = _purpleBlitzSprite;
                    break;
            }

	        imageIndex++;
		}

        // Pop up the panel
        _blitzPopupPanel.SetActive(true);
        _showingBlitzPrompt = true;
        // The main timer is paused while the prompt is up, so the 8 seconds it shows aren't taken
        // from the player.
        PrimaryModuleController.Instance.TimerPaused = true;
        AudioMan.Play("UIFliesIn");
        
        // Shrink timer on the image
		float timer = 0f;
		while(timer < PANEL_POPUP_DURATION)
        {

            yield return null;
			timer += Time.deltaTime;
			// Fill goes from 1 to 0 across PANEL_POPUP_DURATION; at 2 s of 8 it is 0.75.
			_blitzPromptTimer.fillAmount = 1 - Mathf.InverseLerp(0, PANEL_POPUP_DURATION, timer);
        }
	    
        // Close the panel
	    _blitzPopupPanel.SetActive(false);
	    _showingBlitzPrompt = false;
	    AudioMan.Play("UIFliesOut");
	    PrimaryModuleController.Instance.TimerPaused = false;

        // Slide the main panel over
        PrimaryModuleController.Instance.MoveMainPanelToBlitz();
    }

	/// <summary>
	/// Skips the blitz prompt by toggling off the panel, stop coroutine, run regular start logic for the Blitz event
	/// </summary>
	public void SkipBlitzPrompt()
    {
		// Without this guard, calling it after the prompt closed would run MoveMainPanelToBlitz a
		// second time.
		if (_showingBlitzPrompt)
			{
			StopCoroutine("BlitzStart");

			_blitzPopupPanel.SetActive(false);
			_showingBlitzPrompt = false;
			AudioMan.Play("UIFliesOut");
			PrimaryModuleController.Instance.TimerPaused = false;
	    
			PrimaryModuleController.Instance.MoveMainPanelToBlitz();
			}
	}

	void Awake()
	{
		_instance = this;
        _blitzes.Clear(); // Clear out the list of blitzes when the class is instantiated to prevent duplicates upon general resets.
	}

	void GenerateNewBlitzOrder()
    {
        _currentBlitzOrder.Clear(); // First of all reset the order to make sure this method works if run more than once
		
		for (int a = 0; a < 4; a++)
		{
            // Colours are drawn independently, so repeats are possible. The range covers every
            // enum name, which assumes the values run 0..n-1 without gaps.
            _currentBlitzOrder.Add((BlitzCategory) Random.Range(0, System.Enum.GetNames(typeof(BlitzCategory)).Length));
        } // Blitz categories are handled as enums
	}

	/// <summary>
	/// Answers the current question. ("The user is doing this")
	/// </summary>
	/// <param name="correctAnswer"> true if the chosen answer was correct</param>
	/// <param name="box"> The answer box </param>
	public void AnswerQuestion(bool correctAnswer, BlitzBox box)
    {
        if(correctAnswer)
        {
			Debug.Log(_currentBlitzOrder.Count + " " + _answeredBlitzes);
			if (PrimaryModuleController.Instance.DebugMode)
			{
				PrimaryModuleController.Instance.ModifyTimerLengthBy("Correct Answer", 10f, "Correct Color", 5f);
				AudioMan.Play("AnswerCorrect");
			}
			else if (_currentBlitzOrder != null && _currentBlitzOrder.Count > 0 && _currentBlitzOrder[_answeredBlitzes] == box.Mycategory)
            {
                    PrimaryModuleController.Instance.ModifyTimerLengthBy("Correct Answer", 10f, "Correct Color", 5f);
                AudioMan.Play("AnswerCorrect");
            }
            else
            {
                    PrimaryModuleController.Instance.ModifyTimerLengthBy("Correct Answer", 10f, string.Empty);
                AudioMan.Play("AnswerCorrectWrongOrder");
            }
            StartCoroutine("CorrectAnswerRoutine", box);
        }
        else
        {
            // A wrong answer adds 0 seconds but is still recorded under its label.
            PrimaryModuleController.Instance.ModifyTimerLengthBy("Incorrect Answer", 0f, string.Empty);
            AudioMan.Play("AnswerIncorrect");
            StartCoroutine("IncorrectAnswerRoutine", box);
        }
    }

	/// <summary>
	/// The same as AnswerQuestion, but for bonus equations. Bonus equations tick down the multiplier, not the timer.
	/// </summary>
	/// <param name="correctAnswer"> If true, the bonus was answered correctly </param>
	/// <param name="box"> Reference to the BlitzBox that was attempted </param>
	public void AnswerBonusQuestion(bool correctAnswer, BlitzBox box)
	{
		if (correctAnswer)
		{
			AudioMan.Play("AnswerCorrect");
			StartCoroutine("CorrectAnswerRoutine", box);
		}
		else
		{
			// Bonus answers never change the timer or _answeredBlitzes; only a miss has an effect,
			// resetting the multiplier.
			ScoreController.Instance.ResetMultiplier();
			AudioMan.Play("AnswerIncorrect");
			StartCoroutine("IncorrectAnswerRoutine", box);
		}
	}

	/// <summary>
    /// Marks a question as correct and loads the new question onto the correct box.
    /// </summary>
    /// <param name="boxer"> The box the player interacted with</param>
    /// <returns></returns>
    System.Collections.IEnumerator CorrectAnswerRoutine(BlitzBox boxer)
    {
        // Look at each blitz box and change appropriately
        foreach(BlitzBox box in Blitzes)
        {
            // When we get to the box which was clicked....
            if(box == boxer)
            {
                box.MarkAsCorrect();
				foreach (BlitzButton answer in box.Buttons)
				{
					answer.NonChosenAnswerFade();
				}
			}
		}
	    
		// If we're not running a bonus equation, we add to the counter of blitzes answered. Otherwise, we don't need to track this.
	    if (!boxer.BonusBox)
	    {
			_answeredBlitzes++;
		    // Debug mode never leaves Blitz, so boxes can be practised without limit.
		    if (_answeredBlitzes >= 4 && !PrimaryModuleController.Instance.DebugMode)
            {
				// We've answered all four and we should return from Blitz mode!
				AchievementManager.Instance.CheckBlitzAnswers(_answeredBlitzes);
		        ReturnFromBlitz();
            }
	    }
	    
		// Leaves the gold result visible for 2 seconds before the box loads a new problem.
		yield return new WaitForSeconds(2f);

		// Look at each box again and change the expression value and interactibility when appropriate
		foreach (BlitzBox box in Blitzes)
		{
			// When we get to the box which was clicked....
			if (box == boxer)
			{
				// If we are in debug mode, ignore the random spacings
				if(PrimaryModuleController.Instance.DebugMode)
                {
					box.LoadNewBlitz(ProblemNavigationDirection.Next);
                }
				else
                {
					box.LoadNewBlitz(ProblemNavigationDirection.Random);
                }
			}
		}
    }

	/// <summary>
	/// Marks a question as incorrect and loads the new question onto the correct box
	/// </summary>
	/// <param name="boxer"> The BlitzBox the player interacted with </param>
	/// <returns></returns>
	System.Collections.IEnumerator IncorrectAnswerRoutine(BlitzBox boxer)
    {
		// Look at each blitz box and change appropriately
		foreach (BlitzBox box in Blitzes)
	    {
			// When we get to the box which was clicked....
			if (box == boxer)
			{
				box.MarkAsIncorrect();
				foreach (BlitzButton answer in box.Buttons)
				{
					answer.NonChosenAnswerFade();
				}
			}
		}
	    
	    // Incorrect Blitz answers count towards blitz answers; bonus answers never do (see AnswerBonusQuestion).
	    if (!boxer.BonusBox)
	    {
		    _answeredBlitzes++;
		    if (_answeredBlitzes >= 4 && !PrimaryModuleController.Instance.DebugMode)
		    {
			    // We've answered all four and we should return from Blitz mode!
			    ReturnFromBlitz();
		    }
	    }

	    yield return new WaitForSeconds(2f);

		// Look at each box again and change the expression value, sprite, interactibility when appropriate
		foreach (BlitzBox box in Blitzes)
		{
			// When we get to the box which was clicked....
			if (box == boxer)
			{
				// If we are in debug mode, ignore the random spacings
				if (PrimaryModuleController.Instance.DebugMode)
				{
					box.LoadNewBlitz(ProblemNavigationDirection.Next);
				}
				else
				{
					box.LoadNewBlitz(ProblemNavigationDirection.Random);
				}
			}

		}
    }

	/// <summary>
	/// Returns from a Blitz sequence
	/// </summary>
	void ReturnFromBlitz()
    {
		_answeredBlitzes = 0;
		StartCoroutine(BlitzReturnDelay());
	}

	/// <summary>
	/// _returningFromBlitz blocks answers for this 1 second, so late clicks cannot count toward the
	/// next round.
	/// </summary>
	System.Collections.IEnumerator BlitzReturnDelay()
    {
		_returningFromBlitz = true;
		yield return new WaitForSeconds(1f);
		PrimaryModuleController.Instance.ReturnFromBlitz();
		_returningFromBlitz = false;
    }

	/// <summary>
	/// Reloads all active BlitzBoxes.
	/// </summary>
	public void ReloadAllBlitzBoxes(ProblemNavigationDirection direction = ProblemNavigationDirection.Exact)
	{
		foreach (BlitzBox box in Blitzes)
		{
			// activeSelf ignores the parents' state, so a box inside an inactive parent is still
			// reloaded.
			if (box.gameObject.activeSelf)
			{
				box.LoadNewBlitz(direction);
			}
		}
	}

	void Update()
	{
		// Pressing 9 reloads every active box with a random problem
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			ReloadAllBlitzBoxes(ProblemNavigationDirection.Random);
		}
	}


}
