/// <summary>
/// Chosen on the main menu; sets the timer length and how many values start locked.
/// </summary>
public enum Difficulty
{
	Easy,
	Medium,
	Hard
}
