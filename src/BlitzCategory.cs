/// <summary>
/// The colour of a Blitz box. BlitzController draws a random colour from 0 to the number of names,
/// so the values must run 0..3 without gaps.
/// </summary>
public enum BlitzCategory
{
	Blue = 0,
	Red = 1,
	Green = 2,
	Purple = 3
}
