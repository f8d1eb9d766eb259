using UnityEngine;

public static class BoxCollider2DExtensions
{
	/// <summary>
	/// Get a really fast "Pythagorean distance", but it has two caveats.
	/// First, it takes size into account (because results are usually bad without it recognized).
	/// Second, it ignores actual ROTATION (there is no available property on boxcollider2d other than size,
	/// which is almost but not quite what we want.
	/// </summary>
	/// <param name="self"></param>
	/// <param name="other"></param>
	/// <returns></returns>
	public static float GetSloppyDistance(this BoxCollider2D self, BoxCollider2D other)
	{
		// Offset is added unscaled and unrotated, matching the rotation-free estimate.
		Vector2 ourActualPosition = self.offset + new Vector2(self.transform.position.x, self.transform.position.y);
		Vector2 otherActualPosition = other.offset + new Vector2(other.transform.position.x, other.transform.position.y);

		// Absolute distance between centers.
		float x = Mathf.Abs(ourActualPosition.x - otherActualPosition.x);
		float y = Mathf.Abs(ourActualPosition.y - otherActualPosition.y);

		// Subtract half width and combined scale of transform to estimate sloppy distance from edge of box.
		x = Mathf.Max(0, x - ((self.size.x * 0.5f * self.transform.localScale.x) + (other.size.x * 0.5f * other.transform.localScale.x)));
		y = Mathf.Max(0, y - ((self.size.y * 0.5f * self.transform.localScale.y) + (other.size.y * 0.5f * other.transform.localScale.y)));

		// Convert result to vector and get the magnitude. This is a more expensive but very close, even accurate enough on occasion approximation.
		return (new Vector2(x, y)).magnitude;
	}
}
