using UnityEngine;

/// <summary>
/// The background the loose tiles lie on. A tile placed here has left its slot and is a child of
/// this object, which is how PrimaryModuleController and DragHandler tell a tile on the background.
/// </summary>
public class BackgroundBank : MonoBehaviour
{
	static BackgroundBank _instance;

	/// <summary>
	/// Falls back to a scene search if used before Awake.
	/// </summary>
	public static BackgroundBank Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BackgroundBank>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Takes the tile out of its slot (clearing the slot's Item if it is this tile) and makes it a
	/// child of the bank with no current slot. The caller sets its position.
	/// </summary>
	public void PlaceValue(EquationValue val)
	{
		EquationSlot slot = val.MyCurrentSlot;
		if (slot && slot.Item == val)
		{
			slot.Item = null;
		}

		val.MyCurrentSlot = null;
		val.transform.SetParent(transform);
	}
}
