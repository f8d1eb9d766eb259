/*
 * Runs a two-step tutorial: enabling this object shows and plays the first panel, the first click
 * swaps to the second panel, and the next click hides this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private Animator TutA;
    [SerializeField]
    Animator TutB;

    /// <summary>
    /// Reset by OnEnable, so showing the tutorial again restarts at the first panel.
    /// </summary>
    bool first = true;

	void OnEnable()
    {
        TutA.gameObject.SetActive(true);
        TutB.gameObject.SetActive(false);
        TutA.Play("TutA");
        first = true;
    }
	public void OnClick()
    {
        if (first)
        {
            TutA.gameObject.SetActive(false);
            TutB.gameObject.SetActive(true);
            TutB.Play("TutB");
            first = false;
        }
        else
        {
            // Disabling this object means OnEnable runs again the next time it is shown.
            gameObject.SetActive(false);
        }
    }
}
