/*
 * Steps through a serialized list of slide objects, showing one at a time; moving past the last
 * slide calls MainMenuController.Instance.StartGame instead of showing another slide.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CategorySpecificTutorial : MonoBehaviour {
	[SerializeField]
	private List<GameObject> _slides;
	private int _openIndex;

	/// <summary>
	/// Needs at least one slide, since index 0 is shown with no count check.
	/// </summary>
	public void OpenTutorial() {
		gameObject.SetActive (true);
		_openIndex = 0;
		CloseSlides ();
		_slides [_openIndex].SetActive (true);
	}

	//Can also be used to start the game if we're out of slides
	public void NextSlide() {
		_openIndex++;
		CloseSlides ();
		if(_openIndex >= _slides.Count) {
			MainMenuController.Instance.StartGame();
		} else {
			_slides [_openIndex].SetActive (true);
		}
	}

	public void PreviousSlide () {
		if (_openIndex > 0) {
			_openIndex--;
			CloseSlides ();
			_slides [_openIndex].SetActive (true);
		}
	}

	private void CloseSlides() {
		foreach (GameObject go in _slides) {
			go.SetActive (false);
		}
	}
}
