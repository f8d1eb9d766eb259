/// <summary>
/// Which piece of grid art a slot shows, from its place among its neighbours.
/// </summary>
public enum SlotArtType
{
	Center,
	TopLeft,
	TopRight,
	BottomLeft,
	BottomCenter,
	BottomRight,
	LeftWidow,
	RightWidow
}
