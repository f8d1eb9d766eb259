using System.Collections.Generic;

public static class ProblemTypeExtensions
{
	/// <summary>
	/// The achievement (badge) name reported when an equation of this topic is solved.
	/// </summary>
	public static string ToAcheivementString(ProblemType type)
	{
		return type + "Solved";
	}

	/// <summary>
	/// The data category names of this topic. Loaders match them with Contains against the
	/// category keys, so no entry may be part of another topic's category name: plain
	/// inequalities load "LinearInequalities", which "AbsoluteValueInequalities" does not contain.
	/// </summary>
	public static List<string> ToLoadDataStringList(this ProblemType type)
	{
		switch (type) {
			case ProblemType.Inequalities:
				return new List<string> { "LinearInequalities" };
			default:
				return new List<string> { type.ToString() };
		}
	}
}
