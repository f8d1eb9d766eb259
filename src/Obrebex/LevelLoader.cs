/*
 * Unity component that, at start, keeps the listed objects alive across scene loads, optionally
 * limits auto-rotation, waits out the delay and then waits until the assigned ConManWebLoader
 * reports HasLoaded, then loads one scene asynchronously by name or build index.
 */
using UnityEngine;                   
using System.Collections;             

namespace Obrebex {
    public class LevelLoader : MonoBehaviour 
    {
        /// <summary>
        /// -1 means no index; any other value selects loading by build index unless a name is also
        /// set.
        /// </summary>
        public int _levelIndexToLoad = -1;
        public string _levelToLoad;
        
        public float _delay;
        
        public bool _setOrientation;
        public bool _autoLandscapeLeft;
        public bool _autoLandscapeRight;
        public bool _autoPortrait;
        public bool _autoPortraitUpsideDown;

        [SerializeField]ConManWebLoader _conManLoader;
        [SerializeField]GameObject[] _dontDestroyOnLoadTargets;
        
        IEnumerator Start()
        {
            if (_dontDestroyOnLoadTargets != null && _dontDestroyOnLoadTargets.Length > 0)
                foreach (GameObject go in _dontDestroyOnLoadTargets)
                    DontDestroyOnLoad(go);
            
            if (_setOrientation)
            {
                // AutoRotation must be set for the autorotateTo flags below to take effect.
                Screen.orientation = ScreenOrientation.AutoRotation;
                Screen.autorotateToLandscapeLeft = _autoLandscapeLeft;
                Screen.autorotateToLandscapeRight = _autoLandscapeRight;
                Screen.autorotateToPortrait = _autoPortrait;
                Screen.autorotateToPortraitUpsideDown = _autoPortraitUpsideDown;
            }
            
            if (_delay > 0f)
                yield return new WaitForSeconds(_delay);

            // A null loader skips this wait; otherwise it polls once per frame until HasLoaded is
            // true.
            while (_conManLoader != null && _conManLoader.HasLoaded == false)
            {
                yield return null;
            }

			yield return null; //Load screen delay
			
            AsyncOperation action = null;
            
            // When both an index and a name are set, the name takes precedence and an error is
            // logged.
            if( _levelIndexToLoad != -1 && !_levelToLoad.IsNullOrWhitespace() )
            {
                Debug.LogError("LevelLoader contains both an index and a string level to go to - defaulting to string level!");
                action = Application.LoadLevelAsync(_levelToLoad);
            }
            else if( _levelIndexToLoad != -1)
            {
                action = Application.LoadLevelAsync(_levelIndexToLoad);
            }
            else
            {
                action = Application.LoadLevelAsync(_levelToLoad);
            }
			
			// Yielding the operation keeps the coroutine running until the scene load completes.
			if(action != null) yield return action;
        }
    }  
}
