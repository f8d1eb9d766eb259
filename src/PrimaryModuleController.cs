/*
 * Runs a round-based equation puzzle: it loads a problem, formats its strings, decides which tiles
 * start locked in place, scatters the rest plus some distractors for the player to drag back, and
 * watches the board until it is solved. LoadNewEquation feeds PrepareCurrentLoadedEquation, which
 * runs locking, slot art, background drops, grid centering and distractor placement in that order,
 * then clears Dead and calls CheckValues. CheckValues starts NextEquation once every relevant slot
 * holds a locked tile. Outside debug mode, every second solve hands control to the blitz round,
 * and the pan coroutines bring the view back. Update ticks the countdown while Dead is false,
 * calls GameOver when it runs out, handles keyboard shortcuts and feeds queued actions to a worker
 * thread when it is idle. Dead is the shared switch that stops the timer during loads, bonus
 * questions, exit prompts and after game over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Obrebex;
using System.Linq;
using Obrebex.Threading;
using Random = UnityEngine.Random;
using System.Runtime;
 
public class PrimaryModuleController : MonoBehaviour
{
    /// <summary>
    /// Upper bound for distractors put on the grid; PrepareCurrentLoadedEquation passes it plus one
    /// to the exclusive int Random.Range, so each problem shows 1 or 2.
    /// </summary>
    private const int MAX_NUMBER_OF_DISTRACTORS_TO_PLACE_ON_GRID = 2; 

    #region Fields
    #region Serialized Public Fields  
    [SerializeField]
    private List<EquationValue> _valuesInProblem = new List<EquationValue>();
    [SerializeField]
    private List<EquationValue> _distractors = new List<EquationValue>();
    [SerializeField]
    private List<EquationRow> _activeRows = new List<EquationRow>();
    #endregion
    #region Serialized Private Fields
    [SerializeField]
    private Text _timerText;

    [SerializeField]
    private GameObject _problem;
    [SerializeField]
    private GameObject _mainMenu;
    [SerializeField]
    private GameObject _mainPanel;
    [SerializeField]
    private GameObject _movementPanel;
    [SerializeField]
    private GameObject _gameOverPanel;
    [SerializeField]
    private GameObject _exitPromptPanel;
    [SerializeField]
    private List<GameObject> _bonusPanels;
    [SerializeField]
    private GameObject _bonusPanelsPanel;
    [SerializeField]
    private Text _primaryTimerModificationNotification;
    [SerializeField]
    private Text _bonusTimerModificationNotification;

    [SerializeField]
    private Image _timerBarOverlay;
    [SerializeField]
    private Image _timerBarBG;

    [SerializeField]
    private BackgroundBank _bgBank;
    [SerializeField]
    private Animator _mainPanelAnimator;

    [SerializeField]
    private GameObject _debugInfoRoot;
    [SerializeField]
    private Text _debugProblemNumber;
    [SerializeField]
    private Text _debugPurpleBlitzProblemNumber;
    [SerializeField]
    private Text _debugRedBlitzProblemNumber;
    [SerializeField]
    private Text _debugGreenBlitzProblemNumber;
    [SerializeField]
    private Text _debugBlueBlitzProblemNumber;

    [SerializeField]
    private GameObject _dragPanel;
    #endregion
    #region Private Fields
    private Difficulty _currentDifficulty;

	private List<ProblemType> _practiceTypes = new List<ProblemType>();

    /// <summary>
    /// Base countdown in seconds, used as is on Easy; TimerMax scales it for the other
    /// difficulties.
    /// </summary>
    private float _timerMax = 160;   
    /// <summary>
    /// Remaining seconds; reset to TimerMax in DisplayMainGame, lowered in Update and changed by
    /// ModifyTimerLengthBy.
    /// </summary>
    private float _timer = 160;
    /// <summary>
    /// Total time spent with Dead false, passed to the achievement check every frame.
    /// </summary>
    private float _timePlayed;

	private bool _viewingBlitz;
	/// <summary>
	/// Equations solved since the last blitz; NextEquation uses it to alternate between another
	/// equation and the blitz prompt.
	/// </summary>
	private int _victories;
	private bool _timerPaused;
	/// <summary>
	/// Starts true so Update neither counts down nor ends the game until a problem has been
	/// prepared.
	/// </summary>
	private bool _dead = true;

	private bool _debugMode;

    private AudioSource _audioEffectsPlayer;
	 
    /// <summary>
    /// History of loaded problems, newest on top; NextEquation peeks the top to report which type
    /// was solved.
    /// </summary>
    private Stack<PrimaryModuleStorage> _playedProblems = new Stack<PrimaryModuleStorage> ();    

	/// <summary>
	/// Static, so it belongs to the class rather than to one controller and keeps its contents
	/// across scene loads unless something replaces or clears it.
	/// </summary>
	private static List<EquationSlot> _slotsToMonitor = new List<EquationSlot>();

	private static PrimaryModuleController _instance;

    [SerializeField]
    private GameObject _dropSlotsRoot;


    /// <summary>
    /// Actions waiting for the worker thread, keyed by priority; UpdateThreading drains it only
    /// when the thread has no pending work.
    /// </summary>
    private PriorityQueue<int, Action> _actionQueue;
    private WorkThread _workThread;
    #endregion
    #region Properties
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene for one when read before Awake has
    /// run.
    /// </summary>
    public static PrimaryModuleController Instance
    {
        get
        {
            if (_instance == null)
            {            
                _instance = FindObjectOfType<PrimaryModuleController>();
            }

            return _instance;
        }
    }

	public List<EquationValue> ValuesInProblem {
		get {
			return _valuesInProblem;
		}
		set {
			_valuesInProblem = value;
		}
	}

	public List<EquationValue> Distractors {
		get {
			return _distractors;
		}
		set {
			_distractors = value;
		}
	}

	public static List<EquationSlot> SlotsToMonitor {
		get {
			return _slotsToMonitor;
		}
		set {
			_slotsToMonitor = value;
		}
	}

	public List<EquationRow> ActiveRows {
		get {
			return _activeRows;
		}
		set {
			_activeRows = value;
		}
	}

	public Difficulty CurrentDifficulty {
		get {
			return _currentDifficulty;
		}
		set {
			_currentDifficulty = value;
		}
	}

	public List<ProblemType> GameTypes {
		get {
			return _practiceTypes;
		}
		set {
			_practiceTypes = value;
		}
	}

    /// <summary>
    /// Scales the base time by difficulty: with the base of 160, Easy gives 160, Medium 320 and
    /// Hard 400 seconds.
    /// </summary>
    public float TimerMax
    {
        get
        {
            if (CurrentDifficulty == Difficulty.Medium)
            {
                return _timerMax * 2;
            }
            else if (CurrentDifficulty == Difficulty.Hard)
            {
                return _timerMax * 2.5f;
            }
            else
            {
                return _timerMax;
            }
        }
    }
	 
	/// <summary>
	/// True while the blitz view is on screen; set only by the pan coroutines, and CheckValues does
	/// nothing while it is true.
	/// </summary>
	public bool ViewingBlitz {
		get {
			return _viewingBlitz;
		}
	}

	/// <summary>
	/// While true, Update stops the countdown and skips the game-over check; loads, bonus
	/// questions, the exit prompt and game over all set it.
	/// </summary>
	public bool Dead {
		get {
			return _dead;
		}
		set {
			_dead = value;
		}
	}

	public bool TimerPaused {
		get {
			return _timerPaused;
		}
		set {
			_timerPaused = value;
		}
	}

	public Stack<PrimaryModuleStorage> PlayedProblems {
		get {
			return _playedProblems;
		}
	}

	public bool DebugMode {
		get {
			return _debugMode;
		}
	}

	public BackgroundBank BgBank {
		get {
			return _bgBank;
		}
	}

	public GameObject DragPanel {
		get {
			return _dragPanel;
		}
	}
    #endregion
	#endregion

    #region ComplexMethods
	
	/// <summary>
	/// Inspector context-menu diagnostic: logs active slots whose held tile object has been
	/// deactivated.
	/// </summary>
	[ContextMenu("Check for active slots with inactive values")]
	private void ActiveSlotInactiveValueCheck()
	{
		foreach(EquationSlot slot in SlotsToMonitor)
		{
			if (slot.IsActive == true && slot.Item != null && slot.Item.gameObject.activeSelf == false)
			{
				Debug.Log(slot.gameObject.name);
			}
		}
	}

	/// <summary>
	/// Inspector context-menu diagnostic: logs inactive slots that hold no tile.
	/// </summary>
	[ContextMenu("Check for inactive slots with no values")]
	private void InActiveSlotNoValueCheck()
	{
		foreach(EquationSlot slot in SlotsToMonitor)
		{
			if (slot.IsActive == false && slot.Item == null)
			{
				Debug.Log(slot.gameObject.name);
			}
		}
	}

    /// <summary>
    /// Turning off raycastTarget on each slot's Image stops it receiving pointer events, so the
    /// whole grid can be made non-interactive at once; each slot needs an Image component.
    /// </summary>
    public void ToggleSlotInteractivity(bool toggleTo)
    {
        foreach(EquationSlot slot in SlotsToMonitor)
        {
            slot.gameObject.GetComponent<Image>().raycastTarget = toggleTo;
        }
    }

	/// <summary>
	/// Decides which tiles start fixed: every operator; all but one additive and all but one
	/// multiplicative tile on each side of a row with an operator; the whole first row when asked;
	/// then up to numberOfValuesToLock extra tiles already sitting in their correct slot.
	/// </summary>
	private void LockAppropriateValues(int numberOfValuesToLock, bool lockFirstRow = false)
	{
		// Clears locks left from the previous problem before new ones are set; operators are
		// relocked straight away.
		foreach(EquationValue value in ValuesInProblem)
		{
			value.Locked = false;

			if (value.Alignment == EquationValueAlignment.Operator)
			{
				value.Locked = true;
			}
		}

		foreach(EquationRow row in ActiveRows)
		{
			row.Locked = false;

			if (row.ContainsOperator())
			{
				LockValuesByProperties(row.ValuesToLeftOfEqualSign());
				LockValuesByProperties(row.ValuesToRightOfEqualSign());
			}
		}

		// Index 0 must exist, so ActiveRows needs at least one row when lockFirstRow is true.
		if (lockFirstRow)
		{
			ActiveRows[0].Locked = true;
		}
			
		// Each pass locks one more unlocked tile that sits in its correct non-bank slot and has a
		// non-blank value; when none are left the loop stops early. Example: asked for 4 with only
		// 2 candidates, 2 get locked.
		for(int i = 0; i < numberOfValuesToLock;i++)
		{
			List<EquationValue> validValues = new List<EquationValue>();

			foreach(EquationValue value in ValuesInProblem)
			{
				EquationSlot currentSlot = value.MyCurrentSlot;
				if (value.Locked == false && currentSlot != null && currentSlot.IsBank == false && value.Value.IsNullOrWhitespace() == false && value.Value == currentSlot.DesiredValue)
				{
					validValues.Add(value);
				}
			}

			if (validValues.Count > 0)
			{
				validValues.GetRandom().Locked = true;
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Leaves one random tile of each group movable: with three additive or subtractive tiles on
	/// one side, two get locked and one stays free, and a group of one stays unlocked. Tiles of
	/// other alignments are untouched.
	/// </summary>
	private void LockValuesByProperties(List<EquationValue> toLock)
	{
		List<EquationValue> additives = new List<EquationValue>();
		List<EquationValue> multiplicatives = new List<EquationValue>();
		foreach(EquationValue value in toLock)
		{
			if (value.Alignment == EquationValueAlignment.Additive || value.Alignment == EquationValueAlignment.Subtractive)
			{
				additives.Add(value);
			}
			else if (value.Alignment == EquationValueAlignment.Multiplicative || value.Alignment == EquationValueAlignment.Divisive)
			{
				multiplicatives.Add(value);
			}
		}

		if (additives.Count > 0)
		{
			EquationValue keepUnlocked = additives.GetRandom();

			foreach(EquationValue additive in additives)
			{
				if (additive != keepUnlocked)
				{
					additive.Locked = true;
				}
			}
		}

		if (multiplicatives.Count > 0)
		{
			EquationValue keepUnlocked = multiplicatives.GetRandom();

			foreach(EquationValue multiplicative in multiplicatives)
			{
				if (multiplicative != keepUnlocked)
				{
					multiplicative.Locked = true;
				}
			}
		}
	}

	/// <summary>
	/// Scatters every active, unlocked, non-operator tile and every active, unlocked distractor
	/// around distinct child transforms of _dropSlotsRoot, each nudged by a random whole number
	/// from -10 to 10 units on both axes.
	/// </summary>
	private void DropUnlockedValuesOnBackground()
	{
		List<Transform> dropTransformsAlreadyUsed = new List<Transform>();

		List<Transform> comprehensiveSlotList = new List<Transform>(_dropSlotsRoot.GetComponentsInChildren<Transform>());
		// GetComponentsInChildren includes the root itself, so it is removed to leave only the
		// drop points.
		comprehensiveSlotList.RemoveSafe(_dropSlotsRoot.transform);

		foreach(EquationValue value in ValuesInProblem)
		{
			if (value.isActiveAndEnabled == false || value.Locked == true || value.Alignment == EquationValueAlignment.Operator) { continue; }

			// The list of used points is passed as the exception so two tiles don't share one drop
			// point.
			Transform validSlot = comprehensiveSlotList.GetRandomWithException(dropTransformsAlreadyUsed);
			dropTransformsAlreadyUsed.Add(validSlot);
			Vector2 jitteredPosition = new Vector2(validSlot.position.x + Random.Range(-10, 11), validSlot.position.y + Random.Range(-10, 11));
			DropValueOnBackground(value, jitteredPosition);
		}

		foreach(EquationValue distractor in Distractors)
		{
			if (distractor.isActiveAndEnabled == false || distractor.Locked == true) { continue; }

            Transform validSlot = comprehensiveSlotList.GetRandomWithException(dropTransformsAlreadyUsed);
            dropTransformsAlreadyUsed.Add(validSlot);
            Vector2 jitteredPosition = new Vector2(validSlot.position.x + Random.Range(-10, 11), validSlot.position.y + Random.Range(-10, 11));
            DropValueOnBackground(distractor, jitteredPosition);
        }
	}

    /// <summary>
    /// Axis-aligned box test on the two sprites' bounds; because the comparisons are strict, boxes
    /// that only touch at an edge count as overlapping.
    /// </summary>
    private bool DoTilesOverlap(Image first, Image second)
    {
        if (first.sprite.bounds.max.x < second.sprite.bounds.min.x)
        {
            return false;
        }

        if (first.sprite.bounds.min.x > second.sprite.bounds.max.x)
        {
            return false;
        }

        if (first.sprite.bounds.max.y < second.sprite.bounds.min.y)
        {
            return false;
        }

        if (first.sprite.bounds.min.y > second.sprite.bounds.max.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Puts a tile into a random slot that is active, not a bank, unlocked, empty and expecting a
    /// different value, so the tile starts in a wrong spot; logs a warning and does nothing when no
    /// slot qualifies.
    /// </summary>
    private void PlaceValueInRandomIncorrectSlot(EquationValue val)
    {
        // Gather all valid slots.
        List<EquationSlot> validSlots = new List<EquationSlot>();
        foreach (EquationSlot slot in _slotsToMonitor)
        {
            if (slot.IsActive == true && slot.IsBank == false && slot.Locked == false && slot.DesiredValue != val.Value && slot.Item == null)
            {
                validSlots.Add(slot);
            }
        }

        if (validSlots.Count < 1)
        {
            Debug.LogWarning("No valid random incorrect slot to drop on. Returning without executing function.");
            return;
        }

        // Pick a valid slot at random.
        validSlots.GetRandom().PlaceWithoutSwap(val);
    }

	/// <summary>
	/// Passes Vector2.zero, which the overload below treats as a request for a random spot.
	/// </summary>
	public void DropValueOnBackground(EquationValue val)
	{
		DropValueOnBackground (val, Vector2.zero);
	}

    /// <summary>
    /// Hands the tile to the background bank, then positions it: a zero location picks a random
    /// local point on the left or right side, and any other location is used as a world position.
    /// </summary>
    public void DropValueOnBackground(EquationValue val, Vector2 location)
    {              
        BgBank.PlaceValue(val);

		// Random.Range(1, 3) yields 1 or 2, so each side is chosen half the time: 2 sets xScale to
		// 1 (right), and 1 leaves it at -1 (left).
		int xScale = -1;
		if (Random.Range(1, 3) % 2 == 0)
		{
			xScale = 1;
		}

		// A real drop point at the world origin would also take this branch and get a random
		// position.
		if (location == Vector2.zero)
		{
			// Local x ranges over 750 to 949 units on the chosen side and y over -600 to 599,
			// since int Random.Range excludes its upper bound.
			val.transform.localPosition = new Vector3(Random.Range(750, 950) * xScale, Random.Range(-600, 600), 0);
		}
		else
		{
			val.transform.position = new Vector3(location.x, location.y, 0);
		}
    }

	/// <summary>
	/// Locks each row whose non-bank slots all hold locked tiles of the wanted value. It then
	/// starts NextEquation once every non-bank slot holding a non-blank tile is locked.
	/// </summary>
	public void CheckValues()
	{
		if (_viewingBlitz == true)
        {
            return;
        }

		foreach(EquationRow row in ActiveRows)
		{
			if (row.Locked == true) { continue; }

			bool shouldLock = false;
			foreach(EquationSlot slot in row.MySlots)
			{     
				// A tile locked in a slot that wants a different value is unlocked first, so it
				// can be moved again.
				if (slot.Item && slot.Item.Locked == true && slot.Item.Value != slot.DesiredValue)
				{
					slot.Item.Locked = false;
				}

				// Bank slots, and inactive slots holding a blank tile, don't affect the row lock.
				if (slot.IsBank || (slot.IsActive == false && slot.Item && slot.Item.Value.IsNullOrWhitespace() == true)) 
                { 
                    continue;
                }

                // Despite its name, shouldLock set to true means the row is not yet complete; the
                // row is locked only when no slot sets it.
                if (slot.Item == null || slot.Item.Locked == false || slot.Item.Value != slot.DesiredValue)
				{
					shouldLock = true;
				}
			}

			if (shouldLock == false)
			{
				row.Locked = true;
			}
		}

		// Whole-board check: an empty non-bank slot or an unlocked tile ends the method without
		// advancing.
		foreach(EquationSlot slot in SlotsToMonitor)
		{
            if (slot.IsBank || (slot.Item && slot.Item.Value.IsNullOrWhitespace() == true))
            {
                continue;
            }

            if (slot.Item == null || slot.Item.Locked == false)
			{
				return;
			}
		}

		StartCoroutine ("NextEquation");
	}

	/// <summary>
	/// After two seconds it records the solve, then alternates. With _victories at 0 it loads
	/// another equation and counts to 1; at 1 it resets to 0 and prompts the blitz, so a blitz
	/// follows every second solve. Debug mode always loads the next problem in order.
	/// </summary>
	private IEnumerator NextEquation()
	{
		yield return new WaitForSeconds (2);

		AchievementManager.Instance.AddEquationSolved (ProblemTypeExtensions.ToAcheivementString (PlayedProblems.Peek ().MyType));

		if (_victories < 1 || _debugMode)
		{
			_victories++;
			if (_debugMode)
			{
				LoadNewEquation(ProblemNavigationDirection.Next);
			}
			else
			{
				LoadNewEquation (ProblemNavigationDirection.Random);
			}

			// Tiles dropped on the background by the new load are hidden, then the panel eases in
			// and they pop back in.
			HideAllBgBankValues();

            _mainPanelAnimator.Play("EqCenteringPanelEaseIn");
            PopInAllAppropriateValues();
		} 
		else
		{
			_victories = 0;

			PromptBlitz ();
		}

		yield return null;
	}

    /// <summary>
    /// Puts every tile into its idle animation, hides the background bank and lets BlitzController
    /// take over.
    /// </summary>
    private void PromptBlitz()
    {
        foreach (EquationValue val in ValuesInProblem)
        {
            val.PlayIdleAnimation();
        }
        foreach (EquationValue val in Distractors)
        {
            val.PlayIdleAnimation();
        }        
        BgBank.gameObject.SetActive(false);
        BlitzController.Instance.PromptBlitz();
    }

	/// <summary>
	/// The path after a blitz ends also loads a fresh equation; the game-over path below only pans.
	/// </summary>
	public void ReturnFromBlitz()
	{
		MoveMainPanelToEquations ();
	}

	private void ReturnFromBlitzForGameOver()
	{
		StartCoroutine(MoveMainPanelToEquationPan ());
	}

	/// <summary>
	/// Pans the movement panel from the blitz offset back to the origin over 0.25 s; InverseLerp
	/// clamps at 1, so the last frame lands exactly on zero and ends the loop.
	/// </summary>
	private IEnumerator MoveMainPanelToEquationPan()
	{
		float startTime = Time.time;
		float endTime = Time.time + 0.25f;

        while (_movementPanel.transform.localPosition != Vector3.zero)
		{
            _movementPanel.transform.localPosition = Vector3.Lerp(new Vector3(0, -1415, 0), Vector3.zero, Mathf.InverseLerp(startTime, endTime, Time.time));
			yield return null;
		}

		_viewingBlitz = false;
	}

	public void MoveMainPanelToBlitz()
	{
		StartCoroutine ("MoveMainPanelToBlitzPan");
	}

	/// <summary>
	/// Pans down to y -1415 over half a second, then marks the blitz as being viewed.
	/// </summary>
	private IEnumerator MoveMainPanelToBlitzPan()
	{
		float startTime = Time.time;
		float endTime = Time.time + 0.5f;

		while (_movementPanel.transform.localPosition != new Vector3(0, -1415, 0))
		{
			_movementPanel.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, -1415, 0), Mathf.InverseLerp(startTime, endTime, Time.time));
			yield return null;
		}

		_viewingBlitz = true;
	}

	public void MoveMainPanelToEquations()
	{		
		StartCoroutine ("MoveMainPanelToProblemPanAndLoadNewProblem");
	}

	/// <summary>
	/// Loads a fresh equation while the panel is still off screen and hides its background tiles
	/// one frame later. It then pans back over half a second and only then clears ViewingBlitz, so
	/// CheckValues works again.
	/// </summary>
	private IEnumerator MoveMainPanelToProblemPanAndLoadNewProblem()
	{
        _mainPanelAnimator.Play("EqCenteringPanelHide", -1, 0);       

        _problem.SetActive(true);
        BgBank.gameObject.SetActive(true);

        LoadNewEquation(ProblemNavigationDirection.Random);
        yield return null;
        HideAllBgBankValues();

        float startTime = Time.time;
        float endTime = Time.time + 0.5f;

        while (_movementPanel.transform.localPosition != Vector3.zero)
        {
            _movementPanel.transform.localPosition = Vector3.Lerp(new Vector3(0, -1415, 0), Vector3.zero, Mathf.InverseLerp(startTime, endTime, Time.time));
            yield return null;
        }

		_viewingBlitz = false;

		_problem.SetActive(true);
        _mainPanelAnimator.Play("EqCenteringPanelEaseIn", -1, 0);

        PopInAllAppropriateValues();       
	}

    /// <summary>
    /// Only tiles whose parent is the background bank transform are affected; tiles in grid slots
    /// stay visible.
    /// </summary>
    private void HideAllBgBankValues()
    {
        foreach (EquationValue val in ValuesInProblem)
        {
            if (val.transform.parent == BgBank.transform)
            {
                val.Hide();
            }
        }
        foreach (EquationValue val in Distractors)
        {
            if (val.transform.parent == BgBank.transform)
            {
                val.Hide();
            }
        }
    }

    /// <summary>
    /// Uses the same parent test as HideAllBgBankValues but plays the pop-in instead.
    /// </summary>
    private void PopInAllAppropriateValues()
    {
        foreach (EquationValue val in ValuesInProblem)
        {
            if (val.transform.parent == BgBank.transform)
            {
                val.PopIn();
            }
        }
        foreach (EquationValue val in Distractors)
        {
            if (val.transform.parent == BgBank.transform)
            {
                val.PopIn();
            }
        }
    }

	/// <summary>
	/// Order matters: locking runs before the drop so only unlocked tiles are scattered, slot art
	/// and centering see the final layout, and Dead is cleared only once the board is ready.
	/// </summary>
	private void PrepareCurrentLoadedEquation()
	{
		// Check difficulty
		bool firstRowLocked = false;
		if (CurrentDifficulty == Difficulty.Easy)
		{
			firstRowLocked = true;
		}

		int numberOfValuesToLock = 0;        

        if (CurrentDifficulty == Difficulty.Hard)
        {
            // Int Random.Range excludes the upper bound, so Hard locks 3 to 5 extra tiles, Medium
            // 1 to 3 and Easy 0 to 2, on top of operators and the row-based locks.
            numberOfValuesToLock = UnityEngine.Random.Range(3, 6);
        }
        else if(CurrentDifficulty == Difficulty.Medium)
        {
            numberOfValuesToLock = UnityEngine.Random.Range(1, 4);
        }      
        else
        {
            numberOfValuesToLock = UnityEngine.Random.Range(0, 3);
        }

		LockAppropriateValues(numberOfValuesToLock, firstRowLocked);
		PrepareSlotArt();
        DropUnlockedValuesOnBackground();
        CenterGrid();

        // Place random distractors
        int numberOfDistractorsToShow = UnityEngine.Random.Range(1, MAX_NUMBER_OF_DISTRACTORS_TO_PLACE_ON_GRID + 1);
        // Keeps the same distractor from being picked twice for one problem.
        List<EquationValue> alreadyUsed = new List<EquationValue>();
        for (int i = 0; i < numberOfDistractorsToShow; i++)
        {
            EquationValue val = Distractors.GetRandomWithException(alreadyUsed);
            alreadyUsed.Add(val);
            PlaceValueInRandomIncorrectSlot(val);
        }
        
		Dead = false;
        AudioMan.Play("BoardFliesIn(Slower)");
		// Runs once so rows that are already fully locked, such as Easy's first row, are marked
		// right away.
		CheckValues();
	}

    /// <summary>
    /// Finds the span of columns with any active slot across all rows, hides rows with no active
    /// slot, and hides every column outside that span in every row. Example: active slots only in
    /// columns 2 to 4 hide columns 0, 1, 5 and 6.
    /// </summary>
    private void CenterGrid()
    {
        // Left starts at 6 and right at 0, so the first active column found narrows both bounds.
        int leftmostActiveColumn = 6;
        int rightmostActiveColumn = 0;
        bool atLeastOneActiveSlot = false;
        foreach (EquationRow row in ActiveRows)
        {
            atLeastOneActiveSlot = false;
            for (int i = 0; i < row.MySlots.Count; i++)
            {
                if(row.MySlots[i].IsActive == true)
                {
                    atLeastOneActiveSlot = true;
                    if (i < leftmostActiveColumn)
                    {
                        leftmostActiveColumn = i;
                    }

                    if (i > rightmostActiveColumn)
                    {
                        rightmostActiveColumn = i;
                    }
                }
            }

            if (atLeastOneActiveSlot == false)
            {
                row.gameObject.SetActive(false);
            }
        }   

        foreach(EquationRow row in ActiveRows)
        {
            for (int i = 0; i < row.MySlots.Count; i++)
            {
                if (i < leftmostActiveColumn || i > rightmostActiveColumn)
                {
                    row.MySlots[i].gameObject.SetActive(false);
                }
            }
        }
    }
                                                                
    /// <summary>
    /// Picks each slot's frame art from its four neighbours: a side is an edge when it is the grid
    /// border or the neighbour wants a blank value and is not a filler. Filler slots are marked
    /// first so gaps inside an equation don't count as edges.
    /// </summary>
    private void PrepareSlotArt()
    {
        foreach (EquationRow row in ActiveRows)
        {
            PostPassForFillerSlots(row);
        }

        bool atTop = false;
        bool atBottom = false;

        bool atLeft = false;
        bool atRight = false;

        for (int i = 0; i < ActiveRows.Count; i++)
        {
            for (int j = 0; j < ActiveRows[i].MySlots.Count; j++)
            {
                // Check top
                if (i == 0 || (ActiveRows[i - 1].MySlots[j].DesiredValue.IsNullOrWhitespace() == true && ActiveRows[i - 1].MySlots[j].IsFiller == false))
                {
                    atTop = true;
                }
                else
                {
                    atTop = false;
                }

                // Check bottom
                if (i == ActiveRows.Count - 1 || (ActiveRows[i + 1].MySlots[j].DesiredValue.IsNullOrWhitespace() == true && ActiveRows[i + 1].MySlots[j].IsFiller == false))
                {
                    atBottom = true;
                }
                else
                {
                    atBottom = false;
                }

                // Check left
                if (j == 0 || (ActiveRows[i].MySlots[j - 1].DesiredValue.IsNullOrWhitespace() == true && ActiveRows[i].MySlots[j - 1].IsFiller == false))
                {
                    atLeft = true;
                }
                else
                {
                    atLeft = false;
                }

                // Check right
                if (j == ActiveRows[i].MySlots.Count - 1 || (ActiveRows[i].MySlots[j + 1].DesiredValue.IsNullOrWhitespace() == true && ActiveRows[i].MySlots[j + 1].IsFiller == false))
                {
                    atRight = true;
                }
                else
                {
                    atRight = false;
                }

                // Start assigning values, widows take priority
                if (atTop == true)
                {
                    // Corner widows
                    if (atLeft == true)
                    {
                        if (atBottom == true)
                        {
                            ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.LeftWidow;
                            continue;
                        }
                        else
                        {
                            ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.TopLeft;
                            continue;
                        }
                    }

                    if (atRight == true)
                    {
                        if (atBottom == true)
                        {
                            ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.RightWidow;
                            continue;
                        }
                        else
                        {
                            ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.TopRight;
                            continue;
                        }
                    }
                }

                // Check bottom-only
                if (atBottom == true)
                {
                    if (atLeft == true)
                    {
                        ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.BottomLeft;
                    }
                    else if (atRight == true)
                    {
                        ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.BottomRight;
                    }
                    else
                    {
                        ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.BottomCenter;
                    }
                }
                else // Anything not on a bottom edge gets center art
                {
                    ActiveRows[i].MySlots[j].MySlotArtType = SlotArtType.Center;
                    continue;
                }
            }
        }       
    }

    /// <summary>
    /// Marks inactive slots strictly between a row's first and last active slot as fillers and
    /// turns off the shadow of the slot in the same column of the row above. Example: active slots
    /// at 1 and 4 make 2 and 3 fillers. A row with no active slot keeps both bounds at 0 and gets
    /// none.
    /// </summary>
    private void PostPassForFillerSlots(EquationRow rowToCheck)
    {
        int leftMostIndex = 0;
        int rightMostIndex = 0;
        for (int i = 0; i < rowToCheck.MySlots.Count; i++)
        {
            if (rowToCheck.MySlots[i].IsActive == true)
            {
                leftMostIndex = i;
                break;
            }
        }

        for (int i = rowToCheck.MySlots.Count - 1; i >= 0; i--)
        {
            if (rowToCheck.MySlots[i].IsActive == true)
            {
                rightMostIndex = i;
                break;
            }
        }

        for (int i = 0; i < rowToCheck.MySlots.Count; i++)
        {
            if (i > leftMostIndex && i < rightMostIndex && rowToCheck.MySlots[i].IsActive == false)
            {
                rowToCheck.MySlots[i].IsFiller = true;    
                // Turn off the shadow of the slot in the row above this one
                int indexOfRow = Instance.ActiveRows.IndexOf(rowToCheck); 
                if (indexOfRow > 0)
                {
                    Instance.ActiveRows[indexOfRow - 1].MySlots[i].Shadow.enabled = false;
                }
            }
        }
    }

    #region Unity Calls
    /// <summary>
    /// Claims the singleton, shows the main menu with the game panel hidden, keeps Dead true so no
    /// countdown runs, and creates the queue and worker thread before anything can be queued.
    /// </summary>
    private void Awake()
    {
        _instance = this;        

        _audioEffectsPlayer = GetComponent<AudioSource>();

        _mainMenu.SetActive(true);
		_mainPanel.SetActive (false);

		Dead = true;

        InitThreading();
    }

    /// <summary>
    /// Stops the worker thread when the controller is destroyed; does nothing if threading never
    /// started.
    /// </summary>
    private void OnDestroy()
    {
        StopThreading();
    }

    /// <summary>
    /// UseTimer defaults to 1, so the timer bar shows unless the stored pref is 0 or lower; Update
    /// reads the same pref before counting down.
    /// </summary>
    public void StartMainGame()
    {
        if (PlayerPrefs.GetInt("UseTimer", 1) > 0)
        {
            _timerBarOverlay.gameObject.SetActive(true);
            _timerBarBG.gameObject.SetActive(true);
        }
        else
        {
            _timerBarOverlay.gameObject.SetActive(false);
            _timerBarBG.gameObject.SetActive(false);
        }

        LoadGameData();
    }

    /// <summary>
    /// Loads the active problem set and the blitz data.
    /// </summary>
    private void LoadGameData()
    {
        PrimaryModuleDataGrabber.Instance.LoadActiveSet();
        BlitzDataGrabber.LoadBlitzData();
    }

    /// <summary>
    /// Swaps the menu for the game panel, fills the timer for the current difficulty and loads the
    /// first equation; CurrentDifficulty must be set before this call, or the timer uses the old
    /// difficulty.
    /// </summary>
    public void DisplayMainGame()
    {
        _mainMenu.SetActive(false); 
        _mainPanel.SetActive(true);
        _timer = TimerMax;
        LoadNewEquation(ProblemNavigationDirection.Random);
        HideAllBgBankValues();
        _mainPanelAnimator.Play("EqCenteringPanelEaseIn");
        PopInAllAppropriateValues();        
    }
                 
    /// <summary>
    /// Queues work that Update later hands to the worker thread.
    /// </summary>
    public void AddThreadedAction(int priority, Action action) 
    {
        _actionQueue.Enqueue(priority, action); 
    }

    public void InitThreading()
    {
        _actionQueue = new PriorityQueue<int, Action>(); 
        _workThread = new WorkThread();
        _workThread.StartThread("NSFWordThread");
    }

    /// <summary>
    /// Runs every frame from Update. Only when the worker has nothing pending does it move up to 11
    /// queued actions across, since i runs from 0 to 10 inclusive. Exceptions are logged and
    /// rethrown.
    /// </summary>
    private void UpdateThreading()
    {
        try
        {
            if (_workThread.GetWorkPendingCount() <= 0)
            {
                for (int i = 0; i <= 10; i++)
                {
                    if (_actionQueue.Count <= 0)
                    {
                        break;
                    }

                    KeyValuePair<int, Action> nextAction = _actionQueue.Dequeue();

                    _workThread.AddWork(nextAction.Value);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Threading exception in SceneBase: " + e);
            throw;
        }
    }

    private void StopThreading()
    {
        if (_workThread == null)
        {
            return;
        }

        _workThread.StopThread();
    }
    #endregion

   /// <summary>
   /// Sets Dead during the load so the timer stops, and records the problem. It then undoes the
   /// previous problem's fillers, hidden rows and tile states, fills tiles with cleaned strings,
   /// switches the background and prepares the board.
   /// </summary>
   private void LoadNewEquation(ProblemNavigationDirection direction = ProblemNavigationDirection.Random)
   {
        ScoreController.Instance.RoundsPlayed++;

        Dead = true;

        PrimaryModuleStorage loadedProblem = null;

        switch (direction)
        {
            case ProblemNavigationDirection.Random:
                // Grab a completely (new random) problem
                loadedProblem = PrimaryModuleDataGrabber.Instance.GetNewProblemOfActiveSet();
                break;
            case ProblemNavigationDirection.Next:
                // Grab the next problem from the current active set
                loadedProblem = PrimaryModuleDataGrabber.Instance.GetNextProblemOfActiveSet();
                break;
            case ProblemNavigationDirection.Previous:
                // Grab the previous problem from current active set
                loadedProblem = PrimaryModuleDataGrabber.Instance.GetPreviousProblemOfActiveSet();
                break;
        }

        _playedProblems.Push(loadedProblem);

        foreach(EquationSlot slot in SlotsToMonitor)
        {
            slot.IsFiller = false;
        }

        // Rows hidden by CenterGrid for the previous problem are shown again so the new layout
        // starts from the full grid.
        foreach (EquationRow row in ActiveRows)
        {
            row.gameObject.SetActive(true);
        }

        // Problem tiles and distractors are reset with different flags; Reset gets true only for
        // distractors.
        foreach(EquationValue value in ValuesInProblem)
        {
            value.Reset(false);
        }

        foreach(EquationValue distractor in Distractors)
        {
            distractor.Reset(true);
        }

        // Load values into dataslots
        for (int i = 0; i < ValuesInProblem.Count; i++)
        {
            // Matched by index: ValuesInProblem[i] takes Values[i], so the problem needs at least
            // as many values as there are tiles.
            ValuesInProblem[i].Value = CleanUpValue(loadedProblem.Values[i]);
        }

        // Distractors
        for (int i = 0; i < Distractors.Count; i++)
        {
            Distractors[i].Value = CleanUpValue(loadedProblem.Distractors[i]);
        }

        BackgroundHandler.Instance.CycleToDifferentRandomBackground();
        PrepareCurrentLoadedEquation();    
   }

	/// <summary>
	/// Turns stored problem markup into rich text: tokens become single-character placeholders,
	/// letters are italicised, then placeholders are restored and carets become sup tags. Example:
	/// "2x^2" ends as "2&lt;i&gt;x&lt;/i&gt;&lt;sup&gt;2&lt;/sup&gt;".
	/// </summary>
	public static string CleanUpValue(string value)
	{
		value = value.Trim();
		// Comparison, fraction and radical tokens become single characters before italicising, so
		// their words aren't wrapped letter by letter.
		value = value.Replace("@less than@", "[");
		value = value.Replace("@greater than@", "]");      
		value = value.Replace("@less or eq@", ":");
		value = value.Replace("@greater or eq@", ";");
        value = value.Replace("@num@", "!");
        value = value.Replace("@/num@", "!");
        value = value.Replace("@denom@", "$");
        value = value.Replace("@/denom@", "$");
        value = value.Replace("@rad@", "_");
        value = value.Replace("@/rad@", "_");

        value = value.Replace("@sub@", "<sub>");
        value = value.Replace("@/sub@", "</sub>");

        // log and the sub tags are swapped for placeholders so the letter pass below doesn't wrap
        // their letters one at a time.
        value = value.Replace("~", "&");
        value = value.Replace("#", "÷");
        value = value.Replace("log", "ʘ");
        value = value.Replace("Log", "ʘ");
        value = value.Replace("<sub>", "`");
        value = value.Replace("</sub>", "£");
		// Each distinct letter is replaced once. Every occurrence then gets wrapped, so "2x+x"
		// becomes "2<i>x</i>+<i>x</i>". A duplicate in the list would wrap the same letter twice.
		// The letter i goes first, so its pass can't wrap the i of tags already inserted.
		List<char> alreadyUsed = new List<char> ();
		foreach(char c in value)
		{	
			if (char.IsLetter(c))
			{
				alreadyUsed.AddUnique(c);
			}
		}
		if (alreadyUsed.Remove('i'))
		{
			alreadyUsed.Insert(0, 'i');
		}

		foreach(char variable in alreadyUsed)
		{
			value = value.Replace (variable.ToString (), "<i>" + variable + "</i>");
		}

		// Placeholders are restored only after italicising, and the bold bars and sup tags are
		// added after it too, so their tag letters are never wrapped.
		value = value.Replace("ʘ", "log");
		value = value.Replace("`", "<sub>");
		value = value.Replace("£", "</sub>");
        value = value.Replace("*", "•");
        value = value.Replace("|", "<b>|</b>");

        // A pair of carets wraps the text between them, so "2^10^" becomes "2<sup>10</sup>". A
        // lone caret wraps the next character, or a whole italic letter when one follows: "2^x" is
        // "2^<i>x</i>" after italicising and becomes "2<sup><i>x</i></sup>".
        int caretIndex = value.IndexOf("^");
        while (caretIndex > -1)
        {
            int endCaretIndex = value.IndexOf("^", caretIndex + 1);
            if (endCaretIndex > -1)
            {
                string beginning = value.Substring(0, caretIndex + 1);
                beginning = beginning.Replace("^", "<sup>");
                string end = value.Substring(caretIndex + 1, endCaretIndex - caretIndex);
                end = end.Replace("^", "</sup>");
                string completion = value.Substring(endCaretIndex + 1);
                value = beginning + end + completion;
            }
            else
            {
                // Offset 9 skips the caret plus the 8 characters of a wrapped single letter such
                // as "<i>x</i>".
                if (value.Length > caretIndex + 4 && value.Substring(caretIndex + 1, 3) == "<i>")
                {
                    value = value.Insert(caretIndex + 9, "</sup>");
                }
                else
                {
                    value = value.Insert(caretIndex + 2, "</sup>");
                }
                value = value.Replace("^", "<sup>");
            }            

            caretIndex = value.IndexOf("^");
        }

        return value;
	}
    #endregion

	/// <summary>
	/// Polls the worker queue, keyboard shortcuts and the countdown every frame; the debug labels
	/// refresh even while Dead is true.
	/// </summary>
	private void Update()
	{
        UpdateThreading();

        // B forces a bonus question, bypassing the debug-mode check in PromptBonusBlitzQuestion.
        if (Input.GetKeyDown(KeyCode.B))
        {
            PromptBonusBlitzQuestion(true);
        }

		// Z loads a random equation with the same hide, ease-in and pop-in steps that
		// DisplayMainGame uses.
		if (Input.GetKeyUp (KeyCode.Z))
		{
			LoadNewEquation (ProblemNavigationDirection.Random);
            HideAllBgBankValues();
            _mainPanelAnimator.Play("EqCenteringPanelEaseIn");
            PopInAllAppropriateValues();
        }

		// = toggles debug mode and its info panel; period, comma, semicolon and L only act while
		// it is on.
		if (Input.GetKeyUp (KeyCode.Equals))
		{
			_debugMode = !_debugMode;
			_debugInfoRoot.SetActive(_debugMode);
		}

		if (_debugMode && Input.GetKeyUp (KeyCode.Period))
		{
			LoadNewEquation (ProblemNavigationDirection.Next);
            HideAllBgBankValues();
            _mainPanelAnimator.Play("EqCenteringPanelEaseIn");
            PopInAllAppropriateValues();
        }

		if (_debugMode && Input.GetKeyUp (KeyCode.Comma))
		{
			LoadNewEquation (ProblemNavigationDirection.Previous);
            HideAllBgBankValues();
            _mainPanelAnimator.Play("EqCenteringPanelEaseIn");
            PopInAllAppropriateValues();
        }

		if (_debugMode && Input.GetKeyUp (KeyCode.Semicolon))
		{
			BlitzController.Instance.ReloadAllBlitzBoxes(ProblemNavigationDirection.Next);
		}

		if (_debugMode && Input.GetKeyUp (KeyCode.L))
		{
			BlitzController.Instance.ReloadAllBlitzBoxes(ProblemNavigationDirection.Previous);
		}

		// X opens the blitz prompt directly.
		if (Input.GetKeyUp (KeyCode.X))
		{
			PromptBlitz ();
		}

		// GameOver sets Dead, so it fires once each time the clock runs out.
		if (_timer <= 0 && Dead == false)
		{
			GameOver ();
		}
		else if (Dead == false)
		{
			_timePlayed += Time.deltaTime;
			AchievementManager.Instance.CheckTimePlayed (_timePlayed);

			if (_timerPaused == false)
			{
				// With UseTimer off the clock never moves, so the game can't end by time.
				if (PlayerPrefs.GetInt("UseTimer", 1) > 0)
				{
					_timer -= Time.deltaTime;
				}
			}
			// The cast truncates, so 12.9 seconds shows as 12.
			_timerText.text = ((int)_timer).ToString ();

			// Fraction of time left: on Medium, 80 of 320 seconds fills a quarter of the bar.
			_timerBarOverlay.fillAmount = Mathf.InverseLerp(0f, TimerMax, _timer);
		}
		// Last-accessed problem numbers are shown one-based.
		_debugProblemNumber.text = "Problem number: " + (PrimaryModuleDataGrabber.Instance.GetLastAccessedProblemNumber() + 1).ToString();
		_debugBlueBlitzProblemNumber.text = "Problem number: " + (BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Blue) + 1).ToString();
		_debugGreenBlitzProblemNumber.text = "Problem number: " + (BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Green) + 1).ToString();
		_debugPurpleBlitzProblemNumber.text = "Problem number: " + (BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Purple) + 1).ToString();
		_debugRedBlitzProblemNumber.text = "Problem number: " + (BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Red) + 1).ToString();
	}

    /// <summary>
    /// Stopping first makes the new clip start from the beginning even if a clip is already
    /// playing.
    /// </summary>
    public void PlayAudioEffect(AudioClip clipToPlay)
    {
        _audioEffectsPlayer.Stop();
        _audioEffectsPlayer.clip = clipToPlay;
        _audioEffectsPlayer.Play();
    }

    /// <summary>
    /// Pans back from the blitz, shows the game-over panel with its intro and hands scoring to
    /// ScoreController.
    /// </summary>
    private void GameOver()
	{
        Debug.Log("calling gameover");
		Dead = true;
		ReturnFromBlitzForGameOver ();
		_gameOverPanel.SetActive (true);
        _gameOverPanel.GetComponent<Animator>().Play("GameOverIntro", -1, 0);

        ScoreController.Instance.GameOverLogic();
	}

    /// <summary>
    /// With at least one game type selected the scene reloads; otherwise the panel plays its
    /// GameOverFirst animation instead.
    /// </summary>
    public void FirstGameOverPress()
    {
        Debug.Log("first press");
        if (Instance.GameTypes.Count > 0)
        {
            StartOver();
        }
        else
        {
            _gameOverPanel.GetComponent<Animator>().Play("GameOverFirst", -1, 0);
        }
    }

    /// <summary>
    /// Adds both amounts and clamps the result to 0 through TimerMax. Example: Easy with 150 left,
    /// plus 10 and 5, gives 165, capped to 160. A cut below zero leaves 0, which Update turns into
    /// game over while Dead is false.
    /// </summary>
    public void ModifyTimerLengthBy(string modificationMessage, float modification, string bonusModificationMessage = "", float modificationBonus = 0)
    {
        _timer += modification + modificationBonus;

        _timer = Mathf.Clamp(_timer, 0, TimerMax);
    }

    private void StartTimerModRoutine()
    {
        StartCoroutine("TimerModificationNotificationTimer");
    }

    /// <summary>
    /// Stops the running notification and hides its parent object at once.
    /// </summary>
    private void EndTimerModRoutine()
    {
        StopCoroutine("TimerModificationNotificationTimer");
        _primaryTimerModificationNotification.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the parent of the notification text for three seconds.
    /// </summary>
    private IEnumerator TimerModificationNotificationTimer()
    {
        _primaryTimerModificationNotification.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        _primaryTimerModificationNotification.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reloading the Game scene rebuilds its objects, which gives this controller fresh instance
    /// fields.
    /// </summary>
    public void StartOver()
	{            
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Outside debug mode, or when forced, moves the bonus panels into view and opens one at
    /// random. It cleans that panel's blitz box if it has a polisher and sets Dead so the countdown
    /// stops until DeactivateBonusQuestions.
    /// </summary>
    public void PromptBonusBlitzQuestion(bool debugOverride = false)
    {       
        if(_debugMode == true && debugOverride == false)
        {
            return;
        }

        _bonusPanelsPanel.transform.localPosition = Vector3.zero;

        GameObject go = _bonusPanels.GetRandom();

        go.SetActive(true);

        BlitzBox box = go.GetComponent<BlitzBox>();
        if (box.MyPolisher != null)
        {
            box.MyPolisher.CleanBlitzBoxOnMyObject();
        }

        _dead = true;
    }

    /// <summary>
    /// Moves the holder far off screen instead of deactivating it.
    /// </summary>
    public void HideBonusQuestions()
    {
        _bonusPanelsPanel.transform.localPosition = new Vector3(10000, 10000, 0);
    }

    /// <summary>
    /// Turns off every bonus panel and restarts the countdown by clearing Dead.
    /// </summary>
    public void DeactivateBonusQuestions()
    {
        foreach (GameObject go in _bonusPanels)
        {
            go.SetActive(false);
        }

        _dead = false;
    }

    /// <summary>
    /// Stops the countdown while the exit prompt is shown; ExitPromptToggleOff clears Dead and
    /// hides the prompt again.
    /// </summary>
    public void ExitPromptToggleOn()
    {
        _dead = true;
        _exitPromptPanel.SetActive(true);
    }

    public void ExitPromptToggleOff()
    {
        _dead = false;
        _exitPromptPanel.SetActive(false);
    }
}
