using System.Collections.Generic;

/// <summary>
/// Named static, but probably shouldn't be... but add or replace isn't "standard"... but
/// could probably do something
/// </summary>
public static class GenericDictionaryExtensions
{
    /// <summary>
    /// Add or replace any entry on a dictionary, with whatever results that causes.
    /// If an add is what occurs, then the return false. Otherwise (a replace), the return true.
    /// This is more efficient than multiple evaluations of either key contains or element contains index, or trying to insert and handling the index out of bounds exception.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dict"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool AddOrReplace<T,K>(this Dictionary<T,K> dict, T key, K value)
    {
        // ContainsKey then indexer looks the key up twice; a null key throws from ContainsKey.
        if (dict.ContainsKey(key) == false)
        {
            dict.Add(key, value);

            return false;
        }

        dict[key] = value;

        // True means an existing value was overwritten.
        return true;
    }

		/// <summary>
		/// Whether the dictionary is null or has no entries.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="K"></typeparam>
		/// <param name="dict"></param>
		/// <returns></returns>
		public static bool IsNullOrEmpty<T, K> (this Dictionary<T,K> dict)
		{
			// Null check first, so calling this on a null dictionary returns true instead of
			// throwing.
			return 
				dict == null || 
				dict.Keys.Count == 0;
		}
}
