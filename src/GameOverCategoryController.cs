/*
 * Turns a game-over category box into its activated look and writes a percentage on its tab;
 * MyType exposes which ProblemType the box stands for.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverCategoryController : MonoBehaviour {

    [SerializeField]
    private Image _myBox;
    [SerializeField]
    private Text _myText;
    [SerializeField]
    private Image _myTab;
    [SerializeField]
    private Text _myTabText;

    [SerializeField]
    private Sprite _myActivatedBoxSprite;
    [SerializeField]
    private Color _myTextColor;

    [SerializeField]
    private ProblemType _myType;

    public ProblemType MyType { get{ return _myType; } }


    public void DisplayPercentage(int percent) {
        // Keeps the box's RGB and forces alpha to 1; e.g. percent 75 shows "75%". Nothing here
        // reverts these changes.
        _myBox.color = new Color(_myBox.color.r, _myBox.color.g, _myBox.color.b, 1);
        _myBox.sprite = _myActivatedBoxSprite;
        _myTab.enabled = true;
        _myText.color = _myTextColor;
        _myTabText.text = percent.ToString() + "%";
    }
}
