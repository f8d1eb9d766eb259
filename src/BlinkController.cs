using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a random blink animation on this object's Animator every 2.5 to 3.5 seconds.
/// </summary>
public class BlinkController : MonoBehaviour {
	//Animations aren't played perfectly synced if more than one object with Animator is lagged
	//In order to get around this, GUI components will use this script, while gameObjects with
	//Animators will call blink animations themselves
	private Animator _myAnimator;
	[SerializeField]
	private EquationValue _myEquationValue;

	private void Awake() {
		_myAnimator = GetComponent<Animator> ();
	}

	private void Start() {
		StartCoroutine ("BlinkRoutine");
	}

	private IEnumerator BlinkRoutine() {
		while(true) {
			// The int overload of Random.Range excludes the upper bound, so the state name is
			// "1Blink" or "2Blink". Layer -1 with time 0 restarts the state from the beginning.
			_myAnimator.Play (Random.Range (1,3).ToString() + "Blink", -1, 0f);
			yield return new WaitForSeconds (Random.Range(2.5f, 3.5f));
			// After the wait, one more frame is skipped before the next blink.
			yield return null;
		}
	}
}
