/*
 * Keeps one object alive across scene loads that loads and then processes ConMan files once. Any
 * later copy destroys itself in Awake.
 */
using Obrebex;
using UnityEngine;

public class ConManInitializer : MonoBehaviour
{
    private static ConManInitializer _instance;

    private void Awake()
    {
        if (_instance == null) {
            DontDestroyOnLoad(this.transform.gameObject);
            ConMan.LoadFiles();
            ProcessConMan();
            _instance = this;

        }
        else {
            Destroy(gameObject);
        }
    }

    private void ProcessConMan() {
        ConMan.ProcessFiles();
    }
}
