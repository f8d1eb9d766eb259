/*
 * Drives a login panel from the manager's events: the panel starts hidden, appears once the
 * connection is ready, hides on a successful login and reappears on failure with the password
 * cleared. OnLogin sends the typed credentials and disables the button, relabelled to show
 * progress, until LoginFailure enables it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Zennotix;

public class Login : MonoBehaviour {

	public InputField userNameInput;
	public InputField passwordInput;
	public Button loginButton;
	
	void Start () {
		// Subscribing before the panel hides itself lets ZennotixReady show it again later, since
		// the handlers stay attached while the object is inactive.
		ZennotixManager.Instance().ZennotixReadyEvent += ZennotixReady;
		ZennotixManager.Instance().LoginSuccessEvent += LoginSuccess;
		ZennotixManager.Instance().LoginFailureEvent += LoginFailure;
		gameObject.SetActive(false);

		RectTransform rt = GetComponent<RectTransform>();
		rt.offsetMax = rt.offsetMin = Vector2.zero;
	}

	private void ZennotixReady(User user, System.EventArgs e) {
		Debug.Log ("Login.ZennotixReady: Connection to Zennotix established");
		gameObject.SetActive(true);
	}
	
	private void LoginSuccess(User user, ZennotixLoginEventArgs e) {
		Debug.Log ("Login.LoginSuccess");
		gameObject.SetActive(false);
	}
	
	private void LoginFailure(User user, ZennotixLoginEventArgs e) {
		Debug.Log ("Login.LoginFailure");
		gameObject.SetActive(true);
		passwordInput.text = string.Empty;
		loginButton.enabled = true;
		loginButton.GetComponentInChildren<Text>().text="LOGIN";
	}

	public void OnLogin () {
		string username = userNameInput.text;
		string password = passwordInput.text;
		ZennotixManager.Instance().AuthenticateLocalPlayer(username, password);
		loginButton.enabled = false;
		loginButton.GetComponentInChildren<Text>().text="CONNECTING...";
	}
}
