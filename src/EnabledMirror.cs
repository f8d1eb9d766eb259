using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Allows for a GameObject to mirror the enabled state of another, and then promptly destroy itself.
/// </summary>
[ExecuteInEditMode]
public class EnabledMirror : MonoBehaviour
{
	//
	// Open or Closed for Modification
	//

	// Mirrored objects must match the enabled state of this GameObject.
	[SerializeField]
	private List<GameObject> _mirrorEnabledTargets = new List<GameObject>();

	// Mirrored objects must match the opposite of the enabled state of this GameObject.
	[SerializeField]
	private List<GameObject> _mirrorNotEnableTargets = new List<GameObject>();

	// So you can see it's setup first and/or for runtime enabling/disabling, set this to false.
	// Saves on overhead and keeps hierarchy/inspector clean.
	// Note that target GameObjects' enabled values will remain, so it's just the logic being removed that's valuable.
	[SerializeField]
	private bool _destroyScriptOnStart = true;

	/// <summary>
	/// Awake! Updates our mirrored targets!
	/// </summary>
	private void Awake()
	{
		UpdateMirroredTargets();
	}

	private void Start()
	{
		// In edit mode the script is never destroyed, so inspector changes keep mirroring.
		if (Application.isPlaying == false)
		{
			return;
		}

		// Destroy after enabling/disabling as desired.
		if (_destroyScriptOnStart == true)
		{
			// Targets keep the state set in Awake; only this component is removed.
			Destroy(this);
		}
	}

	/// <summary>
	/// Basically just copies what we do in Awake().
	/// Useful for live tweaking of the enabled state.
	/// </summary>
	private void OnEnable()
	{
		UpdateMirroredTargets();
	}

	/// <summary>
	/// Basically just copies what we do in Awake().
	/// Useful for live tweaking of the enabled state.
	/// </summary>
	private void OnDisable()
	{
		// OnDisable also fires when this object deactivates, so targets follow deactivation.
		UpdateMirroredTargets();
	}

	/// <summary>
	/// Update both mirrored and not mirrored targets.
	/// </summary>
	private void UpdateMirroredTargets()
	{
		// Enable or disable associated mirrors.
		if (_mirrorEnabledTargets != null)
		{
			foreach (var target in _mirrorEnabledTargets)
			{
				if (target == null)
				{
					continue;
				}
				// activeInHierarchy counts parents too, so a child under an inactive parent
				// disables mirror targets.
				target.SetActive(gameObject.activeInHierarchy);
			}
		}

		if (_mirrorNotEnableTargets != null)
		{
			foreach (var target in _mirrorNotEnableTargets)
			{
				if (target == null)
				{
					continue;
				}
				// Inverse targets always take the opposite state of this object.
				target.SetActive(!gameObject.activeInHierarchy);
			}
		}
	}
}
