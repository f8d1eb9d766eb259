using System.Collections.Generic;
using Obrebex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its background sprites behind the board and changes it with each new problem.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
	[SerializeField] Image _background; // The image the background sprite is shown on
	[SerializeField] List<Sprite> _backgrounds = new List<Sprite>(); // The backgrounds to choose from

	static BackgroundHandler _instance;

	/// <summary>
	/// Falls back to a scene search if used before Awake.
	/// </summary>
	public static BackgroundHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BackgroundHandler>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Shows a random background other than the one shown now. With no other sprite in the list,
	/// the background stays as it is.
	/// </summary>
	public void CycleToDifferentRandomBackground()
	{
		List<Sprite> others = new List<Sprite>();
		foreach (Sprite sprite in _backgrounds)
		{
			if (sprite != null && sprite != _background.sprite)
			{
				others.Add(sprite);
			}
		}

		if (others.Count > 0)
		{
			_background.sprite = others.GetRandom();
		}
	}
}
