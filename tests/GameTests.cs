/*
 * Plays the game as the player does: Do sends typed commands (press, drag, key, wait, type, write,
 * menu) to Player, and the assertions check objects by name for visibility, text, sprites or
 * colours. Each test starts from the GameFixture start, with an empty PlayerPrefs file and the
 * local game-centre server. Restart keeps the prefs file for tests that check persistence.
 * SolveBoard, Answer and OrderColour let the board and Blitz tests find the right tile, button or
 * colour from the live scene rather than from fixed names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obrebex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Game jobs 1-12 of JOBS.md, one test each, through the player's scenes and typed commands.
public class GameTests : GameFixture
{
	static string Text(string name)
	{
		Text text = Get<Text>(name);
		// Reads a UI Text if the object has one and otherwise falls back to its TextMeshProUGUI.
		return text != null ? text.text : Get<TMPro.TextMeshProUGUI>(name).text;
	}

	/// <summary>
	/// Throws if the label is not a whole number, for example while it is blank.
	/// </summary>
	static int Number(string name)
	{
		return int.Parse(Text(name));
	}

	static PrimaryModuleController Pmc
	{
		get { return Get<PrimaryModuleController>("PrimaryModuleController"); }
	}

	static EquationValue Tile(string name)
	{
		return Get<EquationValue>(name);
	}

	[Fact]
	public void Job01_BootGoesFromLandingThroughTheLoaderToTheMainMenu()
	{
		Open("Landing");
		// Do returns the output of its last command; for a press, that output starts by naming the
		// button.
		Assert.StartsWith("Pressed Start", Do("press Start"));
		Assert.True(Shown("LevelLoader"));
		Assert.Equal("algebra-robots", ConMan.GetString("Zennotix/Handle"));
		Assert.Equal(2, ConMan.GetStringList("PrimaryModule/BasicEquations").Count);

		// LevelLoader's one-second delay.
		Do("wait 0.7");
		Assert.True(Shown("LevelLoader"));
		Do("wait 0.5");
		Assert.False(Shown("LevelLoader"));
		Assert.True(Shown("MainMenu"));
		Assert.True(Shown("Practice"));
		Assert.False(Shown("MainPanel"));
	}

	[Fact]
	public void Job02_MenuPanelsOpenAndCloseAndQuitEndsThePlayer()
	{
		Open("Game");
		// First run: the ZennoTix panel is open.
		Assert.True(Shown("ZennoTixPanel"));
		Do("press Close ZennoTix");
		Assert.False(Shown("ZennoTixPanel"));

		foreach (string[] panel in new[] { new[] { "Info", "InfoPanel", "Close Info" }, new[] { "Settings", "SettingsPanel", "Close Settings" } })
		{
			Do("press " + panel[0]);
			Assert.True(Shown(panel[1]));
			Do("press " + panel[2]);
			Assert.False(Shown(panel[1]));
		}

		// The tutorial's two pages, then it closes; it starts again at the first page.
		Do("press Tutorial");
		Assert.True(Shown("TutorialA"));
		Assert.False(Shown("TutorialB"));
		Do("press TutorialNext");
		Assert.False(Shown("TutorialA"));
		Assert.True(Shown("TutorialB"));
		Do("press TutorialNext");
		Assert.False(Shown("TutorialPanel"));
		Do("press Tutorial");
		Assert.True(Shown("TutorialA"));
		Do("press TutorialNext", "press TutorialNext");

		Do("press Quit");
		Assert.True(Shown("QuitPanel"));
		Do("press Close Quit");
		Assert.False(Shown("QuitPanel"));
		// Closing the prompt does not quit; only QuitGame sets Player.Quit.
		Assert.False(Player.Quit);
		Do("press Quit");
		Assert.EndsWith("The game quit.", Do("press QuitGame"));
		Assert.True(Player.Quit);
	}

	[Fact]
	public void Job03_SettingsMuteStopTheTimerAndLastAcrossRuns()
	{
		Open("Game");
		Do("press Close ZennoTix", "press Settings", "press Sound", "press Timer");
		Assert.Equal(Color.red, Get<Image>("Sound").color);
		Assert.Equal(Color.red, Get<Image>("Timer").color);
		Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0f, s.volume));

		// Five taps on the hidden toggle turn the first-run prompt off; the notice shows 3 s.
		for (int i = 0; i < 4; i++)
			Do("press ZennoTixToggle");
		Assert.False(Shown("ZennoTixToggleInfo"));
		Do("press ZennoTixToggle");
		Assert.Equal("Zennotix Prompt Set To: False", Text("ZennoTixToggleInfo"));
		Assert.True(Shown("ZennoTixToggleInfo"));
		Do("wait 3");
		Assert.False(Shown("ZennoTixToggleInfo"));

		// The next run keeps all three settings.
		Restart("Game");
		Assert.False(Shown("ZennoTixPanel"));
		Do("press Settings");
		Assert.Equal(Color.red, Get<Image>("Sound").color);
		Assert.Equal(Color.red, Get<Image>("Timer").color);
		Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0f, s.volume));
		Do("press Close Settings", "press Practice", "press FreePlay", "press TutorialNext", "press TutorialNext", "press Easy", "wait 2");
		Assert.True(Shown("MainPanel"));
		Assert.False(Shown("TimerBar"));
		Assert.False(Shown("TimerBarBG"));
		// With the timer off, the bars stay hidden and the label stays at the Easy start of 160
		// after two seconds of play.
		Assert.Equal("160", Text("TimerText"));

		// Shift+P is expected to delete all three saved settings.
		Do("key Shift+P");
		Assert.False(PlayerPrefs.HasKey("SoundEnabled"));
		Assert.False(PlayerPrefs.HasKey("UseTimer"));
		Assert.False(PlayerPrefs.HasKey("ZennoTixPrompt"));
	}

	[Fact]
	public void Job04_PracticeTopicsToggleAndASingleTopicOpensItsTutorial()
	{
		Open("Game");
		Do("press Close ZennoTix", "press Practice");
		Image basic = Get<Image>("BasicEquations");
		Assert.False(Shown("Progress"));
		Do("press BasicEquations");
		Assert.Equal("PracticeSelected", basic.sprite.name);
		Assert.True(Shown("Progress"));
		Do("press BasicEquations");
		Assert.Equal("PracticeNormal", basic.sprite.name);
		Assert.False(Shown("Progress"));

		// Free play clears the choice and every highlight.
		Do("press LinearEquations", "press BasicEquations");
		// The types follow the order of the presses; the LinearEquations button adds
		// VariablesOnOppositeSides.
		Assert.Equal(new[] { ProblemType.VariablesOnOppositeSides, ProblemType.BasicEquations }, Pmc.GameTypes);
		Do("press FreePlay");
		Assert.Empty(Pmc.GameTypes);
		Assert.Equal("PracticeNormal", Get<Image>("LinearEquations").sprite.name);
		Assert.Equal("PracticeNormal", basic.sprite.name);
		Assert.True(Shown("DifficultyPanel"));
		Do("press TutorialNext", "press TutorialNext", "press Close Difficulty");

		// One topic: its slides, forward and back; past the last the game starts.
		Do("press Practice", "press SystemElim", "press Progress", "press Medium");
		Assert.True(Shown("SystemsElimination Slide 1"));
		Do("press Next");
		Assert.True(Shown("SystemsElimination Slide 2"));
		Do("press Previous");
		Assert.True(Shown("SystemsElimination Slide 1"));
		// Previous on the first slide keeps it there.
		Do("press Previous");
		Assert.True(Shown("SystemsElimination Slide 1"));
		// Two nexts reach the last slide without starting the game; the next one after that starts
		// it.
		Do("press Next", "press Next");
		Assert.False(Shown("MainPanel"));
		Do("press Next", "wait 1");
		Assert.True(Shown("MainPanel"));
		Assert.Equal(ProblemType.SystemsElimination, Pmc.PlayedProblems.Peek().MyType);
	}

	[Fact]
	public void Job05_StartingAGameSetsTheTimerLocksAndLoadsOnlyTheChosenTopics()
	{
		StartBoard("Easy", "BasicEquations", "RadicalEquations");
		Assert.True(Shown("MainPanel"));
		Assert.False(Shown("MainMenu"));
		// 158-160 leaves room for the time the start took.
		Assert.InRange(Number("TimerText"), 158, 160);
		EquationRow first = Get<EquationRow>("Row 1");
		Assert.True(first.Locked);
		Assert.All(first.MySlots.Where(s => s.IsActive), s => Assert.True(s.Item.Locked));
		// Each Z loads another board, so six presses make seven played problems, all of the two
		// chosen types.
		for (int i = 0; i < 6; i++)
			Do("key Z");
		Assert.Equal(7, Pmc.PlayedProblems.Count);
		Assert.All(Pmc.PlayedProblems, p => Assert.Contains(p.MyType, new[] { ProblemType.BasicEquations, ProblemType.RadicalEquations }));

		foreach (string[] game in new[] { new[] { "Medium", "320" }, new[] { "Hard", "400" } })
		{
			Do("press Exit", "press Leave");
			Assert.True(Shown("MainMenu"));
			// Each exit returns to the menu, where the ZennoTix panel is closed again before a
			// free-play game starts at Medium and then at Hard.
			Do("press Close ZennoTix", "press Practice", "press FreePlay", "press " + game[0], "wait 1");
			Assert.True(Shown("MainPanel"));
			Assert.InRange(Number("TimerText"), int.Parse(game[1]) - 2, int.Parse(game[1]));
		}
	}

	/// <summary>
	/// Drags a right tile from the background into every slot still waiting for one.
	/// </summary>
	void SolveBoard()
	{
		// The guard caps the loop at 40 drags. Each pass takes the first visible, active,
		// non-bank, non-filler slot without a locked tile and drags an unlocked tile holding its
		// value; First throws if there is none.
		for (int guard = 0; guard < 40; guard++)
		{
			EquationSlot slot = PrimaryModuleController.SlotsToMonitor.FirstOrDefault(s => s.IsActive && !s.IsBank && !s.IsFiller
				&& s.gameObject.activeInHierarchy && !(s.Item && s.Item.Locked));
			if (slot == null)
				return;
			EquationValue tile = Pmc.ValuesInProblem.First(v => !v.Locked && v.Value == slot.DesiredValue && v.gameObject.activeInHierarchy);
			Do("drag " + tile.name + " " + slot.name);
		}
	}

	[Fact]
	public void Job06_RightTilesLockAndScoreWrongOnesStayAndASolvedBoardMovesOn()
	{
		StartBoard("Easy", "BasicEquations");
		// Distractors placed on the grid sit where they are wrong.
		List<EquationValue> placed = Pmc.Distractors.Where(d => d.MyCurrentSlot && !d.MyCurrentSlot.IsBank).ToList();
		Assert.NotEmpty(placed);
		Assert.All(placed, d => Assert.NotEqual(d.MyCurrentSlot.DesiredValue, d.Value));

		// Row 1 starts locked, so the slot is taken from another row.
		EquationSlot slot = PrimaryModuleController.SlotsToMonitor.First(s => s.IsActive && !s.IsBank && s.Item == null && s.MyRow != Get<EquationRow>("Row 1"));
		EquationValue wrong = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value != slot.DesiredValue && v.gameObject.activeSelf);
		EquationValue right = Pmc.ValuesInProblem.First(v => v.MyCurrentSlot == null && v.Value == slot.DesiredValue);
		Assert.EndsWith("it sits in " + slot.name + ".", Do("drag " + wrong.name + " " + slot.name));
		Assert.False(wrong.Locked);
		Assert.Equal("0", Text("Score"));
		// The right tile dropped on the wrong one takes its place; the wrong one goes back.
		Assert.EndsWith("it sits in " + slot.name + ", locked gold.", Do("drag " + right.name + " " + wrong.name));
		Assert.Null(wrong.MyCurrentSlot);
		Assert.Equal("10", Text("Score"));
		// A locked tile cannot be picked up again.
		Do("drag " + right.name + " none");
		Assert.Same(slot, right.MyCurrentSlot);

		// Kept so the new board's background can be shown to differ.
		Sprite background = Get<Image>("Background").sprite;
		SolveBoard();
		Assert.All(Pmc.ActiveRows.Where(r => r.gameObject.activeSelf), r => Assert.True(r.Locked));
		Assert.NotEqual("x1", Text("Multiplier"));
		Assert.True(Number("Score") > 10);
		// One board at 1.5 s and two by 2.1 s: the next board loads between the two.
		Do("wait 1.5");
		Assert.Single(Pmc.PlayedProblems);
		Do("wait 0.6");
		Assert.Equal(2, Pmc.PlayedProblems.Count);
		Assert.NotSame(background, Get<Image>("Background").sprite);
		Assert.Contains(Pmc.ValuesInProblem, v => v.MyCurrentSlot == null);
	}

	static BlitzCategory OrderColour(int i)
	{
		// The sprite name is "Blitz" followed by a colour name; the rest is parsed as the colour.
		return (BlitzCategory)Enum.Parse(typeof(BlitzCategory), Get<Image>("Order " + i).sprite.name.Substring("Blitz".Length));
	}

	static string Answer(string box, bool correct)
	{
		// Takes the first visible button whose correctness matches the request.
		return Get<BlitzBox>(box).Buttons.First(b => b.gameObject.activeSelf && b.IsCorrectAnswer == correct).name;
	}

	[Fact]
	public void Job07_BlitzRoundAddsTimeByColourOrderAndReturnsToTheBoard()
	{
		StartBoard("Easy");
		EngineHost.Run(60);
		Do("key X");
		Assert.True(Shown("BlitzPopup"));
		BlitzCategory first = OrderColour(1), second = OrderColour(2);
		// The prompt pauses the timer while its 8 s bar shrinks.
		int before = Number("TimerText");
		Do("wait 2");
		Assert.Equal(before, Number("TimerText"));
		// After 2 s of the 8 s bar, about 6/8 = 0.75 is left.
		Assert.InRange(Get<Image>("BlitzPromptTimer").fillAmount, 0.7f, 0.76f);
		Do("press Skip", "wait 0.6");
		Assert.False(Shown("BlitzPopup"));
		Assert.True(Pmc.ViewingBlitz);

		int t0 = Number("TimerText");
		Do("press " + Answer("Blitz " + first, true));
		int t1 = Number("TimerText");
		// The first colour in the order adds 14-15 s.
		Assert.InRange(t1 - t0, 14, 15);
		BlitzCategory[] colours = { BlitzCategory.Blue, BlitzCategory.Red, BlitzCategory.Green, BlitzCategory.Purple };
		// A colour that is neither first nor second is out of order; its right answer adds 9-10 s.
		BlitzCategory other = colours.First(c => c != second && c != first);
		Do("press " + Answer("Blitz " + other, true));
		int t2 = Number("TimerText");
		Assert.InRange(t2 - t1, 9, 10);
		BlitzCategory third = colours.First(c => c != other && c != first);
		Do("press " + Answer("Blitz " + third, false));
		// A wrong answer adds nothing; -1 allows a second to tick while the command runs.
		Assert.InRange(Number("TimerText") - t2, -1, 0);
		Assert.True(Shown("Blitz " + third + " Incorrect"));

		int problems = Pmc.PlayedProblems.Count;
		BlitzCategory fourth = colours.Single(c => c != first && c != other && c != third);
		Do("press " + Answer("Blitz " + fourth, true));
		// The round ends after the fourth colour, but the board returns only between 0.5 s and 1.7
		// s, with one more problem loaded.
		Do("wait 0.5");
		Assert.True(Pmc.ViewingBlitz);
		Do("wait 1.2");
		Assert.False(Pmc.ViewingBlitz);
		Assert.Equal(Vector3.zero, Find("MovementPanel").transform.localPosition);
		Assert.Equal(problems + 1, Pmc.PlayedProblems.Count);
	}

	[Fact]
	public void Job08_BonusQuestionPausesTheTimerAndAWrongAnswerResetsTheMultiplier()
	{
		StartBoard("Easy");
		Get<ScoreController>("ScoreController").ModifyScore(ScoringType.RowLocked);
		Do("wait 1");
		Assert.Equal("x2", Text("Multiplier"));
		Do("key B");
		// Exactly one of the three bonus boxes must be shown.
		string box = new[] { "Bonus 1", "Bonus 2", "Bonus 3" }.Single(Shown);
		int paused = Number("TimerText");
		Do("wait 2");
		Assert.Equal(paused, Number("TimerText"));
		Do("press " + Answer(box, false));
		Assert.Equal("x1", Text("Multiplier"));
		Assert.True(Shown(box + " Incorrect"));
		Do("press " + box + " Close", "wait 2");
		Assert.False(Shown(box));
		// The timer runs again once the box is closed.
		Assert.True(Number("TimerText") < paused);

		// Bonus answers stay out of the Blitz round's count: four misses load no new board.
		int played = Pmc.PlayedProblems.Count;
		// With the first miss, four bonus misses in all.
		for (int i = 0; i < 3; i++)
		{
			Do("key B", "wait 2.5");
			box = new[] { "Bonus 1", "Bonus 2", "Bonus 3" }.Single(Shown);
			Do("press " + Answer(box, false), "wait 2.5", "press " + box + " Close");
		}
		Assert.Equal(played, Pmc.PlayedProblems.Count);
	}

	[Fact]
	public void Job09_TimeRunsOutToTheGameOverPanelAndTheFirstPressRestartsPractice()
	{
		Open("Game");
		// The panel appears only once the game-centre connect has been answered.
		Assert.True(Until(() => Shown("GameCentre")));
		Do("type UserName player1", "type Password password1", "press Login");
		Assert.True(Until(() => Shown("LoginSuccess")));
		Do("press Close ZennoTix", "press Practice", "press QuadraticEquations", "press Progress",
			"press TutorialNext", "press TutorialNext", "press Easy", "press Next", "press Next", "press Next", "wait 1");
		SolveBoard();

		// The exit prompt pauses the timer; keep playing resumes it.
		Do("press Exit");
		Assert.True(Shown("ExitPrompt"));
		int paused = Number("TimerText");
		Do("wait 2");
		Assert.Equal(paused, Number("TimerText"));
		Do("press Resume", "wait 2");
		Assert.False(Shown("ExitPrompt"));
		Assert.True(Number("TimerText") < paused);

		int score = Number("Score");
		Assert.True(score > 0);
		// Advances the clock 170 s, more than the Easy start of 160 s.
		EngineHost.Run(170);
		Do("wait 0.1");
		Assert.True(Shown("GameOverPanel"));
		Assert.Equal(score.ToString(), Text("FinalScore"));
		Assert.Equal(Pmc.PlayedProblems.Count.ToString(), Text("RoundsPlayed"));
		Assert.Equal("100%", Find("GameOver QuadraticEquations").GetComponentsInChildren<Text>().Single(t => t.name == "Percent").text);
		// A topic that was not played shows an empty percent.
		Assert.Equal("", Find("GameOver BasicEquations").GetComponentsInChildren<Text>().Single(t => t.name == "Percent").text);
		Assert.True(Until(() => Server.FindAccount("player1").FinalScore == score));

		Do("press Continue");
		Do("wait 0.1");
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("GameOverPanel"));
	}

	[Fact]
	public void Job10_DebugKeysStepThroughProblemsAndBlitzQuestionsAndMenuItemsWork()
	{
		List<string> log = new List<string>();
		// Collects every log line so the menu items' output can be read.
		Application.LogCallback collect = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += collect;
		try
		{
			StartBoard("Easy");
			Assert.False(Shown("DebugInfo"));
			Do("key =");
			Assert.True(Shown("DebugInfo"));
			int n = int.Parse(Text("Debug Problem").Substring("Problem number: ".Length));
			Do("key .");
			Assert.Equal("Problem number: " + (n + 1), Text("Debug Problem"));
			Do("key ,", "key ,");
			// Two steps back from n, wrapping below 1 to 26: with n = 1 the sequence goes 2, then
			// 1, then 26.
			Assert.Equal("Problem number: " + (n - 1 < 1 ? 26 : n - 1), Text("Debug Problem"));
			int blue = int.Parse(Text("Debug Blue").Substring("Problem number: ".Length));
			Do("key ;");
			// Same step on the 13 blue questions, with L stepping back.
			Assert.Equal("Problem number: " + (blue % 13 + 1), Text("Debug Blue"));
			Do("key L");
			Assert.Equal("Problem number: " + blue, Text("Debug Blue"));
			int played = Pmc.PlayedProblems.Count;
			Do("key Z");
			Assert.Equal(played + 1, Pmc.PlayedProblems.Count);
			// In debug mode B still brings up a bonus question.
			Do("key B");
			Assert.Single(new[] { "Bonus 1", "Bonus 2", "Bonus 3" }, Shown);

			Do("menu Tile r1c3 Debug Log my alignment");
			Assert.Equal("Operator", log.Last());
			Do("menu PrimaryModuleController Check for active slots with inactive values");
			// No "Slot " lines while every active slot's tile is active; after r1c1 is disabled,
			// its slot is the one logged.
			Assert.DoesNotContain(log, l => l.StartsWith("Slot "));
			EquationSlot slot = Tile("Tile r1c1").MyCurrentSlot;
			Tile("Tile r1c1").gameObject.SetActive(false);
			Do("menu PrimaryModuleController Check for active slots with inactive values");
			Assert.Equal(slot.name, log.Last());
			Do("menu MainMenuController ResetShowedTutorial");
			// The default of 1 means a result of 0 proves the item wrote the key.
			Assert.Equal(0, PlayerPrefs.GetInt("ShowedTutorial", 1));
		}
		finally
		{
			// Unsubscribed in finally so a failing test does not leave the collector attached.
			Application.logMessageReceived -= collect;
		}
	}

	[Fact]
	public void Job15_DevConOpensOverTheGameListsTheLogRunsCommandsAndCloses()
	{
		Open("Game");
		Do("press Close ZennoTix", "key BackQuote");
		Assert.StartsWith("DevCon", EngineHost.GuiText);
		// Errors and the console's own feedback show at first; plain logs once their filter is on.
		Debug.LogError("boom");
		Debug.Log("quiet");
		Player.Frames(2);
		Assert.Contains("boom", EngineHost.GuiText);
		Assert.DoesNotContain("quiet", EngineHost.GuiText);
		EngineHost.ClickGuiButton("Log");
		EngineHost.ClickGuiButton("Timestamps");
		Player.Frames(2);
		Assert.Contains("quiet", EngineHost.GuiText);
		// Timestamps show as [hh:mm:ss].
		Assert.Matches(@"\[\d\d:\d\d:\d\d\]", EngineHost.GuiText);

		// write fills the console's field, and Return runs it as a command.
		Do("write InfoPrompt", "key Return");
		Assert.True(Shown("InfoPanel"));
		Assert.Contains("Ran InfoPrompt", EngineHost.GuiText);
		// One press (key down, then key up) steps one command back, and one forward.
		Do("key UpArrow");
		Assert.EndsWith("[Field] InfoPrompt", EngineHost.GuiText);
		Do("key DownArrow");
		Assert.EndsWith("[Field] ", EngineHost.GuiText);
		Do("key Escape");
		Assert.DoesNotContain("DevCon", EngineHost.GuiText);
	}

	[Fact]
	public void Job11_SignInFromTheMenuShowsTheNameOrTheErrorAndReportsPlayTime()
	{
		Open("Game");
		Assert.True(Until(() => Shown("GameCentre")));
		Do("type UserName player1", "type Password nope", "press Login");
		// The button stays hidden until the answer comes, then returns for another try.
		Assert.True(Shown("LoginError") || !Shown("Login"));
		Assert.True(Until(() => Shown("LoginError")));
		Assert.False(Shown("LoginSuccess"));
		Assert.True(Shown("Login"));

		Restart("Game");
		Assert.True(Until(() => Shown("GameCentre")));
		Do("type UserName player1", "type Password password1", "press Login");
		Assert.True(Until(() => Shown("LoginSuccess")));
		Assert.Equal("Player One", Text("LoginSuccessMessage"));
		Assert.False(Shown("LoginError"));
		Assert.False(Shown("LoginElements"));

		Do("press Close ZennoTix", "press Practice", "press FreePlay", "press TutorialNext", "press TutorialNext", "press Easy");
		// About a minute of play must report a duration above zero to the server.
		EngineHost.Run(61);
		Assert.True(Until(() => Server.FindAccount("player1").Duration > 0));
	}

	[Fact]
	public void Job12_GameCentrePanelsSignInShowTheProfileAndReport()
	{
		Open("Game");
		Assert.False(Shown("Profile"));
		Assert.False(Shown("TestPanel"));
		Assert.True(Until(() => Shown("GameCentre")));
		// The login report and the picture answer race, and Profile shows whichever came last, so
		// the alias is read as the login event reaches Profile (subscribed before this handler).
		string shownOnLogin = null;
		Zennotix.ZennotixManager.Instance().LoginSuccessEvent += (u, e) => shownOnLogin = Text("ProfileName");
		Do("type GameCentre User player2", "type GameCentre Password password2", "press GameCentre Login");
		Assert.True(Until(() => Shown("Profile") && shownOnLogin != null));
		Assert.False(Shown("GameCentre"));
		Assert.True(Shown("TestPanel"));
		Assert.Equal("Player Two", shownOnLogin);
		Assert.NotNull(Get<Image>("ProfileImage").sprite);

		ZennotixServer.Account account = Server.FindAccount("player2");
		// The second AddUniqueBadge repeats the first, so the account holds 10 score, 5 XP and 2
		// badges.
		Do("press AddScore", "press AddXp", "press AddBadge", "press AddUniqueBadge", "press AddUniqueBadge");
		Assert.True(Until(() => account.Score == 10 && account.Xp == 5 && account.Badges.Count == 2));
		Assert.True(Until(() => Text("ProfileName") == "Success"));
		Do("press GetProfile");
		Assert.True(Until(() => Text("ProfileName") == "Score: 10  XP: 5\n2 badges"));
		// Set directly on the server so the panel must show what the server returns.
		account.Checkpoint = "Level 3";
		Do("press GetCheckpoint");
		Assert.True(Until(() => Text("ProfileName") == "Level 3"));

		// A destroyed profile no longer hears the manager, which lives on.
		Text name = Get<Text>("ProfileName");
		bool stats = false;
		// After Profile is destroyed, the manager must still answer GetProfile and raise
		// StatsReadyEvent, while the name keeps "Level 3".
		Zennotix.ZennotixManager.Instance().StatsReadyEvent += (u, e) => stats = true;
		UnityEngine.Object.Destroy(Find("Profile"));
		Player.Frames(1);
		Do("press GetProfile");
		Assert.True(Until(() => stats));
		Assert.Equal("Level 3", name.text);
	}
}
