using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;

namespace Obrebex {
    public static class StringExtensions
    {
        /// <summary>
        /// Useful for parsing where we may not know the exact casing, or the names might have different whitespaces, punctuation, etc.
        /// </summary>
        public static string ToStrippedLowercase( this string s )
        {
            // Lowercases, then drops everything but ASCII letters and digits, so "Hello World!"
            // gives "helloworld"; accented letters are dropped too.
            return Regex.Replace(s.ToLower(), "[^a-zA-Z0-9]", string.Empty);
        }
        public static bool IsNullOrWhitespace(this string s){ return (s == null || s.Trim().Length == 0); }
        
        public static string ToTitleCase( this string str )
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            
            TextInfo textInfo = cultureInfo.TextInfo;
            
            // Lowercased first because TextInfo.ToTitleCase leaves all-caps words as they are;
            // casing rules follow the current thread's culture.
            return textInfo.ToTitleCase( str.ToLower() );
        }
        
        /// <summary>
        /// Word wrap using spaces
        /// </summary>
        public static string WordWrap(this string p_string, int p_maxCharsXRow)
        {
            if (p_string.Length <= p_maxCharsXRow) return p_string;

            // LastIndexOf searches backwards from index max, so the cut space may sit at that
            // index: "aaa bbb" with max 5 gives "aaa\nbbb".
            int spaceIndex = p_string.LastIndexOf(" ", p_maxCharsXRow);
            // If no space lies within the first max+1 characters, the rest is returned unwrapped.
            if (spaceIndex == -1) return p_string;
 
            return p_string.Substring(0, spaceIndex) + "\n" + WordWrap(p_string.Substring(spaceIndex + 1), p_maxCharsXRow);
        }
        
        /// <summary>
        /// NOTE: THIS WILL LIKELY BE SPLIT UP BY THE MOST OF THE FONTS, SO COMPLETE JUSTIFICATION ALGORITHMS ARE NEEDED
        /// FOR BEST PERFORMANCE AND ALIGNMENT!
        /// </summary>
        public static List<string> SplitByLength(this string str, int maxLength, bool attemptDelimitOnNewLine = false)
        {
            // Short strings return before line endings are normalised, even if they contain
            // newlines.
            if (str.Length <= maxLength)
            {
                return new List<string>(){str};
            }
            
            List<string> stringPieces = new List<string>();
            
            if (attemptDelimitOnNewLine)
            {
                str = str.Replace("\r\n", "\n").Replace("\r", "\n");
            }
            
            // maxLength must be at least 1; with 0 a pass cuts nothing off.
            while (str.Length > maxLength)
            {
                int newLineIndex = str.IndexOf("\n");
                // Cuts at a newline that comes before maxLength; the newline stays at the start of
                // the next piece, and a newline at index 0 is ignored so that piece is cut at
                // maxLength.
                int splitLength = attemptDelimitOnNewLine && newLineIndex > 0 ? Mathf.Min(maxLength, newLineIndex) : maxLength;
                
                stringPieces.Add(str.Substring(0, splitLength));
                str = str.Substring(splitLength);
            }
            
            if (str.Length > 0)
            {
                stringPieces.Add(str);
            }
            
            return stringPieces;
        }
        
        /// <summary>
        /// Useful for importing strings from excel doc by ignoring BOM
        /// </summary>
        public static string GetTextWithoutBOM ( this string str )
        {
            MemoryStream memStream = new MemoryStream( ToByteArray(str) ); // byte[]
            // true lets StreamReader detect the encoding from a byte order mark and skip it.
            StreamReader streamReader = new StreamReader ( memStream, true );
            string textWithoutBOM = streamReader.ReadToEnd ( );
            
            streamReader.Close();
            memStream.Close();
            
            return textWithoutBOM;
        }
        
        /// <summary>
        /// Converts a string tp a byte array
        /// </summary>
        public static byte[] ToByteArray( this string str )
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            // GetBytes adds no byte order mark, so only one already in the string reaches the
            // reader.
            return encoding.GetBytes(str);
        }
        
        /// <summary>
        /// Converts a byte array to the combined string, UTF8 encoded.
        /// </summary>
        public static string ToCombinedString( this byte[] input)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetString(input);
        }
        
        public static List<string> SplitToList(this string str, bool errorOnNullOrWhitespace, params char[] splitChars)
        {
            // Null, empty or whitespace-only input gives an empty list, never null.
            if(str.IsNullOrWhitespace())
            {
                if(errorOnNullOrWhitespace)
                    Debug.LogError("ATTEMPTED TO SPLIT NULL OR EMPTY STRING");
                return new List<string>();
            }
            // Empty entries are kept, so "a,,b" gives three items.
            return str.Split(splitChars).ToList();
        }
        
        public static List<string> SplitToList(this string str)
        {
            // Splits on commas and logs an error for blank input.
            return SplitToList(str, true, ',');
        }
        
        public static void TrimContents(this List<string> list)
        {
            for (int i = 0; i < list.Count;i++)
            list[i] = list[i].Trim();
        }
    }//EOE
}//EON
