using UnityEngine;
using System.Xml;

namespace Obrebex
{
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// This tests if an xmlAttribute is null or whitespace
        /// </summary>
        /// <returns>True if it is null, or its value is whitespace.</returns>
        public static bool IsNullOrWhitespace(this XmlAttribute att)
        {
            // Short-circuit means Value is read only when the attribute exists; a missing
            // attribute counts as blank.
            return att == null || StringExtensions.IsNullOrWhitespace(att.Value);
        }
    }
}
