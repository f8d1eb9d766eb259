/*
 * Loads XML constant files from Resources and serves their typed values by slash-separated
 * accessor paths. LoadFiles, reached from every getter, creates the six typed stores and collects
 * the raw text of each TextAsset once. ProcessFiles must then run to parse that text, because the
 * getters never parse anything. Parsing walks each ConMan root element, turns unrecognised element
 * names into path segments, and stores string, float, int, bool, color and vector3 elements as
 * single entries or lists. Getters without a default log unknown accessors; those with one return
 * it silently.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Obrebex
{
    public static class ConMan
    {
        public const string FOLDER_LOCATION = "ConMan";
        public const string FILE_LOCATION_WEB = "ConManSettings";
        public const string FILESET_LOCATION_WEB = "ConManFiles";
        public const string ROOT_NAME = "ConMan";
        
        private const string ROOT_ID_ATTRIBUTE = "rootId";

        public const string STRING_NAME = "string";
        private const string FLOAT_NAME = "float";
        private const string INT_NAME = "int";
        private const string BOOL_NAME = "bool";
        private const string COLOR_NAME = "color";
        private const string VECTOR3_NAME = "vector3";
        private const string CATEGORY_NAME = "Category";
        private const string COMMENT_NAME = "#comment";

        private const string ID_ATTRIBUTE = "id";
        public const string LIST_ATTRIBUTE = "list";
        public const string VALUE_ATTRIBUTE = "val";

        private const string CATEGORY_DELIMITER = "/";

        private const string OVERRIDE_ATTRIBUTE_ID = "override";
        private const string DEFAULT_OVERRIDE = "o";
        private const string EDITOR_OVERRIDE = "e";

        private const string LIST_CHILDREN_ATTRIBUTE = "listChildren";

        public const string FILE_MANIFEST_CATEGORY = "FileManifest";

        private static ConManData<string> _stringData;
        private static ConManData<float> _floatData;
        private static ConManData<int> _intData;
        private static ConManData<bool> _boolData;
        private static ConManData<Color> _colorData;
        private static ConManData<Vector3> _vector3Data;

        /// <summary>
        /// Names the attribute that values are read from. Each root's override attribute sets it,
        /// so it holds the last parsed root's choice.
        /// </summary>
        private static string _currentOverride = DEFAULT_OVERRIDE;
        /// <summary>
        /// Both lists only grow. Repeated LoadConstants calls append the same texts again, and each
        /// ProcessFiles call re-parses every document collected so far, so scalar ids then hit the
        /// duplicate check in ConManData.AddValue.
        /// </summary>
        private static List<string> _fileContents = new List<string>();
        private static List<XmlDocument> _xmlDocs = new List<XmlDocument>();

        public static void LoadFiles()
        { LoadConstants(); }

        public static void ProcessFiles()
        {
            foreach (var content in _fileContents)
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the parser from fetching external resources such as DTDs.
                doc.XmlResolver = null;

                try
                { doc.LoadXml(content); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Debug.Log(content);
                }

                // The document is added even when LoadXml threw.
                _xmlDocs.Add(doc);
            }

            foreach (var doc in _xmlDocs)
            { ParseDoc(doc); }
        }

        public static void LoadConstants(bool forceReload = false)
        {
            // The string store doubles as the loaded flag. forceReload replaces all six stores
            // with empty ones, discarding every parsed value.
            if (!forceReload && _stringData != null) { return; }

            _stringData = new ConManData<string>();
            _floatData = new ConManData<float>();
            _intData = new ConManData<int>();
            _boolData = new ConManData<bool>();
            _colorData = new ConManData<Color>();
            _vector3Data = new ConManData<Vector3>();

            // Loads every TextAsset under a Resources folder named ConMan.
            Object[] loadedAssets = Resources.LoadAll(FOLDER_LOCATION, typeof(TextAsset));

            foreach (var asset in loadedAssets)
            {
                if (asset is TextAsset)
                {
                    var textAsset = asset as TextAsset;
                    // Only the text is kept here; parsing waits for ProcessFiles.
                    _fileContents.Add(textAsset.text);
                }
            }
        }

        public static void LoadDocument(XmlDocument doc)
        {
            // Only makes sure the stores exist. The document is parsed straight away and is not
            // added to _xmlDocs, so ProcessFiles does not parse it again.
            LoadFiles();
            ParseDoc(doc);
        }

        private static void ParseDoc(XmlDocument doc)
        {
            // Only top-level nodes named ConMan are read; all others are ignored.
            foreach (XmlNode node in doc)
            {
                if (node.Name == ROOT_NAME)
                {
                    string currentAccessorBase = null;
                    if (node.Attributes[ROOT_ID_ATTRIBUTE] != null)
                    { currentAccessorBase = node.Attributes[ROOT_ID_ATTRIBUTE].Value; }
                    
                    if (node.Attributes[OVERRIDE_ATTRIBUTE_ID] != null)
                    { _currentOverride = node.Attributes[OVERRIDE_ATTRIBUTE_ID].Value; }
                    else
                    { _currentOverride = DEFAULT_OVERRIDE; }

                    // Comment nodes are skipped here and inside categories; every other child is
                    // parsed.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name != COMMENT_NAME)
                        { ParseNode(childNode, currentAccessorBase); }
                    }
                }
            }
        }

        private static void ParseNode(XmlNode node, string currentAccessorBase)
        {
            if (IsCategory(node))
            { ParseCategory(node, currentAccessorBase); }
            else
            { ParseValue(node, currentAccessorBase); }
        }

        /// <summary>
        /// Every element name other than the six value types counts as a category, including
        /// Category itself and any custom name.
        /// </summary>
        private static bool IsCategory(XmlNode node)
        {
            return node.Name != STRING_NAME
                   && node.Name != FLOAT_NAME
                   && node.Name != INT_NAME
                   && node.Name != BOOL_NAME
                   && node.Name != COLOR_NAME
                   && node.Name != VECTOR3_NAME;
        }

        private static string GetCategoryId(XmlNode node)
        {
            string categoryId = null;

            // A Category element takes its name from id. Any other non-value element whose val
            // attribute is null or whitespace uses its own element name. Otherwise the result is
            // null, and ParseCategory skips the node and its children.
            if (string.Compare(node.Name, CATEGORY_NAME) == 0)
            {
                categoryId = node.Attributes.GetNamedItem(ID_ATTRIBUTE).Value;
            }
            else if (node.Attributes != null && node.Attributes[VALUE_ATTRIBUTE].IsNullOrWhitespace())
            {
                categoryId = node.Name;
            }

            return categoryId;
        }

        private static void ParseCategory(XmlNode node, string currentAccessorBase)
        {
            string categoryId = GetCategoryId(node);
            if (!categoryId.IsNullOrWhitespace())
            {
                // Joins with a slash unless the base is blank: base Enemies and id Orc give
                // Enemies/Orc, while a null base gives just Orc.
                var newBase = (currentAccessorBase.IsNullOrWhitespace() ? currentAccessorBase : currentAccessorBase + CATEGORY_DELIMITER) + categoryId;
                bool listChildren = false;
                // A value that bool.TryParse rejects leaves listChildren false.
                if (!node.Attributes[LIST_CHILDREN_ATTRIBUTE].IsNullOrWhitespace())
                { bool.TryParse(node.Attributes[LIST_CHILDREN_ATTRIBUTE].Value, out listChildren); }

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name != COMMENT_NAME)
                    {
                        if (IsCategory(childNode))
                        {
                            // Records each child category's id as a string list under this path,
                            // so GetStringList("Enemies") returns names such as Orc.
                            _stringData.AddListValue(newBase, GetCategoryId(childNode));
                            
                            if (listChildren)
                            {
                                // Also lists full child paths with a trailing slash under this
                                // path plus Categories, e.g. Enemies/Orc/ under EnemiesCategories.
                                _stringData.AddListValue(newBase + "Categories", newBase + CATEGORY_DELIMITER + GetCategoryId(childNode) + CATEGORY_DELIMITER);
                                Debug.LogWarning("ConMan ListChildren behavior has been depreciated. Please consider revising the code related to: " + newBase);
                            }
                        }

                        // Categories and values alike recurse with the extended path as their
                        // base.
                        ParseNode(childNode, newBase);
                    }
                }
            }
        }

        private static string GetAccessor(string currentAccessorBase, XmlNode node, out bool isList)
        {
            // A list attribute supplies the last segment instead of id: base Enemies/Orc with
            // list="speeds" gives Enemies/Orc/speeds and marks the node as a list. With neither
            // attribute, the Value read throws, and ParseValue catches it.
            string accessor = currentAccessorBase.IsNullOrWhitespace() ? currentAccessorBase : currentAccessorBase + CATEGORY_DELIMITER;
            isList = node.Attributes.GetNamedItem(LIST_ATTRIBUTE) != null;
            accessor += isList ? node.Attributes.GetNamedItem(LIST_ATTRIBUTE).Value : node.Attributes.GetNamedItem(ID_ATTRIBUTE).Value;
            return accessor;
        }

        private static void ParseValue(XmlNode node, string currentAccessorBase)
        {
            bool isList = false;

            string accessor = null;
            try
            { accessor = GetAccessor(currentAccessorBase, node, out isList); }
            catch (Exception e)
            { 
                // A node missing both id and list ends here; it is logged with its base path and
                // skipped.
                Debug.LogError("ConMan: Unable to properly get accessor, good luck! " + currentAccessorBase ); 
                Debug.LogError("Exception was: " + e);
                return;
            }

            try
            {
                // The current override attribute wins when present and not blank; otherwise val is
                // read. In the editor, a non-blank e attribute beats both.
                XmlAttribute valueNode = node.Attributes[_currentOverride].IsNullOrWhitespace() ? node.Attributes[VALUE_ATTRIBUTE] : node.Attributes[_currentOverride];
                
                if (Application.isEditor && !node.Attributes[EDITOR_OVERRIDE].IsNullOrWhitespace())
                { valueNode = node.Attributes[EDITOR_OVERRIDE]; }

                if (string.Compare(node.Name, STRING_NAME) == 0)
                {
                    string value = valueNode.Value;
                    // Turns literal backslash-n and backslash-r sequences into line breaks.
                    // Strings are never split, so commas stay in the text.
                    value = value.Replace("\\n", "\n").Replace("\\r", "\r");

                    // A repeated scalar id is handled by AddValue, which marks the accessor
                    // broken.
                    if (isList)
                    { _stringData.AddListValue(accessor, value); }
                    else
                    { _stringData.AddValue(accessor, value); }
                    return;
                }

                // Color and vector3 values are split on semicolons, so commas are left inside each
                // piece for its parser; every other type splits on commas.
                char[] delimiter = 
                    string.Compare(node.Name, COLOR_NAME) == 0 || string.Compare(node.Name, VECTOR3_NAME) == 0 ? 
                        new[] { ';' } : new[] { ',' };
                string[] valuesToParse = valueNode.Value.Split(delimiter);

                // More than one piece makes the accessor a list even without a list attribute:
                // val="3,5" on an int stores the list [3, 5].
                isList = isList || (valuesToParse.Length > 1);

                // Pieces are stored one at a time, so a parse error keeps what came before:
                // "1,x,3" on an int leaves [1] before the catch logs.
                foreach (var valueString in valuesToParse)
                {
                    if (string.Compare(node.Name, FLOAT_NAME) == 0)
                    {
                        // Every f is removed and the number is read with invariant culture, so
                        // "1.5f" becomes 1.5. int.Parse below uses the current culture instead.
                        var value = float.Parse(valueString.Replace("f", string.Empty), CultureInfo.InvariantCulture);
                        if (isList)
                        { _floatData.AddListValue(accessor, value); }
                        else
                        { _floatData.AddValue(accessor, value); }
                    }
                    else if (string.Compare(node.Name, INT_NAME) == 0)
                    {
                        var value = int.Parse(valueString);
                        if (isList)
                        { _intData.AddListValue(accessor, value); }
                        else
                        { _intData.AddValue(accessor, value); }
                    }
                    else if (string.Compare(node.Name, BOOL_NAME) == 0)
                    {
                        var value = bool.Parse(valueString);
                        if (isList)
                        { _boolData.AddListValue(accessor, value); }
                        else
                        { _boolData.AddValue(accessor, value); }
                    }
                    else if (string.Compare(node.Name, COLOR_NAME) == 0)
                    {
                        var value = ColorExtensions.Parse(valueString);
                        if (isList)
                        { _colorData.AddListValue(accessor, value); }
                        else
                        { _colorData.AddValue(accessor, value); }
                    }
                    else if (string.Compare(node.Name, VECTOR3_NAME) == 0)
                    {
                        var value = Vector3Extensions.Parse(valueString);
                        if (isList)
                        { _vector3Data.AddListValue(accessor, value); }
                        else
                        { _vector3Data.AddValue(accessor, value); }
                    }
                }
            }
            catch (Exception e)
            {
                // This catch also covers a missing value attribute, whose null Value read throws
                // before any parse.
                Debug.LogError("ConMan: Unable to properly parse node " + accessor);
                Debug.LogError("Exception was: " + e);
            }
        }

        public static string GetString(string accessor)
        {
            LoadFiles();
            // Passing true makes a missing accessor log once and return null.
            return _stringData.GetValue(accessor, null, true);
        }

        public static string GetString(string accessor, string defaultValue)
        {
            LoadFiles();
            return _stringData.GetValue(accessor, defaultValue, false);
        }

        public static List<string> GetStringList(string accessor, bool failSilently = false)
        {
            LoadFiles();
            // Returns a copy; failSilently suppresses the unknown-list log.
            return _stringData.GetList(accessor, failSilently);
        }

        public static bool HasString(string accessor)
        {
            LoadFiles();
            // Counts both single entries and lists, and never logs.
            return _stringData.Contains(accessor);
        }

        public static float GetFloatSquared(string accessor)
        {
            var value = GetFloat(accessor);
            return (value * value);
        }

        /// <summary>
        /// The int default is widened to float before squaring.
        /// </summary>
        public static float GetFloatSquared(string accessor, int defaultValue)
        {
            var value = GetFloat(accessor, defaultValue);
            return (value * value);
        }

        public static float GetFloatRange(string accessor)
        {
            LoadFiles();
            // GetDataList logs on its own when the list is missing, and 0 is returned.
            ConManDataList<float> list = _floatData.GetDataList(accessor);
            if (list == null) { return 0; }

            if (list.List.Count != 2)
            {
                Debug.LogError("Attempted to get range from a list with " + list.List.Count + " elements, must be 2!");
                return 0;
            }

            // Picks between the two stored floats in their stored order; Unity's float
            // Random.Range can return either end.
            return UnityEngine.Random.Range(list.List[0], list.List[1]);
        }

        public static float GetFloat(string accessor)
        {
            LoadFiles();
            // The single-argument getters log missing accessors once and return the type's zero
            // value. List-backed accessors return one element picked by GetRandom.
            return _floatData.GetValue(accessor, 0f, true);
        }

        public static float GetFloat(string accessor, float defaultValue)
        {
            LoadFiles();
            return _floatData.GetValue(accessor, defaultValue, false);
        }

        public static List<float> GetFloatList(string accessor, bool failSilently = false)
        {
            LoadFiles();
            return _floatData.GetList(accessor, failSilently);
        }

        public static bool HasFloat(string accessor)
        {
            LoadFiles();
            return _floatData.Contains(accessor);
        }

        public static int GetIntSquared(string accessor)
        {
            var value = GetInt(accessor);
            return (value * value);
        }

        public static int GetIntSquared(string accessor, int defaultValue)
        {
            var value = GetInt(accessor, defaultValue);
            return (value * value);
        }

        public static int GetIntRange(string accessor)
        {
            LoadFiles();
            ConManDataList<int> list = _intData.GetDataList(accessor);
            // With no list, the single int entry is read instead, and it is logged again if that
            // is missing too.
            if (list == null) { return GetInt(accessor); }

            // A one-element list is returned as it is, with no random pick.
            if (list.List.Count == 1) { return list.List[0]; }

            if (list.List.Count != 2)
            {
                Debug.LogError("Attempted to get range from a list with " + list.List.Count + " elements, must be 2!");
                return 0;
            }
            
            // Sorts the stored list in place, only once, so the smaller bound comes first. Int
            // Random.Range excludes the upper bound, so [5, 2] yields 2, 3 or 4.
            list.Sort();

            return UnityEngine.Random.Range(list.List[0], list.List[1]);
        }

        public static int GetInt(string format, string param, string paramDefault)
        {
            // The fallback is read first and logged if missing. With format Enemy/{0}/hp, param
            // Orc and paramDefault Default, it reads Enemy/Default/hp, then Enemy/Orc/hp silently.
            return GetInt(string.Format(format, param), GetInt(string.Format(format, paramDefault)));
        }

        public static int GetInt(string accessor)
        {
            LoadFiles();
            return _intData.GetValue(accessor, 0, true);
        }

        public static int GetInt(string accessor, int defaultValue)
        {
            LoadFiles();
            return _intData.GetValue(accessor, defaultValue, false);
        }

        public static List<int> GetIntList(string accessor, bool failSilently = false)
        {
            LoadFiles();
            return _intData.GetList(accessor, failSilently);
        }

        public static bool HasInt(string accessor)
        {
            LoadFiles();
            return _intData.Contains(accessor);
        }

        public static bool GetBool(string accessor)
        {
            LoadFiles();
            return _boolData.GetValue(accessor, false, true);
        }

        public static bool GetBool(string accessor, bool defaultValue)
        {
            LoadFiles();
            return _boolData.GetValue(accessor, defaultValue, false);
        }

        public static List<bool> GetBoolList(string accessor, bool failSilently = false)
        {
            LoadFiles();
            return _boolData.GetList(accessor, failSilently);
        }

        public static bool HasBool(string accessor)
        {
            LoadFiles();
            return _boolData.Contains(accessor);
        }

        public static Color GetColor(string accessor)
        {
            LoadFiles();
            // new Color() has every component zero, including alpha.
            return _colorData.GetValue(accessor, new Color(), true);
        }

        public static Color GetColor(string accessor, Color defaultValue)
        {
            LoadFiles();
            return _colorData.GetValue(accessor, defaultValue, false);
        }

        public static List<Color> GetColorList(string accessor, bool failSilently = false)
        {
            LoadFiles();
            return _colorData.GetList(accessor, failSilently);
        }

        public static bool HasColor(string accessor)
        {
            LoadFiles();
            return _colorData.Contains(accessor);
        }

        public static Vector3 GetVector3(string accessor)
        {
            LoadFiles();
            return _vector3Data.GetValue(accessor, Vector3.zero, true);
        }

        public static Vector3 GetVector3(string accessor, Vector3 defaultValue)
        {
            LoadFiles();
            return _vector3Data.GetValue(accessor, defaultValue, false);
        }

        public static List<Vector3> GetVector3List(string accessor, bool failSilently = false)
        {
            LoadFiles();
            return _vector3Data.GetList(accessor, failSilently);
        }

        public static bool HasVector3(string accessor)
        {
            LoadFiles();
            return _vector3Data.Contains(accessor);
        }

        public static Quaternion GetRotation(string accessor)
        {
            // The stored vector is treated as Euler angles in degrees.
            return Quaternion.Euler(GetVector3(accessor));
        }

        public static Quaternion GetRotation(string accessor, Vector3 defaultValue)
        {
            return Quaternion.Euler(GetVector3(accessor, defaultValue));
        }
    }
}
