using UnityEngine;

public static class TextureExtensions
{
	/// <summary>
	/// Valid indices run 0..width-1 and 0..height-1.
	/// </summary>
	public static bool IsInBounds( this Texture2D texture, int x, int y )
	{
		if( x < 0 || y < 0 )
		{
			return false;
		}
		
		if( x > texture.width - 1 || y > texture.height - 1)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// This will, the method called on the texture, will query if the pixel can be set so not to throw errors
	/// </summary>
	public static void SafeSetPixel( this Texture2D texture, int x, int y, Color color )
	{
		// Out-of-range coordinates are skipped silently instead of being passed to SetPixel.
		if( texture.IsInBounds( x, y) )
		{
			texture.SetPixel(x, y, color);
		}
	}
}
