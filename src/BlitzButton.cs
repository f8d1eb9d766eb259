using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Obrebex;

/// <summary>
/// One answer tile inside a BlitzBox. It reports clicks to BlitzController and shows gold, gray or
/// faded states.
/// </summary>
public class BlitzButton : MonoBehaviour

{
    [SerializeField] Sprite _originalSprite; // The original sprite of this object
    [SerializeField] Sprite _graySprite; // The gray sprite of this object after being incorrect
    [SerializeField] Sprite _goldSprite; // The gold sprite of this object after being correct
    [SerializeField] bool _isLargeTile; // If true, this tile can trigger celebratory animations
    [SerializeField] Animator _myEffectsAnimator; // The animator that controls this Blitz tile's celebratory animations

    bool _isCorrectAnswer; // This is the correct answer among all other answers
    BlitzCategory _category; // The color category of this object
    TextMeshProUGUI _myText; // Reference to this object's text
    string _myValue; // This object's value that will be set
    Image _myImage; // A reference to this object's image
    BlitzBox _myBox; // The box this button is a child of
    bool _chosen; // If true, this value has been selected already and will not be changed to gray sprite upon correct answer

    /// <summary>
    /// Must sit under a BlitzBox whose category is already set when this Awake runs, otherwise the
    /// parent lookup or category copy fails.
    /// </summary>
    void Awake()
    {
        _myText = GetComponentInChildren<TextMeshProUGUI>();
        _myBox = GetComponentInParent<BlitzBox>();
        _myImage = GetComponent<Image>();
        _category = _myBox.Mycategory;
    }

    public bool IsCorrectAnswer
    {
        get { return _isCorrectAnswer; }
        set { _isCorrectAnswer = value; }
    }

    public BlitzCategory Category
    {
        get { return _category; }
        set { _category = value; }
    }

    public string MyValue
    {
        get { return _myValue; }
        // Setting the value also decides visibility, so an empty value hides the tile rather than
        // showing a blank one.
        set
        {
            _myValue = value;
            _myText.text = _myValue;
            // The text is assigned before the check, so a hidden tile keeps the blank string until
            // it is next set.
            if (_myValue.IsNullOrWhitespace())
            {
                // Null or whitespace values (which should not occur) are turned off. Otherwise, they're active.
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }

    public Image MyImage
    {
        get { return _myImage; }
        set { _myImage = value; }
    }

    public void OnClick()
    {
        // Ignored while the box is still showing a result or the controller is returning from
        // Blitz, so a tile cannot be answered twice during that delay.
        if (_myBox.RunningAnswerDisplay || !BlitzController.Instance.CanAnswerQuestions)
        {
            // Don't let them do anything if the box is busy marking their resulst or returning to base
            return;
        }
        
    // If we got to here, this is our guess.
    _chosen = true;

    // If this is the right answer, we deserve our celebratory tile and correct answer result
      if (_isCorrectAnswer)
      {
        _myImage.sprite = _goldSprite;
          
        // Run the "large" of "medium" star animation
        if (_isLargeTile)
        {
            StartCoroutine("AnimationPlayRoutine", "LargeStars");
        }
        else
        {
            StartCoroutine("AnimationPlayRoutine", "MediumStars");
        }
      }
      // Otherwise, we're getting gray
    	else
   	    {
        	_myImage.sprite = _graySprite;
    	}
    
    // If the box this object is in is for a bonus equation....
    if (_myBox.BonusBox)
    {
        BlitzController.Instance.AnswerBonusQuestion(_isCorrectAnswer, _myBox);
    }
    // Otherwise...
    else
    {
        BlitzController.Instance.AnswerQuestion(_isCorrectAnswer, _myBox);
    }
   }

    /// <summary>
    /// Plays an animation for this object's effects animator without having to wait for this object's Update method. Useful in coroutines.
    /// </summary>
    /// <param name="animationName"> The name of the animation to play. Should be a "State" in the Animator. </param>
    IEnumerator AnimationPlayRoutine(string animationName)
    {
        // Layer -1 with time 0 restarts the state from its first frame even if it is already
        // playing.
        _myEffectsAnimator.Play(animationName, -1, 0f);

        yield return null;
    }

    /// <summary>
    /// If this object is not the correct answer and has not been chosen, lowers its alpha.
    /// </summary>
    public void NonChosenAnswerFade()
    {
        // Only distractors the player didn't pick are dimmed; the right answer and the guess stay
        // fully visible.
        if (IsCorrectAnswer || _chosen)
        {
            return;
        }
        _myImage.color = new Color(_myImage.color.r, _myImage.color.g, _myImage.color.b, 0.3f);
    }

    /// <summary>
    /// Resets this buttons color, alpha, and "chosen" bool.
    /// </summary>
    public void Reset()
    {
        _myImage.sprite = _originalSprite;
        _myImage.color = new Color(_myImage.color.r, _myImage.color.g, _myImage.color.b, 1f);
        _chosen = false;
    }

}
