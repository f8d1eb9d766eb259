/*
 * Checks the board and Blitz rules in isolation, mostly on a board opened through StartBoard, by
 * reaching private PrimaryModuleController methods through reflection. Grid rewrites tile values
 * in a seven-column layout, and Slot reads slots by 1-based row and column, so each test can set
 * up an exact pattern before calling the method under test. The data tests open the Game scene
 * without a board. They reload BlitzDataGrabber or PrimaryModuleDataGrabber after changing
 * Pmc.GameTypes, then step through the questions to check wrapping, filtering and random picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Obrebex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the game jobs rest on (issue 9), as the comments of the game classes state them.
public class GameRuleTests : GameFixture
{
	/// <summary>
	/// Reads the controller through its static Instance, while GameTests finds it by object name.
	/// </summary>
	static PrimaryModuleController Pmc
	{
		get { return PrimaryModuleController.Instance; }
	}

	static void Call(object target, string method, params object[] args)
	{
		// Looks up only non-public instance methods by name, so a renamed method makes GetMethod
		// return null and the call throw.
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	/// <summary>
	/// Parses the timer label as a whole number; any other text throws.
	/// </summary>
	static int Timer()
	{
		return int.Parse(Get<Text>("TimerText").text);
	}

	/// <summary>
	/// Puts every tile home and gives the grid these rows (cells comma-separated), the rest blank.
	/// </summary>
	static void Grid(params string[] rows)
	{
		// Each tile is reset and blanked first, so no value from the loaded problem survives into
		// the pattern.
		foreach (EquationValue v in Pmc.ValuesInProblem)
		{
			v.Reset(false);
			v.Value = "";
		}
		// Cell c of row r becomes tile r*7+c; for example, row 3 cell 2 is tile 2*7+1 = 15. Rows
		// and cells left out stay blank.
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(',');
			for (int c = 0; c < cells.Length; c++)
				Pmc.ValuesInProblem[r * 7 + c].Value = cells[c];
		}
		// Filler flags are cleared on every active slot, so PrepareSlotArt decides the fillers
		// from the new pattern alone.
		foreach (EquationSlot slot in Pmc.ActiveRows.SelectMany(r => r.MySlots))
			slot.IsFiller = false;
	}

	static EquationSlot Slot(int row, int column)
	{
		// Both coordinates are 1-based: Slot(5, 2) is ActiveRows[4].MySlots[1].
		return Pmc.ActiveRows[row - 1].MySlots[column - 1];
	}

	[Fact]
	public void CleanUpValueTurnsTheDataMarkupIntoRichText()
	{
		// The right-hand strings are the rich text for each markup. A second caret closes the
		// superscript (2^x+1^), and the four relations become the single characters [ ] : ; that
		// the alignment test uses.
		string[,] cases =
		{
			{ "  2x+x ", "2<i>x</i>+<i>x</i>" },
			{ "log(x)", "<i>log</i>(<i>x</i>)" },
			{ "Log y", "<i>log</i> <i>y</i>" },
			{ "sin x", "<i>s</i><i>i</i><i>n</i> <i>x</i>" },
			{ "x@sub@1@/sub@", "<i>x</i><sub>1</sub>" },
			{ "x^2", "<i>x</i><sup>2</sup>" },
			{ "2^x", "2<sup><i>x</i></sup>" },
			{ "2^x+1^", "2<sup><i>x</i>+1</sup>" },
			{ "@num@x@/num@@denom@3@/denom@", "!<i>x</i>!$3$" },
			{ "2@rad@x@/rad@", "2_<i>x</i>_" },
			{ "@less than@", "[" },
			{ "@greater than@", "]" },
			{ "@less or eq@", ":" },
			{ "@greater or eq@", ";" },
			{ "|x|", "<b>|</b><i>x</i><b>|</b>" },
			{ "#2", "÷2" },
			{ "*3", "•3" },
			{ "~", "&" },
		};
		for (int i = 0; i < cases.GetLength(0); i++)
			Assert.Equal(cases[i, 1], PrimaryModuleController.CleanUpValue(cases[i, 0]));
	}

	[Fact]
	public void AlignmentChecksItsSymbolsInOrder()
	{
		StartBoard("Easy", "BasicEquations");
		EquationValue tile = Get<EquationValue>("Tile r2c1");
		// Values that hold several symbols take one class: "=" makes x+1=3 an Operator, while ";"
		// makes x+1; Neutral, and a superscript wins over "+". A leading minus gives Subtractive,
		// but 2x-1 stays Multiplicative.
		var cases = new Dictionary<string, EquationValueAlignment>
		{
			{ "x+1=3", EquationValueAlignment.Operator },
			{ "x+1;", EquationValueAlignment.Neutral },
			{ "[", EquationValueAlignment.Neutral },
			{ "x<sup>2</sup>+1", EquationValueAlignment.Exponential },
			{ "÷2x", EquationValueAlignment.Divisive },
			{ "x+2", EquationValueAlignment.Additive },
			{ "Log", EquationValueAlignment.Log },
			{ "<sqrt>x", EquationValueAlignment.SquareRoot },
			{ "<3root>x", EquationValueAlignment.CubeRoot },
			{ "2x-1", EquationValueAlignment.Multiplicative },
			{ "•3", EquationValueAlignment.Multiplicative },
			{ "-3", EquationValueAlignment.Subtractive },
			{ "-x", EquationValueAlignment.Subtractive },
			{ "x", EquationValueAlignment.Neutral },
			{ "5", EquationValueAlignment.Neutral },
		};
		foreach (KeyValuePair<string, EquationValueAlignment> c in cases)
		{
			tile.Value = c.Key;
			Assert.True(c.Value == tile.Alignment, c.Key + " gave " + tile.Alignment);
		}
		// Operators show only their sign; a relation shows its sign on a robot tile.
		Func<string, bool> sign = name => tile.GetComponentsInChildren<Image>(true).Single(i => i.name == name).enabled;
		tile.Value = "=";
		Assert.False(tile.MyImage.enabled);
		Assert.True(sign("="));
		// ":" is the less-or-equal character from CleanUpValue, so the robot image shows together
		// with the ≤ sign.
		tile.Value = ":";
		Assert.True(tile.MyImage.enabled);
		Assert.True(sign("≤"));
		Assert.False(sign("="));
	}

	[Fact]
	public void LockAppropriateValuesLocksOperatorsAllButOneOfEachGroupThenExtras()
	{
		StartBoard("Easy", "BasicEquations");
		// Row 1 has a relation with groups on both sides, row 2 has the ";" relation and a
		// subtractive pair, and row 3 has no relation.
		Grid("+1,+2,-3,=,2x,÷3,4", "x,-1,-2,;,5,,", "7,+1,,,,,");
		List<EquationValue> row1 = Pmc.ValuesInProblem.Take(7).ToList();
		// The slices are tiles 0-6, tiles 7-11, and tiles 14-15, matching the filled cells of each
		// row.
		List<EquationValue> row2 = Pmc.ValuesInProblem.Skip(7).Take(5).ToList();
		List<EquationValue> row3 = Pmc.ValuesInProblem.Skip(14).Take(2).ToList();

		Call(Pmc, "LockAppropriateValues", 0, false);
		Assert.True(row1[3].Locked);
		Assert.Equal(2, row1.Take(3).Count(v => v.Locked));
		Assert.Equal(1, row1.Skip(4).Take(2).Count(v => v.Locked));
		Assert.False(row1[6].Locked);
		// A relation is no Operator: it stays movable; the subtractive pair keeps one movable.
		Assert.False(row2[3].Locked);
		Assert.Equal(1, row2.Count(v => v.Locked));
		// A row without a relation locks nothing.
		Assert.DoesNotContain(row3, v => v.Locked);
		// Only tiles that hold a value are counted: 4 in row 1 ("=", two of the first three, one
		// of 2x and ÷3) plus 1 in row 2 gives 5.
		Func<int> locked = () => Pmc.ValuesInProblem.Count(v => v.Locked && v.Value.Length > 0);
		Assert.Equal(5, locked());

		// A first argument of 2 locks two more valued tiles, raising the count from 5 to 7 without
		// locking the row.
		Call(Pmc, "LockAppropriateValues", 2, false);
		Assert.Equal(7, locked());
		Assert.False(Pmc.ActiveRows[0].Locked);

		Call(Pmc, "LockAppropriateValues", 0, true);
		Assert.True(Pmc.ActiveRows[0].Locked);
		Assert.All(row1, v => Assert.True(v.Locked));

		// More than there are stops when none is left.
		Call(Pmc, "LockAppropriateValues", 100, false);
		Assert.All(row1.Concat(row2).Concat(row3), v => Assert.True(v.Locked));
	}

	[Fact]
	public void CheckValuesUnlocksMisplacedTilesLocksFullRowsAndWaitsDuringBlitz()
	{
		StartBoard("Easy", "BasicEquations");
		// Takes a visible row below the first that has at least two empty active slots, so one can
		// take a stray tile and others can be filled.
		EquationRow row = Pmc.ActiveRows.Skip(1).First(r => r.gameObject.activeSelf && r.MySlots.Count(s => s.IsActive && s.Item == null) >= 2);
		// Open slots are the active ones not holding a locked tile.
		List<EquationSlot> open = row.MySlots.Where(s => s.IsActive && !(s.Item && s.Item.Locked)).ToList();
		EquationValue stray = Pmc.Distractors.First(d => d.MyCurrentSlot == null || d.MyCurrentSlot.IsBank);

		open[0].PlaceWithoutSwap(stray);
		// The slot wants another value, so the lock does not hold and Locked reads back false.
		stray.Locked = true;
		Assert.False(stray.Locked);
		Pmc.DropValueOnBackground(stray);

		foreach (EquationSlot slot in open)
		{
			Assert.False(row.Locked);
			slot.PlaceValue(Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value == slot.DesiredValue));
		}
		Assert.True(row.Locked);
		Assert.Equal("x2", Get<Text>("Multiplier").text);

		// With a Blitz round open, the same wrong placement keeps Locked as set.
		Do("key X", "press Skip", "wait 0.6");
		EquationSlot other = Pmc.ActiveRows.SelectMany(r => r.MySlots).First(s => s.IsActive && s.Item == null && s.DesiredValue != stray.Value);
		other.PlaceWithoutSwap(stray);
		stray.Locked = true;
		Assert.True(stray.Locked);
	}

	[Fact]
	public void PlaceValueSwapsLocksAndRefusesAsItsCommentsSay()
	{
		StartBoard("Easy", "BasicEquations");
		List<EquationSlot> empty = PrimaryModuleController.SlotsToMonitor.Where(s => s.IsActive && !s.IsBank && s.Item == null).ToList();
		EquationSlot a = empty[0];
		// b must want a different value from a, so that ta and tb are different tiles.
		EquationSlot b = empty.First(s => s.DesiredValue != a.DesiredValue);
		EquationValue ta = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value == a.DesiredValue);
		EquationValue tb = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value == b.DesiredValue);

		// Wrong drops stay unlocked; dropping a's tile on a swaps b's tile home, where it locks.
		a.PlaceValue(tb);
		b.PlaceValue(ta);
		Assert.Same(tb, a.Item);
		Assert.False(tb.Locked || ta.Locked);
		// Dropping ta on a, which holds tb, sends tb to b; both tiles are then in their right
		// slots and both lock.
		a.PlaceValue(ta);
		Assert.Same(ta, a.Item);
		Assert.Same(tb, b.Item);
		Assert.Same(b, tb.MyCurrentSlot);
		Assert.True(ta.Locked);
		Assert.True(tb.Locked);

		// A locked tile keeps its slot.
		EquationValue loose = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.gameObject.activeSelf);
		// a holds a locked tile, so the drop is refused and loose stays without a slot.
		a.PlaceValue(loose);
		Assert.Same(ta, a.Item);
		Assert.Null(loose.MyCurrentSlot);

		// A tile from the background pushes an unlocked one onto the background.
		EquationSlot c = PrimaryModuleController.SlotsToMonitor.First(s => s.IsActive && !s.IsBank && s.Item == null);
		EquationValue wrong = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.gameObject.activeSelf && v.Value != c.DesiredValue);
		EquationValue right = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value == c.DesiredValue);
		c.PlaceValue(wrong);
		c.PlaceValue(right);
		Assert.True(right.Locked);
		Assert.Null(wrong.MyCurrentSlot);
		Assert.Same(BackgroundBank.Instance.transform, wrong.transform.parent);

		// Hidden grid slots refuse drops; bank slots take them but never lock.
		EquationSlot hidden = PrimaryModuleController.SlotsToMonitor.First(s => !s.IsActive && !s.IsBank);
		hidden.PlaceValue(wrong);
		Assert.Null(wrong.MyCurrentSlot);
		// A null drop on a hidden slot is expected to return without throwing.
		hidden.PlaceValue(null);
		EquationSlot bank = Get<EquationSlot>("Bank 1");
		bank.DesiredValue = wrong.Value;
		bank.PlaceValue(wrong);
		Assert.Same(bank, wrong.MyCurrentSlot);
		Assert.False(wrong.Locked);

		// Values match as strings only.
		EquationSlot d = PrimaryModuleController.SlotsToMonitor.First(s => s.IsActive && !s.IsBank && s.Item == null);
		EquationValue padded = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.gameObject.activeSelf);
		// For example, a slot wanting "5" gets a tile reading "05", which is equal as a number but
		// not as a string.
		padded.Value = "0" + d.DesiredValue;
		d.PlaceValue(padded);
		Assert.False(padded.Locked);
	}

	[Fact]
	public void SlotArtFollowsTheEdgesAndFillersFillGapsInARow()
	{
		StartBoard("Easy", "BasicEquations");
		// Operator tiles sit on the no-tile art.
		Assert.All(PrimaryModuleController.SlotsToMonitor.Where(s => s.Item && s.Item.Value == "="),
			s => Assert.EndsWith("Grid_NoTileSlot", s.MyImage.sprite.name));

		// Rows 1-3 form a two-column block, row 4 is blank, and row 5 has lone tiles in columns 1
		// and 3 with a gap between them.
		Grid("a,b,,,,,", "c,d,,,,,", "e,f,,,,,", ",,,,,,", "g,,h,,,,");
		Call(Pmc, "PrepareSlotArt");
		Assert.Equal(SlotArtType.TopLeft, Slot(1, 1).MySlotArtType);
		Assert.Equal(SlotArtType.TopRight, Slot(1, 2).MySlotArtType);
		Assert.Equal(SlotArtType.Center, Slot(2, 1).MySlotArtType);
		Assert.Equal(SlotArtType.BottomLeft, Slot(3, 1).MySlotArtType);
		Assert.Equal(SlotArtType.BottomRight, Slot(3, 2).MySlotArtType);
		Assert.Equal(SlotArtType.LeftWidow, Slot(5, 1).MySlotArtType);
		Assert.Equal(SlotArtType.RightWidow, Slot(5, 3).MySlotArtType);
		Assert.Equal("Grid_Corner_Widow_Left", Slot(5, 1).MyImage.sprite.name);
		Assert.True(Slot(5, 1).Shadow.enabled);
		Assert.False(Slot(1, 1).Shadow.enabled);

		// The gap between g and h is a filler with a bottom shadow; slots beyond h are not.
		Assert.True(Slot(5, 2).IsFiller);
		Assert.False(Slot(5, 4).IsFiller);
		Assert.False(Slot(4, 2).IsFiller);
		Assert.Equal("Grid_NoTileSlot", Slot(5, 2).MyImage.sprite.name);
		Assert.True(Slot(5, 2).Shadow.enabled);
		Assert.Equal("GridDepth_Center", Slot(5, 2).Shadow.sprite.name);

		// Locking a slot switches its art to the Gold_ version of the same sprite.
		Slot(5, 1).Locked = true;
		Slot(5, 2).Locked = true;
		Assert.Equal("Gold_Grid_Corner_Widow_Left", Slot(5, 1).MyImage.sprite.name);
		Assert.Equal("Gold_Grid_NoTileSlot", Slot(5, 2).MyImage.sprite.name);
	}

	[Fact]
	public void CenterGridHidesColumnsOutsideTheUsedSpanAndEmptyRows()
	{
		StartBoard("Easy", "BasicEquations");
		// The used cells span columns 3 to 5 (3 and 4 in row 1, 4 and 5 in row 2), so only those
		// columns and these two rows stay shown.
		Grid(",,a,b,,,", ",,,c,d,,");
		Call(Pmc, "CenterGrid");
		Assert.True(Pmc.ActiveRows[0].gameObject.activeSelf && Pmc.ActiveRows[1].gameObject.activeSelf);
		Assert.All(Pmc.ActiveRows.Skip(2), r => Assert.False(r.gameObject.activeSelf));
		for (int column = 1; column <= 7; column++)
		{
			bool kept = column >= 3 && column <= 5;
			Assert.Equal(kept, Slot(1, column).gameObject.activeSelf);
			Assert.Equal(kept, Slot(2, column).gameObject.activeSelf);
		}
	}

	[Fact]
	public void BlitzInDebugModeScoresEveryRightAnswerInColourAndNeverLeaves()
	{
		StartBoard("Easy");
		EngineHost.Run(60);
		Do("key =", "key X", "press Skip", "wait 0.6");
		// Strips the five-character prefix from the order sprite's name and parses the rest as the
		// colour.
		BlitzCategory first = (BlitzCategory)Enum.Parse(typeof(BlitzCategory), Get<Image>("Order 1").sprite.name.Substring(5));
		BlitzCategory[] others = new[] { BlitzCategory.Blue, BlitzCategory.Red, BlitzCategory.Green, BlitzCategory.Purple }.Where(c => c != first).ToArray();
		BlitzBox box = Get<BlitzBox>("Blitz " + others[0]);
		string number = Get<Text>("Debug " + others[0]).text;

		int before = Timer();
		Do("press " + box.Buttons.First(b => b.IsCorrectAnswer).name);
		// others[0] is not the first colour in the order, yet in debug mode its right answer still
		// adds 14-15 s.
		Assert.InRange(Timer() - before, 14, 15);
		// Debug mode loads the next question of that colour, not a random one.
		Do("wait 2.1");
		// Each colour has 13 questions: after question 13 comes 1, and after 5 comes 6.
		Assert.Equal("Problem number: " + (int.Parse(number.Substring(16)) % 13 + 1), Get<Text>("Debug " + others[0]).text);

		// Wrong answers for the other three colours; the round stays open and questions can still
		// be answered.
		foreach (BlitzCategory colour in others.Skip(1).Concat(new[] { first }))
			Do("press " + Get<BlitzBox>("Blitz " + colour).Buttons.First(b => !b.IsCorrectAnswer && b.gameObject.activeSelf).name);
		Do("wait 2");
		Assert.True(Pmc.ViewingBlitz);
		Assert.True(BlitzController.Instance.CanAnswerQuestions);
	}

	[Fact]
	public void BlitzDataGrabberWrapsFiltersTopicsAndNeverRepeatsAtRandom()
	{
		Open("Game");
		// With no game types chosen, the grabbers load every topic.
		Pmc.GameTypes.Clear();
		BlitzDataGrabber.LoadBlitzData();
		Assert.True(BlitzDataGrabber.ReadyToPlay);
		// A reloaded list has no current entry: next gives the second, previous the last.
		BlitzStorage next = BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Red);
		Assert.Equal(1, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Red));
		// The list holds 13 red questions: from index 1, twelve more steps wrap to index 0.
		Assert.Equal(12, Enumerable.Range(0, 12).Select(i => BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Red)).Count());
		Assert.Equal(0, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Red));
		BlitzDataGrabber.GetPreviousBlitzByColor(BlitzCategory.Red);
		Assert.Equal(12, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Red));
		// Purple holds red's questions in red's order.
		BlitzStorage purple = BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Purple);
		Assert.Equal(next.Question, purple.Question);
		Assert.NotSame(next, purple);
		// Each random pick is compared with the one just before it, 30 times over.
		for (int i = 0; i < 30; i++)
		{
			BlitzStorage current = BlitzDataGrabber.GetRandomBlitzByColor(BlitzCategory.Green);
			Assert.NotSame(current, BlitzDataGrabber.GetRandomBlitzByColor(BlitzCategory.Green));
		}

		// Plain inequalities load the linear ones only; one question is served without moving on.
		Pmc.GameTypes.Add(ProblemType.Inequalities);
		BlitzDataGrabber.LoadBlitzData();
		BlitzStorage only = BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Blue);
		Assert.Equal(ConMan.GetString("BlueBlitz/LinearInequalities/Problem1/Question"), only.Question);
		Assert.Same(only, BlitzDataGrabber.GetPreviousBlitzByColor(BlitzCategory.Blue));
		Assert.Same(only, BlitzDataGrabber.GetRandomBlitzByColor(BlitzCategory.Blue));
		// With only this topic loaded, red reports int.MaxValue as its last accessed number.
		Assert.Equal(int.MaxValue, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Red));
		Pmc.GameTypes.Add(ProblemType.AbsoluteValueInequalities);
		// The two inequality topics give green two questions, so next alternates 1, 0.
		BlitzDataGrabber.LoadBlitzData();
		BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Green);
		Assert.Equal(1, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Green));
		BlitzDataGrabber.GetNextBlitzByColor(BlitzCategory.Green);
		Assert.Equal(0, BlitzDataGrabber.GetLastAccessedBlitzNumberByColor(BlitzCategory.Green));
	}

	[Fact]
	public void BoardGrabberWrapsFiltersTopicsAndNeverRepeatsAtRandom()
	{
		Open("Game");
		PrimaryModuleDataGrabber grabber = PrimaryModuleDataGrabber.Instance;
		Pmc.GameTypes.Clear();
		grabber.LoadActiveSet();
		Assert.Equal(-1, grabber.GetLastAccessedProblemNumber());
		PrimaryModuleStorage firstProblem = grabber.GetNextProblemOfActiveSet();
		Assert.Equal(0, grabber.GetLastAccessedProblemNumber());
		// 35 values fill the board's 5 rows of 7 columns.
		Assert.Equal(35, firstProblem.Values.Count);
		List<PrimaryModuleStorage> all = new List<PrimaryModuleStorage> { firstProblem };
		for (int i = 1; i < 26; i++)
			all.Add(grabber.GetNextProblemOfActiveSet());
		// 26 problems in all: the 27th next wraps back to the first, and previous from there
		// returns the 26th.
		Assert.Same(firstProblem, grabber.GetNextProblemOfActiveSet());
		Assert.Same(all[25], grabber.GetPreviousProblemOfActiveSet());
		// The 26 problems are two of each ProblemType.
		Assert.All(Enum.GetValues(typeof(ProblemType)).Cast<ProblemType>(), t => Assert.Equal(2, all.Count(p => p.MyType == t)));
		for (int i = 0; i < 30; i++)
		{
			PrimaryModuleStorage current = grabber.GetNewProblemOfActiveSet();
			Assert.NotSame(current, grabber.GetNewProblemOfActiveSet());
		}

		Pmc.GameTypes.Add(ProblemType.Inequalities);
		grabber.LoadActiveSet();
		// Right after a reload, previous gives the last of the two (index 1), and next then wraps
		// to index 0.
		PrimaryModuleStorage last = grabber.GetPreviousProblemOfActiveSet();
		Assert.Equal(1, grabber.GetLastAccessedProblemNumber());
		Assert.Equal(ProblemType.Inequalities, last.MyType);
		Assert.Equal(ProblemType.Inequalities, grabber.GetNextProblemOfActiveSet().MyType);
		Assert.Equal(0, grabber.GetLastAccessedProblemNumber());
		// With two, a random pick is always the other one.
		Assert.Same(last, grabber.GetNewProblemOfActiveSet());
	}
}
