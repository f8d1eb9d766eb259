/*
 * Shows one equation term as a draggable robot tile. The Value setter parses the term string into
 * a plain, fraction or radical layout, copies it into the slot the tile sits in, and redraws the
 * tile art. Alignment classifies the string by the characters it contains, and that class picks
 * the sprite paths, operator glyphs and animator state names. Setting Locked scores, plays sounds
 * and starts a happy animation, either alone or paired with the tile at the same slot index in the
 * neighbouring operator or result row. A coroutine started in Start polls a randomly reset timer
 * and plays a snooze animation on idle tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Obrebex;

/// <summary>
/// IDropHandler lets the EventSystem call OnDrop when a dragged object is released over this tile.
/// </summary>
public class EquationValue : MonoBehaviour, IDropHandler
{
	/// <summary>
	/// The slot the tile starts in, found in Awake. Reset always sends the tile back here.
	/// </summary>
	EquationSlot _originalSlot;

	/// <summary>
	/// Used only when the value has neither fraction nor radical markers. It is also disabled when
	/// an operator glyph replaces the text.
	/// </summary>
	[SerializeField] TextMeshProUGUI _myText;
	/// <summary>
	/// Shown only when the value contains both '!' and '$'. The numerator text lies between the two
	/// '!' and the denominator between the two '$'.
	/// </summary>
	[SerializeField] GameObject _fractionSlot;
	[SerializeField] TextMeshProUGUI _preFractionText;
	[SerializeField] TextMeshProUGUI _numerator;
	[SerializeField] TextMeshProUGUI _denominator;
	[SerializeField] TextMeshProUGUI _postFractionText;

	/// <summary>
	/// Shown when the value contains '_' and not the fraction markers. The radicand lies between
	/// the two '_'.
	/// </summary>
	[SerializeField] GameObject _radicalSlot;
	[SerializeField] TextMeshProUGUI _preRadicalText;
	[SerializeField] TextMeshProUGUI _radicalText;
	[SerializeField] TextMeshProUGUI _postRadicalText;

	Image _myImage;
	EquationSlot _myCurrentSlot;
	CanvasGroup _myCanvasGroup;

	[SerializeField] Image _myHead, _myFace;

	/// <summary>
	/// ToggleAppropriateOperator disables all five glyphs and then enables at most one of them.
	/// </summary>
	[SerializeField] Image _equalSign, _greaterThan, _lessThan, _lessEquals, _greaterEquals;

	/// <summary>
	/// _headAnimator plays the idle, happy, sad and snooze states, and _baseAnimator plays only
	/// Hide and PopIn. Reset disables _baseAnimator again.
	/// </summary>
	[SerializeField] Animator _baseAnimator, _effectsAnimator, _headAnimator, _snoozeAnimator;

	/// <summary>
	/// Serialized so a tile can start locked. Awake replays this value through the Locked setter.
	/// </summary>
	[SerializeField] bool _locked;

	string _value;

	/// <summary>
	/// Suffixes joined after Alignment.AnimationString(). PlayHappyAnimation picks one at random
	/// and returns it, so a partner tile can play the matching half.
	/// </summary>
	List<string> _happyAnimationNames = new List<string>()
	{
		"_Happy_Armwave_Gold",
		"_Happy_Handhold_Gold",
		"_Happy_Handshake_Gold",
		"_Happy_ThumbsUp_Gold",
	};

	/// <summary>
	/// PlayAppropriateSoundForAnimationSet matches sounds to these names by substring, so renaming
	/// an entry changes which sound plays.
	/// </summary>
	List<string> _sadAnimationNames = new List<string>()
	{
		"_Sad_HeadButt",
		"_Sad_ArmFlail",
		"_Sad_ColdShoulder",
		"_Sad_RaisedFist",
	};

	public EquationSlot OriginalSlot
	{
		get { return _originalSlot; }
	}

	public Image MyImage
	{
		get { return _myImage; }
	}

	public EquationSlot MyCurrentSlot
	{
		get { return _myCurrentSlot; }
		set { _myCurrentSlot = value; }
	}

	public CanvasGroup MyCanvasGroup
	{
		get { return _myCanvasGroup; }
	}

	public bool Locked
	{
		get { return _locked; }
		set
		{
			if (_locked == value)// has not changed
			{
				return;
			}

			_locked = value;

			// Runs on unlock as well, so gold sprites revert to the alignment sprites.
			SetTileArt();

			//score work if locked
			if (_locked && gameObject.activeSelf)
			{
				// Score, sound and animation are skipped once the module is dead. CheckValues
				// below still runs on every lock of an active tile.
				if (!PrimaryModuleController.Instance.Dead)
				{
					ScoreController.Instance.ModifyScore(ScoringType.SlotLocked);
					AudioMan.Play("HappyRobotBeep");
					PlayLockedAnimations();
				}

				PrimaryModuleController.Instance.CheckValues();
			}
		}
	}

	/// <summary>
	/// Stays at float.MaxValue until Start sets a real time, so the snooze check cannot fire before
	/// then.
	/// </summary>
	private float _timeToSnooze = float.MaxValue;

	public string Value
	{
		get { return _value; }
		set
		{
			// Precondition: each marker used must appear twice. If a closing marker is missing,
			// IndexOf returns -1 and Substring throws. Example: "2!3!$4$x" gives numerator "3",
			// denominator "4", prefix "2" and suffix "x".
			_value = value;

			if (_myText != null)
			{
				_myText.text = _value;
			}

			//find some numbers in the correct form and properly adjust the value filling of the fractions
			if (_value.Contains("!") && _value.Contains("$"))
			{
				_myText.gameObject.SetActive(false);
				_radicalSlot.SetActive(false);
				_fractionSlot.SetActive(true);

				int numStart = _value.IndexOf("!");
				int numEnd = _value.IndexOf("!", numStart + 1);
				string numText = _value.Substring(numStart + 1, numEnd - numStart - 1);

				int denStart = _value.IndexOf("$");
				int denEnd = _value.IndexOf("$", denStart + 1);
				string denText = _value.Substring(denStart + 1, denEnd - denStart - 1);



				string preFrac = string.Empty;

				// Only text before the first '!' becomes the prefix. Any text between the closing
				// '!' and the opening '$' is not shown anywhere.
				if (numStart > 0)
				{
					preFrac = _value.Substring(0, numStart);
				}

				string postFrac = string.Empty;

				// True only when at least one character follows the closing '$'. In "2!3!$4$x",
				// denEnd is 6 and Length - 1 is 7, so the suffix is "x".
				if (denEnd < _value.Length - 1)
				{
					postFrac = _value.Substring(denEnd + 1);
				}



				if (preFrac != string.Empty)
				{
					_preFractionText.gameObject.SetActive(true);
					_preFractionText.text = preFrac;
				}
				else
				{
					_preFractionText.gameObject.SetActive(false);
				}

				if (postFrac != string.Empty)
				{
					_postFractionText.gameObject.SetActive(true);
					_postFractionText.text = postFrac;
				}
				else
				{
					_postFractionText.gameObject.SetActive(false);
				}


				_numerator.text = numText;
				_denominator.text = denText;
			}
			else if (_value.Contains("_"))
			{
				_myText.gameObject.SetActive(false);
				_fractionSlot.SetActive(false);
				_radicalSlot.SetActive(true);

				// Example: "3_x_" gives radStart 1, radEnd 3, radicand "x" and prefix "3". There
				// is no suffix because radEnd equals Length - 1.
				int radStart = _value.IndexOf("_");
				int radEnd = _value.IndexOf("_", radStart + 1);
				string radText = _value.Substring(radStart + 1, radEnd - radStart - 1);

				string preRad = string.Empty;

				if (radStart > 0)
				{
					preRad = _value.Substring(0, radStart);
				}

				string postRad = string.Empty;

				if (radEnd < _value.Length - 1)
				{
					postRad = _value.Substring(radEnd + 1);
				}



				if (preRad != string.Empty)
				{
					_preRadicalText.gameObject.SetActive(true);
					_preRadicalText.text = preRad;
				}
				else
				{
					_preRadicalText.gameObject.SetActive(false);
				}

				if (postRad != string.Empty)
				{
					_postRadicalText.gameObject.SetActive(true);
					_postRadicalText.text = postRad;
				}
				else
				{
					_postRadicalText.gameObject.SetActive(false);
				}

	_radicalText.text = radText;
				
			}
			else
			{
				_myText.gameObject.SetActive(true);
				_fractionSlot.SetActive(false);
				_radicalSlot.SetActive(false);
			}

			// Bank slots are skipped. Any other slot is activated and its DesiredValue is set to
			// match this tile.
			EquationSlot home = MyCurrentSlot;

			if (home && !home.IsBank)
			{
				home.gameObject.SetActive(true);
				home.DesiredValue = _value;
			}

			// An empty or whitespace value hides the tile. Deactivating stops this object's
			// coroutines, and Start does not run again on reactivation, so the snooze loop does
			// not resume.
			if (StringExtensions.IsNullOrWhitespace(_value))
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}

			// Runs after activation because SetTileArt plays animator states.
			SetTileArt();
		}
	}

	[ContextMenu("Debug Log my alignment")]
	void DebugAlignment()
	{
		Debug.Log(Alignment.ToString());
	}

	[ContextMenu("Play exp default happy")]
	void DefaultHappyExpAnim()
	{
		StartCoroutine("PlayTopLockedAnimationsRoutine", "Exponent_Happy_Gold");
	}

	[ContextMenu("Play add default happy")]
	void DefaultHappyAddAnim()
	{
		StartCoroutine("PlayTopLockedAnimationsRoutine", "Addition_Happy_Gold");
	}

	/// <summary>
	/// Recomputed on every access, and the first matching test wins. Examples: "x=3" is Operator,
	/// "[" is Neutral, "x+2" is Additive, and "-2x" is Multiplicative because the digit-and-letter
	/// test comes before '-'. "-3" is Subtractive and "3" stays Neutral.
	/// </summary>
	public EquationValueAlignment Alignment
	{
		get
		{
			EquationValueAlignment retVal = EquationValueAlignment.Neutral;

			if (Value.Contains("="))
			{
				retVal = EquationValueAlignment.Operator;
			}
			else if (Value.Contains("[") || Value.Contains("]") || Value.Contains(":") || Value.Contains(";"))
			{
				retVal = EquationValueAlignment.Neutral;
			}
			else if (Value.Contains("^") || Value.Contains("<sup>"))
			{
				retVal = EquationValueAlignment.Exponential;
			}
			else if (Value.Contains("÷"))
			{
				retVal = EquationValueAlignment.Divisive;
			}
			else if (Value.Contains("+"))
			{
				retVal = EquationValueAlignment.Additive;
			}
			else if (Value.Contains("Log"))
			{
				retVal = EquationValueAlignment.Log;
			}
			else if(Value.Contains("<sqrt>"))
			{
				retVal = EquationValueAlignment.SquareRoot;
			}
			else if(Value.Contains("<3root>"))
			{
				retVal = EquationValueAlignment.CubeRoot;
			}
			else if (Value.Contains("*") || Value.Contains("•") || Value.Any(x => char.IsDigit(x)) && Value.Any(x => char.IsLetter(x)))
			{
				retVal = EquationValueAlignment.Multiplicative;
			}
			else if (Value.Contains("-"))
			{
				retVal = EquationValueAlignment.Subtractive;
			}

			return retVal;
		}
	}

	/// <summary>
	/// Puts the tile back in OriginalSlot and restores the neutral sprites and idle head, whatever
	/// the value's alignment. For distractors, blocksRaycasts is left as it was.
	/// </summary>
	public void Reset(bool Distractor)
	{
		_snoozeAnimator.gameObject.SetActive(false);

		ResetSnoozeTime();

		OriginalSlot.PlaceWithoutSwap(this);

		if (!Distractor)
		{
			MyCanvasGroup.blocksRaycasts = true;
		}


		_headAnimator.Play("Idle", -1, 0f);
        _myHead.transform.localPosition = Vector3.zero;
        _myImage.sprite = Resources.Load<Sprite>("Tiles/Neutral_Tile");
        _myHead.sprite = Resources.Load<Sprite>("Tiles/Heads/Top/Neutral_TopHead");
        _myFace.sprite = Resources.Load<Sprite>("Tiles/Faces/Top/Face_TopHead");
        _myFace.gameObject.SetActive(true);
        _baseAnimator.enabled = false;
    }
    
	private void Awake()
	{
		// The search starts at the parent, so any slot on this object itself is not picked.
		// GetComponentInParent includes the parent and its ancestors.
		_originalSlot = transform.parent.GetComponentInParent<EquationSlot>();

		_myCurrentSlot = _originalSlot;

		_myImage = GetComponent<Image>();
		_myCanvasGroup = GetComponent<CanvasGroup>();

		// Clearing the flag first defeats the setter's no-change check, so a tile locked in the
		// scene still gets gold art, scoring and CheckValues.
		if (_locked)
		{
			_locked = false;
			Locked = true;
		}
	}

	private void Start()
	{
		ResetSnoozeTime();

		StartCoroutine("SnoozeRoutine");
	}

	void ResetSnoozeTime()
	{
		// The next snooze falls 30 to 120 seconds from now.
		_timeToSnooze = Time.time + UnityEngine.Random.Range(30f, 120f);
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	IEnumerator SnoozeRoutine()
	{
		while (true)
		{
			// The timer resets even when PlaySnoozeAnimation declines to play, for example while
			// the tile is locked or dragged.
			if (_timeToSnooze < Time.time)
			{
				PlaySnoozeAnimation();
				ResetSnoozeTime();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Tiles pair up by matching slot index. A tile in an operator row looks at the row below, and
	/// a tile in another row looks at the row above if that row holds an operator. The partner must
	/// be active and locked. If there is no partner, the tile plays a solo gold happy state.
	/// </summary>
	void PlayLockedAnimations()
	{
		Debug.Log("playing locked animation function");

		if (Alignment == EquationValueAlignment.Operator)
		{
			return;
		}

		if (!MyCurrentSlot || !MyCurrentSlot.MyRow)
		{
			return;
		}

		// Assumes the slot's row is in ActiveRows and the slot is in that row's MySlots, since
		// both indices are used directly.
		int rowIndex = PrimaryModuleController.Instance.ActiveRows.IndexOf(MyCurrentSlot.MyRow);
		int slotIndex = PrimaryModuleController.Instance.ActiveRows[rowIndex].MySlots.IndexOf(MyCurrentSlot);



		if (MyCurrentSlot.MyRow.ContainsOperator())
		{
			if (rowIndex != PrimaryModuleController.Instance.ActiveRows.Count - 1
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].gameObject.activeSelf
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].IsActive
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].Item
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].Item.Locked)
			{
				// The operator-row tile plays the bottom variant and its partner plays the top
				// variant of the same random name. The sound is played once for the pair.
				string animation = PlayHappyAnimation(string.Empty, true);
				PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].Item.PlayHappyAnimation(animation, false);
				PlayAppropriateSoundForAnimationSet(animation);
			}
			else
			{
				StartCoroutine("PlayTopLockedAnimationsRoutine", Alignment.AnimationString() + "_Happy_Gold");
			}
		}
		else
		{
			if (rowIndex > 0
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].ContainsOperator()
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].gameObject.activeSelf
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].IsActive
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].Item
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].Item.Locked)
			{
				string animation = PlayHappyAnimation(string.Empty, false);
				PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].Item.PlayHappyAnimation(animation, true);
				PlayAppropriateSoundForAnimationSet(animation);
			}
			else
			{
				StartCoroutine("PlayTopLockedAnimationsRoutine", Alignment.AnimationString() + "_Happy_Gold");
			}
		}
	}

	/// <summary>
	/// Returns the suffix it used so the caller can pass it to the partner. With an empty name, a
	/// random entry from _happyAnimationNames is chosen.
	/// </summary>
	public string PlayHappyAnimation(string animationName = "", bool useBottomAnimation = false)
	{
		string animation = string.Empty;

		if (!StringExtensions.IsNullOrWhitespace(animationName))
		{
			animation = animationName;
		}
		else
		{
			animation = _happyAnimationNames.GetRandom();
		}

		if (useBottomAnimation)
		{
			StartCoroutine("PlayBottomLockedAnimationsRoutine", Alignment.AnimationString() + animation + "_Bottom");
		}
		else
		{
			StartCoroutine("PlayTopLockedAnimationsRoutine", Alignment.AnimationString() + animation);
		}

		return animation;
	}

	/// <summary>
	/// Plays the top-to-bottom transition first. It yields once so the state info reflects that
	/// transition, then waits until normalizedTime reaches 1 before switching to the named state.
	/// </summary>
	IEnumerator PlayBottomLockedAnimationsRoutine(string animationName)
	{
		_headAnimator.enabled = true;

		_effectsAnimator.Play("SmallStars");


		Debug.Log(animationName);

		_headAnimator.Play(Alignment.AnimationString() + "_TopToBottom_Gold");

		yield return null;

		AnimatorStateInfo stateInfo = _headAnimator.GetCurrentAnimatorStateInfo(0);
		while (stateInfo.normalizedTime < 1)
		{
			yield return null;
			stateInfo = _headAnimator.GetCurrentAnimatorStateInfo(0);
		}

		_headAnimator.Play(animationName);

		yield return null;
	}

	/// <summary>
	/// Starts the named state at once, with no transition.
	/// </summary>
	IEnumerator PlayTopLockedAnimationsRoutine(string animationName)
	{
		Debug.Log("playingtoplockedanimsroutine with anim: " + animationName);

		_headAnimator.enabled = true;

		_effectsAnimator.Play("SmallStars");


		_headAnimator.Play(animationName);

		yield return null;
	}

	/// <summary>
	/// Works like PlayLockedAnimations, except the partner need not be locked. With no partner,
	/// nothing plays.
	/// </summary>
	public void PlaySadAnimations()
	{
		if (Alignment == EquationValueAlignment.Operator)
		{
			return;
		}

		if (!MyCurrentSlot || !MyCurrentSlot.MyRow)
		{
			return;
		}

		int rowIndex = PrimaryModuleController.Instance.ActiveRows.IndexOf(MyCurrentSlot.MyRow);
		int slotIndex = PrimaryModuleController.Instance.ActiveRows[rowIndex].MySlots.IndexOf(MyCurrentSlot);

		if (MyCurrentSlot.MyRow.ContainsOperator())
		{
			if (rowIndex != PrimaryModuleController.Instance.ActiveRows.Count - 1
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].gameObject.activeSelf
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].IsActive
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].Item)
			{
				string animation = PlaySadAnimation(string.Empty, true);
				PrimaryModuleController.Instance.ActiveRows[rowIndex + 1].MySlots[slotIndex].Item.PlaySadAnimation(animation, false);
				PlayAppropriateSoundForAnimationSet(animation);
			}
		}
		else
		{
			if (rowIndex > 0
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].ContainsOperator()
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].gameObject.activeSelf
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].IsActive
				&& PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].Item)
			{
				string animation = PlaySadAnimation(string.Empty, false);
				PrimaryModuleController.Instance.ActiveRows[rowIndex - 1].MySlots[slotIndex].Item.PlaySadAnimation(animation, true);
				PlayAppropriateSoundForAnimationSet(animation);
			}
		}
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound. Argue picks 1 to 4, hooray 1 to 2 and yay 1
	/// to 4. Hooray and yay each have a 50% chance.
	/// </summary>
	void PlayAppropriateSoundForAnimationSet(string animationName)
	{
		if (animationName.Contains("HeadButt"))
		{
			AudioMan.Play("Headbutt", 0.4f);

		}
		else if (animationName.Contains("ColdShoulder"))
		{

			AudioMan.Play("RoboColdShoulder", 0.5f);
		}
		else if (animationName.Contains("RaisedFist") || animationName.Contains("ArmFlail"))
		{
			int argue = UnityEngine.Random.Range(1, 5);
			AudioMan.Play("RoboArgue" + argue, 0.5f);
		}
		else //some happy animation or another
		{
			int yayHooray = UnityEngine.Random.Range(0, 2);
			if (yayHooray > 0)
			{
				int hooray = UnityEngine.Random.Range(1,3);
				AudioMan.Play("RoboHappy(Hooray)" + hooray, 0.5f);
			}
			else
			{
				int yay = UnityEngine.Random.Range(1, 5);
				AudioMan.Play("RoboHappy(Yay)" + yay, 0.5f);
			}
		}
	}

	/// <summary>
	/// The "_Gold" suffix follows this tile's own lock state, so the two tiles of a pair can
	/// differ.
	/// </summary>
	string PlaySadAnimation(string animationName = "", bool useBottomAnimation = false)
	{
		string animation = string.Empty;

		if (!StringExtensions.IsNullOrWhitespace(animationName))
		{
			animation = animationName;
		}
		else
		{
			animation = _sadAnimationNames.GetRandom();
		}

		string specialSadString = string.Empty;

		if(Locked)
		{
			specialSadString = "_Gold";
		}

		if (useBottomAnimation)
		{
			StartCoroutine("PlayBottomSadAnimationsRoutine", Alignment.AnimationString() + animation + specialSadString + "_Bottom");
		}
		else
		{
			StartCoroutine("PlayTopSadAnimationsRoutine", Alignment.AnimationString() + animation + specialSadString);
		}

		return animation;
	}

	IEnumerator PlayBottomSadAnimationsRoutine(string animationName)
	{
		_headAnimator.enabled = true;
		Debug.Log(animationName);

		// The gold or plain transition is chosen by lock state, matching the "_Gold" suffix added
		// in PlaySadAnimation.
		if (Locked)
		{
			_headAnimator.Play(Alignment.AnimationString() + "_TopToBottom_Gold");
		}
		else
		{
			_headAnimator.Play(Alignment.AnimationString() + "_TopToBottom");
		}

		yield return null;

		AnimatorStateInfo stateInfo = _headAnimator.GetCurrentAnimatorStateInfo(0);
		while (stateInfo.normalizedTime < 1)
		{
			yield return null;
			stateInfo = _headAnimator.GetCurrentAnimatorStateInfo(0);
		}

		_headAnimator.Play(animationName);
	}

	IEnumerator PlayTopSadAnimationsRoutine(string animationName)
	{
		_headAnimator.enabled = true;


		_headAnimator.Play(animationName);

		yield return null;
	}

	/// <summary>
	/// Listed alignments use AnimationString() as the sprite key. Neutral and unlisted ones keep
	/// "Neutral". Operator tiles hide the tile, head, face and text, show only a glyph, and skip
	/// the sprite and idle steps.
	/// </summary>
	void SetTileArt()
	{
		_headAnimator.StopPlayback();

		string alignment = "Neutral";

		switch (Alignment)
		{
			case EquationValueAlignment.Additive:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Subtractive:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Multiplicative:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Exponential:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Squared:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Cubed:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Divisive:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Log:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.SquareRoot:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.CubeRoot:
				alignment = Alignment.AnimationString();
				break;
			case EquationValueAlignment.Operator:
				_myImage.enabled = false;

				_myHead.enabled = false;

				_myFace.enabled = false;

				_myText.enabled = false;

				ToggleAppropriateOperator();

				return;
			default:
				break;
		}

		_myImage.enabled = true;

		_myHead.enabled = true;

		_myFace.enabled = true;

		_myText.enabled = true;

		ToggleAppropriateOperator();

		// Locked tiles share one gold body sprite and use a gold head keyed by alignment.
		if (Locked)
		{
			_myImage.sprite = Resources.Load<Sprite>("Tiles/Gold_Tile");
			_myHead.sprite = Resources.Load<Sprite>("Tiles/Heads/Top/Gold_" + alignment + "_TopHead");
			_myFace.sprite = Resources.Load<Sprite>("Tiles/Faces/Top/Face_TopHead");
		}
		else
		{
			_myImage.sprite = Resources.Load<Sprite>("Tiles/" + alignment + "_Tile");
			_myHead.sprite = Resources.Load<Sprite>("Tiles/Heads/Top/" + alignment + "_TopHead");
			_myFace.sprite = Resources.Load<Sprite>("Tiles/Faces/Top/Face_TopHead");
		}

		_headAnimator.enabled = false;
		_myImage.SetNativeSize();

		_myHead.SetNativeSize();

		_headAnimator.enabled = true;

		PlayIdleAnimation();
	}

	/// <summary>
	/// Only Operator and Neutral values can show a glyph. The mapping is '=' to equal, '[' to less
	/// than, ']' to greater than, ':' to less-or-equal and ';' to greater-or-equal. A Neutral value
	/// with none of these shows no glyph and keeps its text.
	/// </summary>
	void ToggleAppropriateOperator()
	{
		_equalSign.enabled = false;
		_lessThan.enabled = false;
		_lessEquals.enabled = false;
		_greaterThan.enabled = false;
		_greaterEquals.enabled = false;

		if(Alignment != EquationValueAlignment.Operator && Alignment != EquationValueAlignment.Neutral)
		{
			return;
		}

		if (Value.Contains("="))
		{
			_myText.enabled = false;
			_equalSign.enabled = true;
		}
		else if (Value.Contains("["))
		{
			_myText.enabled = false;
			_lessThan.enabled = true;
		}
		else if (Value.Contains("]"))
		{
			_myText.enabled = false;
			_greaterThan.enabled = true;
		}
		else if (Value.Contains(":"))
		{
			_myText.enabled = false;
			_lessEquals.enabled = true;
		}
		else if (Value.Contains(";"))
		{
			_myText.enabled = false;
			_greaterEquals.enabled = true;
		}
	}

	public void Hide()
	{
		_baseAnimator.enabled = true;
		_baseAnimator.Play("Hide");
	}

	public void PopIn()
	{
		StartCoroutine(PopInRoutine());
	}

	/// <summary>
	/// The random 0 to 0.5 second delay staggers tiles that pop in together.
	/// </summary>
	IEnumerator PopInRoutine()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
		_baseAnimator.enabled = true;
		_baseAnimator.Play("PopIn");
	}

	public void PlayPop()
	{
		// Picks one of RobotPopUp1 to RobotPopUp5.
		AudioMan.Play("RobotPopUp" + UnityEngine.Random.Range(1, 6));
	}

	[ContextMenu("Play snooze")]
	public void PlaySnoozeAnimation()
	{
		// Skipped while the tile is locked, being dragged, already snoozing, or while ViewingBlitz
		// is set.
		if (Locked ||
			DragHandler.ItemBeingDragged == gameObject ||
			_headAnimator.GetCurrentAnimatorStateInfo(0).IsName(Alignment.AnimationString() + "_Snooze") ||
			PrimaryModuleController.Instance.ViewingBlitz)
		{
			return;
		}

		// Picks snore 1 to 3, with a 50% chance of the "(DiffProcess)" variant.
		int whichSnore = UnityEngine.Random.Range(1, 4);
		int differentSnore = UnityEngine.Random.Range(0, 2);
		string snore = string.Empty;
		if(differentSnore > 0)
		{
			snore = "(DiffProcess)";
		}

		AudioMan.Play("RoboSnore" + whichSnore + snore);
		_headAnimator.enabled = true;
		_headAnimator.Play(Alignment.AnimationString() + "_Snooze");
		_snoozeAnimator.gameObject.SetActive(true);
		_snoozeAnimator.Play("Snooze");
	}

	public void PlayIdleAnimation()
	{
		// Hides the snooze bubble that PlaySnoozeAnimation shows.
		_snoozeAnimator.gameObject.SetActive(false);

		if (Locked)
		{
			_headAnimator.Play("Gold_" + Alignment.AnimationString() + "_Idle");
		}
		else
		{
			_headAnimator.Play(Alignment.AnimationString() + "_Idle");
		}
	}

	public void OnClick()
	{
		if(!Locked)
		{
			AudioMan.Play("Click");
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		// Locked tiles reject drops, leaving both tiles where they are.
		if (Locked)
		{
			return;
		}

		Debug.Log("OnDropEV");

		if (DragHandler.ItemBeingDragged != null && MyCurrentSlot)
		{
			// Dropping onto a tile hands the dragged tile to the slot this tile occupies, as if it
			// were dropped on the slot.
			MyCurrentSlot.PlaceValue(DragHandler.ItemBeingDragged.GetComponent<EquationValue>());
		}
	}
}
