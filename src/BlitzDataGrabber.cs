/*
 * Loads question-and-answer sets from ConMan into four static color pools and hands them out one
 * at a time. LoadBlitzData clears the pools and reads the RedBlitz, BlueBlitz and GreenBlitz
 * category trees, filtered by the selected game types when there are any, and only then sets
 * ReadyToPlay. Red data fills both the red and the purple pool, and blue answers lose their blank
 * entries. The Get*ByColor methods pick a random, next or previous entry per color and record it
 * in a per-color current field. The index-based methods and GetLastAccessedBlitzNumberByColor read
 * that field back, so they only give meaningful results after a load and a first pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obrebex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlitzDataGrabber : MonoBehaviour
{
    // ---- Private Variables -----

    private static bool _readyToPlay = false;

    /// <summary>
    /// Per-color pools built by LoadItForReal. All of this state is static, so every
    /// BlitzDataGrabber instance and every caller shares the same lists, and a reload clears them
    /// in place rather than replacing them.
    /// </summary>
    private static List<BlitzStorage> _purpleBlitzes = new List<BlitzStorage>();
    private static List<BlitzStorage> _blueBlitzes = new List<BlitzStorage>();
    private static List<BlitzStorage> _greenBlitzes = new List<BlitzStorage>();
    private static List<BlitzStorage> _redBlitzes = new List<BlitzStorage>();

    /// <summary>
    /// Last entry handed out for each color, compared by reference. Random picks avoid repeating
    /// it, and next/previous step from its position. A reload does not reset these fields, so they
    /// can point at objects that are no longer in the pools.
    /// </summary>
    private static BlitzStorage _currentPurpleBlitz;
    private static BlitzStorage _currentBlueBlitz;
    private static BlitzStorage _currentGreenBlitz;
    private static BlitzStorage _currentRedBlitz;

    private Dictionary<BlitzCategory, List<BlitzStorage>> _blitzData;

    // ---- Public Getters -----

    public static bool ReadyToPlay => _readyToPlay;

    private void Awake()
    {
        
    }

    /// <summary>
    /// Initialize the blitz data
    /// </summary>
    public static void LoadBlitzData()
    {
        // ReadyToPlay reads false for the whole load. It also stays false if any ConMan read
        // throws before the end of LoadItForReal.
        _readyToPlay = false;
        LoadItForReal();
    }

    // Just called by load blitz data, no one else.
    private static void LoadItForReal()
    {
        _readyToPlay = false;
        
        // Clearing first means a second load replaces the earlier data instead of appending
        // duplicates.
        _redBlitzes.Clear();
        _blueBlitzes.Clear();
        _greenBlitzes.Clear();
        _purpleBlitzes.Clear();
        
        // Category names under the RedBlitz root. Each one is both the target of the game-type
        // filter and part of the path to its problems.
        List<string> redBlitzCategories = ConMan.GetStringList("RedBlitz", false);
        
        // Only load the categories that match the selected game types
        
            if (PrimaryModuleController.Instance.GameTypes.Count > 0) {
                // With game types selected, a category is kept when its name contains any load
                // string of any type, by case-sensitive substring match; e.g. a category named
                // FractionsHard is kept for the load string Fractions.
                foreach (var category in redBlitzCategories) {
                    bool loaded = false;
                    foreach (var type in PrimaryModuleController.Instance.GameTypes) {
                        foreach (var str in type.ToLoadDataStringList()) {
                            // Substring match; a category matching two strings or two types is
                            // still loaded only once.
                            if (!loaded && category.Contains(str)) {
                                loaded = true;
                                // Problems are numbered from 1: if the category path lists 3
                                // entries, Problem1 to Problem3 are read. The count is fetched
                                // again on every pass of the loop.
                                for (int i = 1; i <= ConMan.GetStringList($"RedBlitz/{category}", false).Count; i++) {
                                    // Red blitzes
                                    var question = ConMan.GetString($"RedBlitz/{category}/Problem{i}/Question");
                                    var values = ConMan.GetStringList($"RedBlitz/{category}/Problem{i}/Values", false);
                                    var answers = ConMan.GetStringList($"RedBlitz/{category}/Problem{i}/Answers", false);
                                    var correctAnswer = ConMan.GetString($"RedBlitz/{category}/Problem{i}/CorrectAnswer");
                                    // Each red problem becomes two separate BlitzStorage objects,
                                    // one in the purple pool and one in the red pool. Their
                                    // current-blitz tracking and reference comparisons therefore
                                    // stay independent even though the text is the same.
                                    _purpleBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                                    _redBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                                }
                            }
                        }
                    }
                }
            }
            // Else take em all
            else {
                // With no game types selected, every red category is loaded without the substring
                // test, using the same per-problem reads as the filtered branch.
                foreach (var category in redBlitzCategories) {
                    for (int i = 1; i <= ConMan.GetStringList($"RedBlitz/{category}", false).Count; i++) {
                        // Red blitzes
                        var question = ConMan.GetString($"RedBlitz/{category}/Problem{i}/Question");
                        var values = ConMan.GetStringList($"RedBlitz/{category}/Problem{i}/Values", false);
                        var answers = ConMan.GetStringList($"RedBlitz/{category}/Problem{i}/Answers", false);
                        var correctAnswer = ConMan.GetString($"RedBlitz/{category}/Problem{i}/CorrectAnswer");
                        _purpleBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                        _redBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                    }
                }
            }


        
        // Blue categories follow the same filter-or-all rule, but each problem's answer list is
        // filtered before it is stored.
        var blueBlitzCategories = ConMan.GetStringList("BlueBlitz", false);

            if (PrimaryModuleController.Instance.GameTypes.Count > 0) {
                foreach (var category in blueBlitzCategories) {
                    bool loaded = false;
                    
                    foreach (var type in PrimaryModuleController.Instance.GameTypes) {
                        foreach (var str in type.ToLoadDataStringList()) {
                            if (!loaded && category.Contains(str)) {
                                loaded = true;
                                // Logs each matched blue category name; this happens only on the
                                // filtered path.
                                Debug.Log(category);
                                for (int i = 1; i <= ConMan.GetStringList($"BlueBlitz/{category}", false).Count; i++) {
                                    // Blue blitzes
                                    var question = ConMan.GetString($"BlueBlitz/{category}/Problem{i}/Question");
                                    var values = ConMan.GetStringList($"BlueBlitz/{category}/Problem{i}/Values", false);
                                    var answers = ConMan.GetStringList($"BlueBlitz/{category}/Problem{i}/Answers", false);
                                    var correctAnswer = ConMan.GetString($"BlueBlitz/{category}/Problem{i}/CorrectAnswer");
                                   
                                    // Builds a new list that keeps only answers for which
                                    // IsNullOrWhitespace is false, so blank answer entries in the
                                    // data do not become choices; e.g. answers A, empty, B are
                                    // stored as A, B. Values are stored unfiltered.
                                    var strippedAnswers = new List<string>();
                                    foreach (var answer in answers) {
                                        if (!answer.IsNullOrWhitespace()) {
                                            strippedAnswers.Add(answer);
                                        }
                                    }
                                    
                                    _blueBlitzes.Add(new BlitzStorage(question, values, strippedAnswers, correctAnswer));
                                }
                            }
                        }
                    }


                }
            }
            else {
                // Load them all
                foreach (var category in blueBlitzCategories) {
                    // Applies the same blank-answer stripping as the filtered branch, here to
                    // every category.
                    for (int i = 1; i <= ConMan.GetStringList($"BlueBlitz/{category}", false).Count; i++) {
                        // Blue blitzes
                        var question = ConMan.GetString($"BlueBlitz/{category}/Problem{i}/Question");
                        var values = ConMan.GetStringList($"BlueBlitz/{category}/Problem{i}/Values", false);
                        var answers = ConMan.GetStringList($"BlueBlitz/{category}/Problem{i}/Answers", false);
                        var correctAnswer = ConMan.GetString($"BlueBlitz/{category}/Problem{i}/CorrectAnswer");
                        
                        var strippedAnswers = new List<string>();
                        foreach (var answer in answers) {
                            if (!answer.IsNullOrWhitespace()) {
                                strippedAnswers.Add(answer);
                            }
                        }
                        
                        _blueBlitzes.Add(new BlitzStorage(question, values, strippedAnswers, correctAnswer));
                    }
                }
            }
            
            
            // Green categories use the same filter-or-all rule. Green data feeds only the green
            // pool and keeps its answers exactly as read.
            var greenBlitzCategories = ConMan.GetStringList("GreenBlitz", false);
            
            if (PrimaryModuleController.Instance.GameTypes.Count > 0) {
                foreach (var category in greenBlitzCategories) {
                    bool loaded = false;
                    foreach (var type in PrimaryModuleController.Instance.GameTypes) {
                        foreach (var str in type.ToLoadDataStringList()) {
                            if (!loaded && category.Contains(str)) {
                                loaded = true;
                                for (int i = 1; i <= ConMan.GetStringList($"GreenBlitz/{category}", false).Count; i++) {
                                    // Green blitzes
                                    var question = ConMan.GetString($"GreenBlitz/{category}/Problem{i}/Question");
                                    var values = ConMan.GetStringList($"GreenBlitz/{category}/Problem{i}/Values", false);
                                    var answers = ConMan.GetStringList($"GreenBlitz/{category}/Problem{i}/Answers", false);
                                    var correctAnswer = ConMan.GetString($"GreenBlitz/{category}/Problem{i}/CorrectAnswer");
                                    _greenBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                                }
                            }
                        }
                    }
                }
            }
            else {
                // Load em all
                foreach (var category in greenBlitzCategories) {
                    for (int i = 1; i <= ConMan.GetStringList($"GreenBlitz/{category}", false).Count; i++) {
                        // Green blitzes
                        var question = ConMan.GetString($"GreenBlitz/{category}/Problem{i}/Question");
                        var values = ConMan.GetStringList($"GreenBlitz/{category}/Problem{i}/Values", false);
                        var answers = ConMan.GetStringList($"GreenBlitz/{category}/Problem{i}/Answers", false);
                        var correctAnswer = ConMan.GetString($"GreenBlitz/{category}/Problem{i}/CorrectAnswer");
                        _greenBlitzes.Add(new BlitzStorage(question, values, answers, correctAnswer));
                    }
                }
            }
        
        // The counts are logged after all three roots are read. Purple always equals red here,
        // because every purple add is paired with a red add in the same loops.
        Debug.Log($"Blue Blitz count: {_blueBlitzes.Count}");
        Debug.Log($"Red Blitz count: {_redBlitzes.Count}");
        Debug.Log($"Purple Blitz count: {_purpleBlitzes.Count}");
        Debug.Log($"Green Blitz count: {_greenBlitzes.Count}");
        // Indicate that we've loaded the data and are ready to play
        _readyToPlay = true;
    }


    /// <summary>
    /// Get a randomized, but unique blitz value.
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static BlitzStorage GetRandomBlitzByColor(BlitzCategory color)
    {
        // Draws at random from the color's pool and redraws while the pick is the same object as
        // the last one handed out. Two calls in a row therefore differ whenever the pool has more
        // than one entry. With a single entry, the Count check ends the loop and that entry
        // repeats.
        switch (color)
        {
            case BlitzCategory.Purple:
                var purpleStorage = _purpleBlitzes.GetRandom();

                while (purpleStorage == _currentPurpleBlitz && _purpleBlitzes.Count > 1)
                {
                    purpleStorage = _purpleBlitzes.GetRandom();
                }

                // Recording the pick lets the next random call avoid it, and gives next/previous
                // and GetLastAccessedBlitzNumberByColor a position to start from.
                _currentPurpleBlitz = purpleStorage;
                return purpleStorage;
            case BlitzCategory.Blue:
                var blueStorage = _blueBlitzes.GetRandom();

                while (blueStorage == _currentBlueBlitz && _blueBlitzes.Count > 1)
                {
                    blueStorage = _blueBlitzes.GetRandom();
                }

                _currentBlueBlitz = blueStorage;
                return blueStorage;
            case BlitzCategory.Green:
                var greenStorage = _greenBlitzes.GetRandom();

                while (greenStorage == _currentGreenBlitz && _greenBlitzes.Count > 1)
                {
                    greenStorage = _greenBlitzes.GetRandom();
                }

                _currentGreenBlitz = greenStorage;
                return greenStorage;
            case BlitzCategory.Red:
                var redStorage = _redBlitzes.GetRandom();

                while (redStorage == _currentRedBlitz && _redBlitzes.Count > 1)
                {
                    redStorage = _redBlitzes.GetRandom();
                }

                _currentRedBlitz = redStorage;
                return redStorage;
            // Reached only for a BlitzCategory value other than the four colors; callers get null.
            default:
                Debug.LogError("You should never see this but we need a default return value. If you see this, ensure we passed a proper blitz color to GetRandomBlitzByColor.");
                return null;
        }
    }
    
    /// <summary>
    /// Steps forward one entry in the color's pool from the current blitz, wrapping from the last
    /// index back to 0. It stores the result as the new current blitz and returns it.
    /// </summary>
    public static BlitzStorage GetNextBlitzByColor(BlitzCategory color)
    {
        
        List<BlitzStorage> potentialBlitzes = null;
        BlitzStorage currentBlitz = null;
        
          // Picks the pool and the current entry for the color. The later switch writes the result
          // back to the matching static field.
          switch (color)
        {
            case BlitzCategory.Purple:
                potentialBlitzes = _purpleBlitzes;
                currentBlitz = _currentPurpleBlitz;
                break;
            case BlitzCategory.Blue:
                potentialBlitzes = _blueBlitzes;
                currentBlitz = _currentBlueBlitz;
                break;
            case BlitzCategory.Green:
                potentialBlitzes = _greenBlitzes;
                currentBlitz = _currentGreenBlitz;
                break;
            case BlitzCategory.Red:
                potentialBlitzes = _redBlitzes;
                currentBlitz = _currentRedBlitz;
                break;
            default:
                Debug.LogError("You should never see this but we need a default return value. If you see this, ensure we passed a proper blitz color to GetRandomBlitzByColor.");
                return null;
        }

        // A single-entry pool returns that entry without updating the current field. This case is
        // checked before the empty case.
        if (potentialBlitzes.Count == 1)
        {
            // We can only really return one
            return potentialBlitzes[0];
        }

        // An empty pool logs an error and returns null instead of indexing into it.
        if (potentialBlitzes.Count <= 0)
        {
            Debug.LogError("NO LOADED CONTENT");
            return null;
        }

        // Stays 0 when the current blitz is null or no longer in the pool, e.g. before any pick or
        // after a reload. In that case the first call returns index 1 rather than 0.
        int i = 0;
        
        // Find the current index in the list
        foreach (var item in potentialBlitzes)
        {
            // This is a reference comparison. Each loaded entry is a distinct object, so at most
            // one item matches, and IndexOf returns its position.
            if (item == currentBlitz)
            {
                i = potentialBlitzes.IndexOf(item);
            }
        }

        // It's the last item in the list, we need to start at thebeginning.
        // Else, the index just gets iterated.
        if (i + 1 >= potentialBlitzes.Count)
        {
            // E.g. with 4 entries and the current entry at index 3, 3 + 1 = 4 reaches Count, so
            // the walk wraps to index 0.
            i = 0;
        }
        else
        {
            i = i + 1;
        }
        
        // Set the current
        var newIndexItem = potentialBlitzes[i];
        
        // Re-set the current blitz on the main manager.
        switch (color)
        {
            case BlitzCategory.Purple:
                _currentPurpleBlitz = newIndexItem;
                break;
            case BlitzCategory.Blue:
                _currentBlueBlitz = newIndexItem;
                break;
            case BlitzCategory.Green:
                _currentGreenBlitz = newIndexItem;
                break;
            case BlitzCategory.Red:
                _currentRedBlitz = newIndexItem;
                break;
        }
        
        return newIndexItem;
    }
    
    /// <summary>
    /// Get the previous blitz value, wrapping around to the end of the list.
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static BlitzStorage GetPreviousBlitzByColor(BlitzCategory color)
    {
        
        // Uses the same pool selection and the same single-entry and empty checks as
        // GetNextBlitzByColor; only the step direction differs.
        List<BlitzStorage> potentialBlitzes = null;
        BlitzStorage currentBlitz = null;
        
        switch (color)
        {
            case BlitzCategory.Purple:
                potentialBlitzes = _purpleBlitzes;
                currentBlitz = _currentPurpleBlitz;
                break;
            case BlitzCategory.Blue:
                potentialBlitzes = _blueBlitzes;
                currentBlitz = _currentBlueBlitz;
                break;
            case BlitzCategory.Green:
                potentialBlitzes = _greenBlitzes;
                currentBlitz = _currentGreenBlitz;
                break;
            case BlitzCategory.Red:
                potentialBlitzes = _redBlitzes;
                currentBlitz = _currentRedBlitz;
                break;
            default:
                Debug.LogError("You should never see this but we need a default return value. If you see this, ensure we passed a proper blitz color to GetRandomBlitzByColor.");
                return null;
        }

        if (potentialBlitzes.Count == 1)
        {
            // We can only really return one
            return potentialBlitzes[0];
        }

        if (potentialBlitzes.Count <= 0)
        {
            Debug.LogError("NO LOADED CONTENT");
            return null;
        }

        // Stays 0 when the current blitz is missing. The step below then wraps, so a missing
        // current entry yields the last item in the pool.
        int i = 0;
        
        // Find the current index in the list
        foreach (var item in potentialBlitzes)
        {
            if (item == currentBlitz)
            {
                i = potentialBlitzes.IndexOf(item);
            }
        }

        if (i - 1 < 0)
        {
            // E.g. with 4 entries and the current entry at index 0, 0 - 1 is negative, so the
            // result is index 3.
            i = potentialBlitzes.Count - 1;
        }
        else
        {
            i = i - 1;
        }


        
        // Set the current
        var newIndexItem = potentialBlitzes[i];
        
        // Re-set the current blitz on the main manager.
        switch (color)
        {
            case BlitzCategory.Purple:
                _currentPurpleBlitz = newIndexItem;
                break;
            case BlitzCategory.Blue:
                _currentBlueBlitz = newIndexItem;
                break;
            case BlitzCategory.Green:
                _currentGreenBlitz = newIndexItem;
                break;
            case BlitzCategory.Red:
                _currentRedBlitz = newIndexItem;
                break;
        }
        
        return newIndexItem;
    }
    
    /// <summary>
    /// Reports the index of the color's current blitz in its pool. It returns Int32.MaxValue when
    /// nothing has been picked yet, when the current entry is not in the pool, or when the color is
    /// unknown.
    /// </summary>
    public static int GetLastAccessedBlitzNumberByColor(BlitzCategory color)
    {
        // Int32.MaxValue marks "not found" and is never a valid index into a pool.
        int value = Int32.MaxValue;

        switch (color)
        {
            case BlitzCategory.Purple:
                            
                foreach (var item in _purpleBlitzes)
                {
                    if (item == _currentPurpleBlitz)
                    {
                        
                        // Unlike the next/previous methods, this only reads the current field.
                        // Repeated calls return the same index until another Get*ByColor call
                        // moves it.
                        value = _purpleBlitzes.IndexOf(item);
                    }
                }
                break;
            case BlitzCategory.Blue:
                foreach (var item in _blueBlitzes)
                {
                    if (item == _currentBlueBlitz)
                    {
                        value = _blueBlitzes.IndexOf(item);
                    }
                }
                break;
            case BlitzCategory.Green:
                foreach (var item in _greenBlitzes)
                {
                    if (item == _currentGreenBlitz)
                    {
                        value = _greenBlitzes.IndexOf(item);
                    }
                }
                break;
            case BlitzCategory.Red:
                foreach (var item in _redBlitzes)
                {
                    if (item == _currentRedBlitz)
                    {
                        value = _redBlitzes.IndexOf(item);
                    }
                }
                break;
            default:
                Debug.LogError("You should never see this but we need a default return value. If you see this, ensure we passed a proper blitz color to GetLastAccessedBlitzNumberByColor.");
                return value;
        }

        return value;
       
    }
}

/// <summary>
/// Datastorage class that allows us to store values with their corresponding answers.
/// </summary>
public class BlitzStorage
{
    /// <summary>
    /// The fields are set once in the constructor and exposed through getters only; there are no
    /// setters.
    /// </summary>
    private string _question;
    private List<string> _values;
    private List<string> _answers;
    private string _correctAnswer;

    /// <summary>
    /// Keeps the passed lists by reference rather than copying them, so later changes a caller
    /// makes to them show through Values and Answers.
    /// </summary>
    public BlitzStorage(string question, List<string> values, List<string> answers, string correctAnswer)
    {
        _question = question;
        _values = values;
        _answers = answers;
        _correctAnswer = correctAnswer;
    }

    public string Question => _question;
    /// <summary>
    /// Returns the stored list itself, so callers can change its contents even though the property
    /// has no setter.
    /// </summary>
    public List<string> Values => _values;
    public List<string> Answers => _answers;
    public string CorrectAnswer => _correctAnswer;
   
}
