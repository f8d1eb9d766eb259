/*
 * Shows one blitz value as text on its TextMeshPro child and deactivates itself when the value is
 * blank. Awake must run before MyValue is set, because the setter writes to the text component
 * found there.
 */
using Obrebex;
using TMPro;
using UnityEngine;

public class BlitzValue : MonoBehaviour
{
    private TextMeshProUGUI _myText;

    private string _myValue;

    private BlitzBox _myBox;
    private BlitzCategory _myCategory;

    public string MyValue
    {
        get => _myValue;
        set {
            _myValue = value;
            _myText.text = _myValue;

            if (_myValue.IsNullOrWhitespace()) {
                gameObject.SetActive(false);
            }
            else {
                gameObject.SetActive(true);
            }
        }
    }

    private void Awake()
    {
        _myText = GetComponentInChildren<TextMeshProUGUI>();
        _myBox = GetComponentInParent<BlitzBox>();
        _myCategory = _myBox.Mycategory;
    }
}
