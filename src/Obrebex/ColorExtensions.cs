using System.Globalization;
using UnityEngine;

namespace Obrebex
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Parses a string "(r, g, b)", "#r,g,b,a" etc into a Color, the colour counterpart of
        /// Vector3Extensions.Parse. Components are floats (0..1); alpha is 1 when left out.
        /// </summary>
        public static Color Parse( string str )
        {
            if(StringExtensions.IsNullOrWhitespace(str))
            {
                Debug.LogError("Cannot parse null string into a Color");
                return new Color();
            }
            
            // Brackets, spaces and # are removed before splitting, so "(1, 0, 0)" and "#1,0,0,1"
            // both parse.
            str = str.Replace("(", string.Empty)
                .Replace(")", string.Empty)
                    .Replace(" ", string.Empty)
                        .Replace("#", string.Empty);

            string[] componentStrings = str.Split(',');
            
            // Any other number of parts logs an error and gives new Color() (all zero), the same
            // default ConMan.GetColor gives for an unknown accessor.
            if( componentStrings.Length == 3 )
            {
                return new Color( ParseFloat(componentStrings[0]), ParseFloat(componentStrings[1]), ParseFloat(componentStrings[2]), 1f );
            }
            else if( componentStrings.Length == 4 )
            {
                return new Color( ParseFloat(componentStrings[0]), ParseFloat(componentStrings[1]), ParseFloat(componentStrings[2]), ParseFloat(componentStrings[3]) );
            }
            else
            {
                Debug.LogError("Attemped to parse erroneous string as Color " + str);
            }
            
            return new Color();
        }
        
        private static float ParseFloat( string str )
        {
            float retval = 0f;
            
            // A part that fails logs an error and becomes 0 while the other parts are kept.
            if(!float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out retval))
            {
                Debug.LogError("Error parsing float, malform string: " + str);
            }
            
            return retval;
        }
    }
}
