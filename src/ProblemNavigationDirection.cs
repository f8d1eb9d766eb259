/// <summary>
/// How the next board problem or Blitz question is picked. Exact shows the current one again.
/// </summary>
public enum ProblemNavigationDirection
{
	Random,
	Next,
	Previous,
	Exact
}
