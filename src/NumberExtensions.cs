/// <summary>
/// Reports whether an int is odd; -3 % 2 is -1, still odd.
/// </summary>
public static class NumberExtensions
{
	public static bool IsOdd( this int i ) { return !( i % 2 == 0 ); }
}//eoc
