using UnityEngine;
using UnityEngine.SceneManagement;

public class LandingScreen : MonoBehaviour {

    /// <summary>
    /// Loads the scene named "AsyncLoader" by name, so that scene must be in the build.
    /// </summary>
    public void Push () {

        SceneManager.LoadScene("AsyncLoader");
    }

    // Update is called once per frame
    void Update () {
		
	}
}
