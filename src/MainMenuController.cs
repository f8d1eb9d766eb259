/*
 * Drives the main menu. Panels open and close by flipping their active state. Practice category
 * buttons add or remove problem types in PrimaryModuleController.Instance.GameTypes, and
 * difficulty buttons set the difficulty and then either leave the game start to a category
 * tutorial or start it directly. Sound, timer and the ZennoTix prompt are PlayerPrefs switches
 * that are flipped in place, with each flip also recoloring its button. Starting the game shows a
 * loading animation and polls readiness flags each frame before the game is displayed, while login
 * hands the typed credentials to AchievementManager and exposes success and failure callbacks that
 * restore the login UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour {
	[SerializeField]
	private GameObject _difficultyPanel;
	[SerializeField]
	private GameObject _infoPanel;
	[SerializeField]
	private GameObject _practicePanel;

	[SerializeField]
	private GameObject _tutorialPanel;
	[SerializeField]
	private GameObject _zennoTixPanel;
	[SerializeField]
	private GameObject _quitPanel;
	[SerializeField]
	private GameObject _settingsPanel;

	[SerializeField]
	private GameObject _quitButton;

	/// <summary>
	/// Category button images; each toggle swaps this sprite and recolors the first Text found
	/// under the image.
	/// </summary>
	[SerializeField]
	private Image _systemSubImage;
	[SerializeField]
	private Image _systemElimImage;
	[SerializeField]
	private Image _literalEquationsImage;
	[SerializeField]
	private Image _inequalitiesImage;
	[SerializeField]
	private Image _fractionsAndDecimalsImage;
	[SerializeField]
	private Image _exponentialEquationsImage;
	[SerializeField]
	private Image _equationsWithLikeTermsImage;
	[SerializeField]
	private Image _basicEquationsImage;
	[SerializeField]
	private Image _linearEquationsImage;
	[SerializeField]
	private Image _radicalEquationsImage;
	[SerializeField]
	private Image _absoluteValueEquationsImage;
	[SerializeField]
	private Image _quadraticEquationsImage;
	[SerializeField]
	private Image _rationalEquationsImage;
	[SerializeField]
	private Image _absoluteValueInequalitiesImage;
	/// <summary>
	/// Sprites for the unselected and selected state of every category button.
	/// </summary>
	[SerializeField]
	private Sprite _practiceNormal;
	[SerializeField]
	private Sprite _practiceSelected;

	/// <summary>
	/// Read only by Login; their text is passed on as typed.
	/// </summary>
	[SerializeField] 
	private InputField _zennoTixUserName, _zennoTixPassword;

	[SerializeField]
	private GameObject _loginError;
	[SerializeField]
	private GameObject _loginButton;

	[SerializeField]
	private Text _loginSuccessMessage;
	[SerializeField]
	private GameObject _loginElements;

	/// <summary>
	/// Both loading animators are activated and played from their "Loading" state, and the ZennoTix
	/// one is hidden again by either login callback.
	/// </summary>
	[SerializeField]
	private Animator _loadingZennoTix;
	[SerializeField]
	private Animator _loadingMainGame;

	[SerializeField] 
	private GameObject _practiceProgressButton;

	[SerializeField] 
	private Text _zennoTixToggleInfo;

	[SerializeField] 
	private Image _soundToggleImage;
	[SerializeField] 
	private Image _timerToggleImage;

	/// <summary>
	/// Null until this component's Awake has passed the ZennoTix check; CategorySpecificTutorial
	/// reaches StartGame through it.
	/// </summary>
	public static MainMenuController Instance {
		get {
			return _instance;
		}
	}

	private static MainMenuController _instance;

	//how many times the killswitch button has been tapped
	private int _tapCounter = 0;

	//Should only be used for debugging
	private void ClearPlayerPrefs() {
		Debug.LogWarning("clearing playerprefs");
		PlayerPrefs.DeleteAll();
	}

	private void Awake() {
		//toggles set up the color properly
		ToggleSound();
		// Each toggle flips its stored key, so two calls leave the stored value unchanged while
		// the second call leaves the colors matching it. For example, with SoundEnabled at 0, the
		// first call stores 1 (white, volume 1) and the second stores 0 again (red, volume 0).
		ToggleSound();

		// Same double flip for UseTimer, whose missing key counts as 1.
		ToggleTimer();
		ToggleTimer();

		// A missing key counts as 1, so the ZennoTix panel opens on a first run until the setting
		// is switched off.
		if (PlayerPrefs.GetInt("ZennoTixPrompt", 1) > 0) {
			ZennoTixPrompt();
		}

		// Assigned after ZennoTixPrompt. Anything those earlier calls trigger must not read
		// Instance yet.
		_instance = this;
		// Dereferences PrimaryModuleController.Instance, so that singleton must exist before this
		// Awake runs; the progress button's starting visibility follows the current GameTypes
		// count.
		UpdatePracticeProgressButton();

		_quitButton.SetActive(true);
	}

	/// <summary>
	/// Shows the loading animation and asks PrimaryModuleController to start the game, then waits
	/// in a coroutine. The menu panels stay open until that coroutine finishes.
	/// </summary>
	public void StartGame() {
		_loadingMainGame.gameObject.SetActive(true);
		_loadingMainGame.Play("Loading");
		PrimaryModuleController.Instance.StartMainGame();
		StartCoroutine("WaitForGameToBeReady");
	}

	private IEnumerator WaitForGameToBeReady() {
		// The loop continues only while both flags are false, so it ends as soon as either
		// PrimaryModuleDataGrabber.Instance.ReadyToPlay or the static BlitzDataGrabber.ReadyToPlay
		// turns true. Yielding null rechecks once per frame.
		while (!PrimaryModuleDataGrabber.Instance.ReadyToPlay && !BlitzDataGrabber.ReadyToPlay) {
			yield return null;
		}
		// Panels are hidden only after readiness, so the menu stays visible under the loading
		// animation until then.
		_difficultyPanel.SetActive(false);
		_practicePanel.SetActive(false);
		PrimaryModuleController.Instance.DisplayMainGame();
	}

	/// <summary>
	/// The difficulty is stored before the tutorial check so that either path sees it. When
	/// PromptCorrectSpecificTutorial returns true, the game is not started here;
	/// CategorySpecificTutorial.NextSlide calls StartGame after its last slide.
	/// </summary>
	public void SetDifficultyToHard() {
		PrimaryModuleController.Instance.CurrentDifficulty = Difficulty.Hard;
		if (!CategorySpecificTutorialPrompt.Instance.PromptCorrectSpecificTutorial()) {
			StartGame();
		}
	}

	/// <summary>
	/// Same flow as SetDifficultyToHard with Difficulty.Medium.
	/// </summary>
	public void SetDifficultyToMedium() {
		PrimaryModuleController.Instance.CurrentDifficulty = Difficulty.Medium;
		if (!CategorySpecificTutorialPrompt.Instance.PromptCorrectSpecificTutorial()) {
			StartGame();
		}
	}

	/// <summary>
	/// Same flow as SetDifficultyToHard with Difficulty.Easy.
	/// </summary>
	public void SetDifficultyToEasy() {
		PrimaryModuleController.Instance.CurrentDifficulty = Difficulty.Easy;
		if (!CategorySpecificTutorialPrompt.Instance.PromptCorrectSpecificTutorial()) {
			StartGame();
		}
	}

	public void PracticePrompt() {
		_practicePanel.SetActive(!_practicePanel.activeSelf);
	}

	/// <summary>
	/// Membership in GameTypes is the selection state. If the type is present, a tap removes it and
	/// restores the normal sprite and label color; if absent, a tap adds it with the selected
	/// sprite and a label of RGB (255, 181, 0). The Contains check keeps each type in GameTypes at
	/// most once through these toggles.
	/// </summary>
	public void SystemSub() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.SystemsSubstitution)) {
			_systemSubImage.sprite = _practiceNormal;
			_systemSubImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.SystemsSubstitution);
		} else {
			_systemSubImage.sprite = _practiceSelected;
			_systemSubImage.gameObject.GetComponentInChildren<Text>().color = new Color(1f, 181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.SystemsSubstitution);
		}

		// Rechecked after every toggle, so the progress button appears with the first selected
		// category and hides when the last one is removed.
		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern as SystemSub, for ProblemType.SystemsElimination.
	/// </summary>
	public void SystemElim() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.SystemsElimination)) {
			_systemElimImage.sprite = _practiceNormal;
			_systemElimImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.SystemsElimination);
		} else {
			_systemElimImage.sprite = _practiceSelected;
			_systemElimImage.gameObject.GetComponentInChildren<Text>().color = new Color(1f, 181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.SystemsElimination);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.LiteralEquations.
	/// </summary>
	public void LiteralEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.LiteralEquations)) {
			_literalEquationsImage.sprite = _practiceNormal;
			_literalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.LiteralEquations);
		} else {
			_literalEquationsImage.sprite = _practiceSelected;
			_literalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(1f, 181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.LiteralEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.FractionsAndDecimals.
	/// </summary>
	public void FractionsAndDecimals() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.FractionsAndDecimals)) {
			_fractionsAndDecimalsImage.sprite = _practiceNormal;
			_fractionsAndDecimalsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.FractionsAndDecimals);
		} else {
			_fractionsAndDecimalsImage.sprite = _practiceSelected;
			_fractionsAndDecimalsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f,0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.FractionsAndDecimals);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.ExponentialEquations.
	/// </summary>
	public void ExponentialEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.ExponentialEquations)) {
			_exponentialEquationsImage.sprite = _practiceNormal;
			_exponentialEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.ExponentialEquations);
		} else {
			_exponentialEquationsImage.sprite = _practiceSelected;
			_exponentialEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(1f, 181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.ExponentialEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.EquationsWithLikeTerms.
	/// </summary>
	public void EquationsWithLikeTerms() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.EquationsWithLikeTerms)) {
			_equationsWithLikeTermsImage.sprite = _practiceNormal;
			_equationsWithLikeTermsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.EquationsWithLikeTerms);
		} else {
			_equationsWithLikeTermsImage.sprite = _practiceSelected;
			_equationsWithLikeTermsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.EquationsWithLikeTerms);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.BasicEquations.
	/// </summary>
	public void BasicEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.BasicEquations)) {
			_basicEquationsImage.sprite = _practiceNormal;
			_basicEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.BasicEquations);
		} else {
			_basicEquationsImage.sprite = _practiceSelected;
			_basicEquationsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.BasicEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Drives ProblemType.VariablesOnOppositeSides, while the image field and method carry the
	/// linear equations name.
	/// </summary>
	public void LinearEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.VariablesOnOppositeSides)) {
			_linearEquationsImage.sprite = _practiceNormal;
			_linearEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.VariablesOnOppositeSides);
		} else {
			_linearEquationsImage.sprite = _practiceSelected;
			_linearEquationsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.VariablesOnOppositeSides);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.RadicalEquations.
	/// </summary>
	public void RadicalEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.RadicalEquations)) {
			_radicalEquationsImage.sprite = _practiceNormal;
			_radicalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.RadicalEquations);
		} else {
			_radicalEquationsImage.sprite = _practiceSelected;
			_radicalEquationsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.RadicalEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.AbsoluteValueEquations.
	/// </summary>
	public void AbsoluteValueEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.AbsoluteValueEquations)) {
			_absoluteValueEquationsImage.sprite = _practiceNormal;
			_absoluteValueEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.AbsoluteValueEquations);
		} else {
			_absoluteValueEquationsImage.sprite = _practiceSelected;
			_absoluteValueEquationsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.AbsoluteValueEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.QuadraticEquations.
	/// </summary>
	public void QuadraticEquations() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.QuadraticEquations)) {
			_quadraticEquationsImage.sprite = _practiceNormal;
			_quadraticEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.QuadraticEquations);
		} else {
			_quadraticEquationsImage.sprite = _practiceSelected;
			_quadraticEquationsImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.QuadraticEquations);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.Inequalities.
	/// </summary>
	public void Inequalities() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.Inequalities)) {
			_inequalitiesImage.sprite = _practiceNormal;
			_inequalitiesImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.Inequalities);
		} else {
			_inequalitiesImage.sprite = _practiceSelected;
			_inequalitiesImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.Inequalities);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Same toggle pattern, for ProblemType.AbsoluteValueInequalities.
	/// </summary>
	public void AbsoluteValueInequalities() {
		if (PrimaryModuleController.Instance.GameTypes.Contains(ProblemType.AbsoluteValueInequalities)) {
			_absoluteValueInequalitiesImage.sprite = _practiceNormal;
			_absoluteValueInequalitiesImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
			PrimaryModuleController.Instance.GameTypes.Remove(ProblemType.AbsoluteValueInequalities);
		} else {
			_absoluteValueInequalitiesImage.sprite = _practiceSelected;
			_absoluteValueInequalitiesImage.gameObject.GetComponentInChildren<Text> ().color = new Color (1f,181f / 255f, 0f);
			PrimaryModuleController.Instance.GameTypes.Add(ProblemType.AbsoluteValueInequalities);
		}

		UpdatePracticeProgressButton ();
	}

	/// <summary>
	/// Clears every category selection first, so GameTypes is empty when the difficulty panel
	/// opens.
	/// </summary>
	public void FreePlayButton() {
		ResetPracticeCategories ();
		DifficultyPrompt ();
	}

	/// <summary>
	/// Empties GameTypes and resets the look of every category button.
	/// </summary>
	private void ResetPracticeCategories() {
		// The shared list is emptied before the visuals are reset. UpdatePracticeProgressButton is
		// not called here, so the progress button keeps its current state.
		PrimaryModuleController.Instance.GameTypes.Clear();

		_absoluteValueInequalitiesImage.sprite = _practiceNormal;
		_absoluteValueInequalitiesImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_linearEquationsImage.sprite = _practiceNormal;
		_linearEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_radicalEquationsImage.sprite = _practiceNormal;
		_radicalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_absoluteValueEquationsImage.sprite = _practiceNormal;
		_absoluteValueEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_quadraticEquationsImage.sprite = _practiceNormal;
		_quadraticEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_rationalEquationsImage.sprite = _practiceNormal;
		_rationalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_systemSubImage.sprite = _practiceNormal;
		_systemSubImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_systemElimImage.sprite = _practiceNormal;
		_systemElimImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_literalEquationsImage.sprite = _practiceNormal;
		_literalEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_inequalitiesImage.sprite = _practiceNormal;
		_inequalitiesImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_fractionsAndDecimalsImage.sprite = _practiceNormal;
		_fractionsAndDecimalsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_exponentialEquationsImage.sprite = _practiceNormal;
		_exponentialEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_equationsWithLikeTermsImage.sprite = _practiceNormal;
		_equationsWithLikeTermsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
		_basicEquationsImage.sprite = _practiceNormal;
		_basicEquationsImage.gameObject.GetComponentInChildren<Text>().color = new Color(255f, 255f, 255f);
	}

	/// <summary>
	/// Closes the practice panel, then flips the difficulty panel. The tutorial panel also opens
	/// the first time only, because ShowedTutorial is written as 1 immediately; within this class,
	/// only ResetShowedTutorial or the Left Shift + P clear bring it back to 0.
	/// </summary>
	public void DifficultyPrompt() {
		_practicePanel.SetActive(false);

		//show tutorial panel once
		if(PlayerPrefs.GetInt("ShowedTutorial", 0) == 0) {
			_tutorialPanel.SetActive(true);
			PlayerPrefs.SetInt("ShowedTutorial", 1);
		}
		// This flips rather than forces the panel on, so calling it while the panel is open closes
		// it.
		_difficultyPanel.SetActive(!_difficultyPanel.activeSelf);
	}

	/// <summary>
	/// Like the other prompt methods below, this flips a single panel's active state, so one button
	/// both opens and closes it.
	/// </summary>
	public void InfoPrompt() {
		_infoPanel.SetActive(!_infoPanel.activeSelf);
	}

	public void SettingsPrompt() {
		_settingsPanel.SetActive(!_settingsPanel.activeSelf);
	}

	public void TutorialPrompt() {
		_tutorialPanel.SetActive(!_tutorialPanel.activeSelf);
	}

	public void QuitPrompt() {
		_quitPanel.SetActive(!_quitPanel.activeSelf);
	}

	/// <summary>
	/// Application.Quit has no effect inside the Unity editor.
	/// </summary>
	public void QuitGame() {
		Application.Quit ();
	}

	/// <summary>
	/// Hides any earlier error before sending the typed user name and password to
	/// AchievementManager, then replaces the login button with the loading animation. The button
	/// stays hidden until OnLoginFailure shows it again.
	/// </summary>
	public void Login() {
		_loginError.SetActive (false);
		AchievementManager.Instance.Login(_zennoTixUserName.text, _zennoTixPassword.text);
		_loginButton.SetActive (false);
		_loadingZennoTix.gameObject.SetActive (true);
		_loadingZennoTix.Play ("Loading");
	}

	public void OnLoginSuccess() {
		Debug.Log ("loginsuccess");
		_loadingZennoTix.gameObject.SetActive (false);
		_loginElements.SetActive (false);
		// The success text's parent object is the container that gets shown. The label is filled
		// from AchievementManager.Instance.UserName, not from the typed field.
		_loginSuccessMessage.transform.parent.gameObject.SetActive (true);
		_loginSuccessMessage.text = AchievementManager.Instance.UserName;
	}

	/// <summary>
	/// Shows the error and brings the login button back so the user can try again.
	/// </summary>
	public void OnLoginFailure() {
		// The input fields keep what was typed, so a retry only needs the button.
		_loadingZennoTix.gameObject.SetActive (false);
		_loginError.SetActive (true);
		_loginButton.SetActive (true);
	}

	/// <summary>
	/// Always closes settings first, then flips the ZennoTix panel; Awake calls this once when the
	/// ZennoTixPrompt setting is on.
	/// </summary>
	public void ZennoTixPrompt() {
		_settingsPanel.SetActive (false);
		_zennoTixPanel.SetActive (!_zennoTixPanel.activeSelf);
	}

	/// <summary>
	/// Runnable from the component's context menu in the editor. Setting 0 makes the next
	/// DifficultyPrompt show the tutorial panel again.
	/// </summary>
	[ContextMenu("ResetShowedTutorial")]
	private void ResetShowedTutorial() {
		PlayerPrefs.SetInt("ShowedTutorial", 0);
	}

	/// <summary>
	/// Shows the button only while at least one category is in GameTypes.
	/// </summary>
	private void UpdatePracticeProgressButton() {
		if (PrimaryModuleController.Instance.GameTypes.Count > 0) {
			_practiceProgressButton.SetActive (true);
		} else {
			_practiceProgressButton.SetActive (false);
		}
	}

	/// <summary>
	/// Hidden toggle. Taps one to four only count; on the fifth tap the ZennoTix prompt setting
	/// flips, a notice shows, and the count restarts, so the flip happens on every fifth tap.
	/// </summary>
	public void ToggleZennoTixPlayerPref() {
		if (_tapCounter < 4) {
			_tapCounter++;
		} else {
			// Uses the same default of 1 as Awake, so with no stored key the first fifth tap turns
			// the prompt off. Taps one to four move the counter from 0 to 4, and the fifth tap
			// sees 4 and flips.
			if (PlayerPrefs.GetInt ("ZennoTixPrompt", 1) > 0) {
				PlayerPrefs.SetInt ("ZennoTixPrompt", 0);
				StartCoroutine (ZennoTixPlayerPrefText (false));
			} else {
				PlayerPrefs.SetInt ("ZennoTixPrompt", 1);
				StartCoroutine (ZennoTixPlayerPrefText (true));
			}
			_tapCounter = 0;
		}
	}

	/// <summary>
	/// Shows text such as "Zennotix Prompt Set To: False", built from bool's ToString. Each call
	/// hides the text three seconds after it started, regardless of later calls.
	/// </summary>
	private IEnumerator ZennoTixPlayerPrefText(bool active) {
		_zennoTixToggleInfo.gameObject.SetActive (true);
		_zennoTixToggleInfo.text = "Zennotix Prompt Set To: " + active;
		yield return new WaitForSeconds (3f);
		_zennoTixToggleInfo.gameObject.SetActive (false);
	}

	/// <summary>
	/// Red marks the timer as off (UseTimer 0) and white as on. Only the stored value and the
	/// colors change here, and the context menu attribute also lets it run from the editor.
	/// </summary>
	[ContextMenu("ToggleTimer")]
	public void ToggleTimer() {
		if(PlayerPrefs.GetInt("UseTimer", 1) > 0) {
			PlayerPrefs.SetInt("UseTimer", 0);
			_timerToggleImage.color = Color.red;
			_timerToggleImage.GetComponentInChildren<Text>().color = Color.red;
		} else {
			PlayerPrefs.SetInt("UseTimer", 1);
			_timerToggleImage.color = Color.white;
			_timerToggleImage.GetComponentInChildren<Text>().color = Color.white;
		}
	}

	/// <summary>
	/// Volume is set only on AudioSources found at the moment of the call, and FindObjectsOfType
	/// returns active objects only. Sources created or enabled later are not touched by this call.
	/// </summary>
	public void ToggleSound() {
		AudioSource[] sources = FindObjectsOfType (typeof(AudioSource)) as AudioSource[];
		if(PlayerPrefs.GetInt("SoundEnabled", 1) > 0) {
			PlayerPrefs.SetInt("SoundEnabled", 0);
			_soundToggleImage.color = Color.red;
			_soundToggleImage.GetComponentInChildren<Text>().color = Color.red;
			foreach (AudioSource source in sources) {
				source.volume = 0f;
			}
		} else {
			PlayerPrefs.SetInt("SoundEnabled", 1);
			_soundToggleImage.color = Color.white;
			_soundToggleImage.GetComponentInChildren<Text>().color = Color.white;
			foreach (AudioSource source in sources) {
				source.volume = 1f;
			}
		}
	}

	/// <summary>
	/// Holding Left Shift while P is pressed this frame deletes every PlayerPrefs key, so
	/// ShowedTutorial, ZennoTixPrompt, UseTimer and SoundEnabled fall back to their defaults.
	/// Button colors stay as they were until the next toggle.
	/// </summary>
	private void Update() {
		if (Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown (KeyCode.P)) {
			ClearPlayerPrefs ();
		}
	}
}
