/// <summary>
/// The practice topics a game can be made of; PrimaryModuleController.GameTypes holds the chosen ones.
/// </summary>
public enum ProblemType
{
	BasicEquations,
	EquationsWithLikeTerms,
	VariablesOnOppositeSides,
	FractionsAndDecimals,
	LiteralEquations,
	ExponentialEquations,
	RadicalEquations,
	AbsoluteValueEquations,
	QuadraticEquations,
	Inequalities,
	AbsoluteValueInequalities,
	SystemsSubstitution,
	SystemsElimination
}
