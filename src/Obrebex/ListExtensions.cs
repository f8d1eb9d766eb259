using System.Collections.Generic;
using UnityEngine;

namespace Obrebex
{
    /// <summary>
    /// Small helpers for List&lt;T&gt;. Random picks use UnityEngine.Random, so Random.InitState
    /// makes them repeatable.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// A random element of the list. An empty list gives default(T) (null for classes) and
        /// nothing is logged; a null list throws.
        /// </summary>
        public static T GetRandom<T>(this List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }

            // The int Range excludes its max, so every index 0..Count-1 can be picked.
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// A random element of the list that is not in exceptions. When every element is an
        /// exception, or the list is empty, this gives default(T). A null exceptions list counts
        /// as empty.
        /// </summary>
        public static T GetRandomWithException<T>(this List<T> list, List<T> exceptions)
        {
            List<T> candidates = new List<T>();
            foreach (T item in list)
            {
                if (exceptions == null || exceptions.Contains(item) == false)
                {
                    candidates.Add(item);
                }
            }

            return candidates.GetRandom();
        }

        /// <summary>
        /// Adds the item only when the list does not hold it yet. Returns whether it was added.
        /// </summary>
        public static bool AddUnique<T>(this List<T> list, T item)
        {
            if (list.Contains(item))
            {
                return false;
            }

            list.Add(item);
            return true;
        }

        /// <summary>
        /// Removes the item when present; a missing item is logged as a warning. Returns whether it
        /// was removed.
        /// </summary>
        public static bool RemoveSafe<T>(this List<T> list, T item)
        {
            return list.RemoveSafe(item, true);
        }

        /// <summary>
        /// Removes the item when present. logMissing says whether a missing item is logged as a
        /// warning. Returns whether it was removed.
        /// </summary>
        public static bool RemoveSafe<T>(this List<T> list, T item, bool logMissing)
        {
            if (list.Remove(item))
            {
                return true;
            }

            if (logMissing)
            {
                Debug.LogWarning("RemoveSafe: list does not contain " + item);
            }
            return false;
        }

        /// <summary>
        /// Whether the list is null or has no elements.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
