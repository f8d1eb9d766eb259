/// <summary>
/// What earned points: one tile locked into its slot, or a whole row locked.
/// </summary>
public enum ScoringType
{
	SlotLocked,
	RowLocked
}
