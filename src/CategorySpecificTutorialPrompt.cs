/*
 * Opens the tutorial matching the single problem type selected in PrimaryModuleController and
 * shows it inside a frame object. Awake stores the component in a static field so other code can
 * reach it through Instance. PromptCorrectSpecificTutorial hides the frame, asks
 * EnableCorrectSpecificTutorial to open the matching tutorial, and shows the frame again only when
 * a tutorial was opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategorySpecificTutorialPrompt : MonoBehaviour {

    [SerializeField]
    private CategorySpecificTutorial _TutorialAbsoluteValueEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialAbsoluteValueInequalities;
    [SerializeField]
    private CategorySpecificTutorial _TutorialBasicEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialEquationsWithLikeTerms;
    [SerializeField]
    private CategorySpecificTutorial _TutoriaExponentialEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialFractionsAndDecimals;
    [SerializeField]
    private CategorySpecificTutorial _TutorialInequalities;
    [SerializeField]
    private CategorySpecificTutorial _TutorialLiteralEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialQuadraticEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialRadicalEquations;
    [SerializeField]
    private CategorySpecificTutorial _TutorialSystemsByElimination;
    [SerializeField]
    private CategorySpecificTutorial _TutorialSystemsBySubstitution;
    [SerializeField]
    private CategorySpecificTutorial _TutorialVariablesOnOppositeSides;
    [SerializeField]
    private GameObject _frame;

    /// <summary>
    /// Assigned in Awake, so it stays null until this component wakes, and each later Awake
    /// overwrites it.
    /// </summary>
    private static CategorySpecificTutorialPrompt _instance;
    public static CategorySpecificTutorialPrompt Instance { get { return _instance; } }

    // Use this for initialization
    void Awake () {
        _instance = this;
	}

    /// <summary>
    /// The frame is hidden first so that it stays hidden when no tutorial matches; the return value
    /// tells the caller whether the frame is now shown.
    /// </summary>
    public bool PromptCorrectSpecificTutorial() {
        _frame.SetActive(false);
        if (EnableCorrectSpecificTutorial()) {
            _frame.SetActive(true);
            return true;
        }
        return false;
    }
    public bool EnableCorrectSpecificTutorial() {
        // A tutorial is picked only when exactly one game type is selected; with zero or several
        // types nothing opens and false is returned, e.g. [Inequalities] opens the inequalities
        // tutorial while [Inequalities, BasicEquations] returns false.
        if (PrimaryModuleController.Instance.GameTypes.Count == 1) {
            // Each listed type opens its own serialized tutorial and returns true; any ProblemType
            // without a case here falls through to false.
            switch (PrimaryModuleController.Instance.GameTypes[0]) {
                case ProblemType.BasicEquations:
                    _TutorialBasicEquations.OpenTutorial();
                    return true;
                case ProblemType.AbsoluteValueEquations:
                    _TutorialAbsoluteValueEquations.OpenTutorial();
                    return true;
                case ProblemType.AbsoluteValueInequalities:
                    _TutorialAbsoluteValueInequalities.OpenTutorial();
                    return true;
                case ProblemType.EquationsWithLikeTerms:
                    _TutorialEquationsWithLikeTerms.OpenTutorial();
                    return true;
                case ProblemType.ExponentialEquations:
                    _TutoriaExponentialEquations.OpenTutorial();
                    return true;
                case ProblemType.FractionsAndDecimals:
                    _TutorialFractionsAndDecimals.OpenTutorial();
                    return true;
                case ProblemType.Inequalities:
                    _TutorialInequalities.OpenTutorial();
                    return true;
                case ProblemType.VariablesOnOppositeSides:
                    _TutorialVariablesOnOppositeSides.OpenTutorial();
                    return true;
                case ProblemType.LiteralEquations:
                    _TutorialLiteralEquations.OpenTutorial();
                    return true;
                case ProblemType.QuadraticEquations:
                    _TutorialQuadraticEquations.OpenTutorial();
                    return true;
                case ProblemType.RadicalEquations:
                    _TutorialRadicalEquations.OpenTutorial();
                    return true;
                case ProblemType.SystemsElimination:
                    _TutorialSystemsByElimination.OpenTutorial();
                    return true;
                case ProblemType.SystemsSubstitution:
                    _TutorialSystemsBySubstitution.OpenTutorial();
                    return true;
            }
        }
        return false;
    }
}
