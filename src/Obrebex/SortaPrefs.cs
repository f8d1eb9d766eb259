using UnityEngine;

namespace Obrebex
{
	/// <summary>
	/// Sort of player preferences: bools kept in PlayerPrefs as the ints 1 and 0.
	/// </summary>
	public static class SortaPrefs
	{
		/// <summary>
		/// The stored bool, or defaultValue when nothing is stored under key. Any stored int other
		/// than 1 reads as false.
		/// </summary>
		public static bool GetBool(string key, bool defaultValue)
		{
			if (PlayerPrefs.HasKey(key) == false)
			{
				return defaultValue;
			}

			return PlayerPrefs.GetInt(key) == 1;
		}

		/// <summary>
		/// Stores value under key and returns whether the stored value changed. Storing under a key
		/// that held nothing counts as a change. PlayerPrefs is written only on a change, since
		/// callers set it on every OnGUI pass.
		/// </summary>
		public static bool SetBool(string key, bool value)
		{
			if (PlayerPrefs.HasKey(key) && GetBool(key, value) == value)
			{
				return false;
			}

			PlayerPrefs.SetInt(key, value == true ? 1 : 0);
			return true;
		}
	}
}
