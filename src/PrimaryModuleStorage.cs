using System.Collections.Generic;

/// <summary>
/// One board problem: its topic, one value per grid cell (row by row, blank for an empty cell) and
/// its distractor values.
/// </summary>
public class PrimaryModuleStorage
{
	private ProblemType _myType;
	private List<string> _values;
	private List<string> _distractors;

	public PrimaryModuleStorage(ProblemType myType, List<string> values, List<string> distractors)
	{
		_myType = myType;
		_values = values;
		_distractors = distractors;
	}

	public ProblemType MyType => _myType;
	public List<string> Values => _values;
	public List<string> Distractors => _distractors;
}
