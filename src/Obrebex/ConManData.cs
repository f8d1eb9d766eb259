/*
 * Stores the parsed constants of one type in two maps, single entries and lists, both keyed by
 * accessor, and answers lookups with logging. Adding a single value under a name already present
 * marks that name broken. After that, every lookup on it logs and returns the caller's default, an
 * empty list or null. Unknown-accessor errors from GetValue and GetList are logged once per
 * accessor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obrebex
{
    public class ConManData<T>
    {
        private Dictionary<string, T> _entries;
        private Dictionary<string, ConManDataList<T>> _lists;
        private List<string> _brokenAccessors;

        private List<string> _unknownAccessors;
        private List<string> _unknownLists;

        public ConManData()
        {
            _brokenAccessors = new List<string>();
            _entries = new Dictionary<string, T>();
            _lists = new Dictionary<string, ConManDataList<T>>();

            _unknownAccessors = new List<string>();
            _unknownLists = new List<string>();
        }

        public Dictionary<string, T> Entries
        {
            get { return _entries; }
        }

        public Dictionary<string, ConManDataList<T>> Lists
        {
            get { return _lists; }
        }

        private bool IsBroken(string accessor)
        {
            // A linear search over names that failed AddValue; a name appears once per duplicate
            // add.
            return _brokenAccessors.Contains(accessor);
        }

        public bool Contains(string accessor)
        {
            return _entries.ContainsKey(accessor) || _lists.ContainsKey(accessor);
        }

        public void AddValue(string accessor, T value)
        {
            // The first value stays stored but becomes unreachable, since GetValue checks the
            // broken list before the entries.
            if (Contains(accessor))
            {
                Debug.LogError("ConMan: Attempted to add duplicate " + typeof (T) + " - " + accessor);
                _brokenAccessors.Add(accessor);
                return;
            }
            _entries.Add(accessor, value);
        }

        public void AddListValue(string accessor, T value)
        {
            // List appends never check broken names or single entries, so a name can exist in both
            // maps. GetValue then prefers the entry, and GetList the list.
            if (!_lists.ContainsKey(accessor))
            {
                _lists.Add(accessor, new ConManDataList<T>());
            }

            _lists[accessor].List.Add(value);
        }

        private void LogUnknown(string accessor)
        {
            if (!_unknownAccessors.Contains(accessor))
            {
                _unknownAccessors.Add(accessor);
                Debug.LogError("ConMan: Attempted to retrieve unknown " + typeof(T) + " - " + accessor);
            }
        }

        private void LogUnknownList(string accessor)
        {
            if (!_unknownLists.Contains(accessor))
            {
                _unknownLists.Add(accessor);
                Debug.LogError("ConMan: Attempted to retrieve unknown " + typeof(T) + " list - " + accessor);
            }
        }

        public T GetValue(string accessor, T defaultValue, bool logUnknown)
        {
            if (IsBroken(accessor)) 
            {
                Debug.LogError("Accessor is tainted! This was most likely caused by attempting to add multiple values to the same accessor: " + accessor);
                return defaultValue;
            }

            if (_entries.ContainsKey(accessor))
            { return _entries[accessor]; }

            // A list accessor read as a single value returns an element chosen by GetRandom.
            if (_lists.ContainsKey(accessor))
            { return _lists[accessor].List.GetRandom(); }

            if (logUnknown)
            {
                LogUnknown(accessor);
            }
            return defaultValue;
        }

        public List<T> GetList(string accessor, bool failSilently)
        {
            if (IsBroken(accessor))
            {
                Debug.LogError("Accessor is tainted! This was most likely caused by attempting to add multiple values to the same accessor: " + accessor);
                return new List<T>();
            }

            if (_lists.ContainsKey(accessor))
            { return new List<T>(_lists[accessor].List); }

            if (!failSilently)
            { LogUnknownList(accessor); }
            return new List<T>();
        }

        public ConManDataList<T> GetDataList(string accessor)
        {
            if (IsBroken(accessor))
            {
                Debug.LogError("Accessor is tainted! This was most likely caused by attempting to add multiple values to the same accessor: " + accessor);
                return null;
            }

            if (_lists.ContainsKey(accessor))
            { return _lists[accessor]; }

            // Unlike the other lookups, this logs on every call.
            Debug.LogError("ConMan: Attempted to retrieve unknown " + typeof(T) + " list - " + accessor);
            return null;
        }
    }

    public class ConManDataList<T>
    {
        private List<T> _list;
        /// <summary>
        /// Set by the first Sort and never cleared, so values added to List afterwards are not
        /// re-sorted.
        /// </summary>
        private bool _sorted;

        public ConManDataList()
        {
            _list = new List<T>();
            _sorted = false;
        }

        public List<T> List
        {
            get { return _list; }
        }

        public bool Sorted
        {
            get { return _sorted; }
        }

        public void Sort()
        {
            if (_sorted) { return; }
            // Uses the default comparer of T, e.g. ascending order for ints.
            _list.Sort();
            _sorted = true;
        }
    }
}
