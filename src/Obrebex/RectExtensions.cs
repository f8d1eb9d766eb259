using UnityEngine;

namespace Obrebex
{
    public static class RectExtensions
    {
        /// <summary>
        /// Converts an absolute pixel rect to a screen percentage
        /// </summary>
        public static float ToScreenPercentage( this Rect rect )
        {
            // Each ratio is clamped to 0..1, so a 3840x1080 rect on a 1920x1080 screen gives 1 * 1
            // = 1.
            float widthPercentage = Mathf.Clamp(rect.width / Screen.width, 0f, 1f);
            float heightPercentage = Mathf.Clamp(rect.height / Screen.height, 0f, 1f);
            
            return widthPercentage * heightPercentage;
        }
        
        /// <summary>
        /// Useful for getting the area of a 2D pixel rect
        /// </summary>
        public static float GetArea( this Rect rect )
        {
            // Abs keeps the area positive for rects with a negative width or height.
            return Mathf.Abs(rect.width * rect.height);
        }
    }//eoc
}//end namespace
