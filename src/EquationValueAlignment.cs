/// <summary>
/// The kind of term a tile holds; it picks the tile's art and animations.
/// </summary>
public enum EquationValueAlignment
{
	Neutral,
	Operator,
	Additive,
	Subtractive,
	Multiplicative,
	Divisive,
	Exponential,
	Squared,
	Cubed,
	Log,
	SquareRoot,
	CubeRoot
}
