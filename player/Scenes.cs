/*
 * Builds the game's three scenes in code as object trees: Register links each scene name to a
 * builder, and each builder creates UI objects through Obj, Leaf and Btn, wires button clicks to
 * component methods, and fills the components' serialized fields through Set. Every object is
 * named, and those names matter elsewhere, since Commands finds objects by name and TileText reads
 * a tile's child names (Fraction, Radical, Pre, the relation signs, Snooze) to print it. Panels
 * meant to start hidden are either created inactive or placed past the 2000/1000 limits of
 * Commands.OnScreen. Each builder adds a component before any Set call or delegate refers to it,
 * and Art supplies every sprite, with a named blank one when no resource exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Obrebex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zennotix;

/// <summary>
/// The scenes of the build, made in code the way Unity would load them from scene files: objects,
/// their serialized fields (set by reflection while EngineHost holds Awake and OnEnable) and the
/// button wiring. Build order: Landing, AsyncLoader, Game.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must run before EngineHost.LoadScene; Program calls it first, then loads "Landing" or the
	/// scene named in its first argument.
	/// </summary>
	public static void Register()
	{
		// These names are the ones LoadScene and LevelLoader._levelToLoad use, so renaming one
		// here means renaming it there too.
		EngineHost.RegisterScene("Landing", BuildLanding);
		EngineHost.RegisterScene("AsyncLoader", BuildAsyncLoader);
		EngineHost.RegisterScene("Game", BuildGame);
	}

	public static void BuildLanding()
	{
		LandingScreen landing = Obj("LandingScreen", null).AddComponent<LandingScreen>();
		Leaf<Text>(landing.transform, "Title", "Algebra Robots");
		// The landing screen has a single button, and pressing it runs landing.Push.
		Btn(landing.transform, "Start", "Tap to start", landing.Push);
	}

	public static void BuildAsyncLoader()
	{
		Obj("ConManInitializer", null).AddComponent<ConManInitializer>();
		GameObject loader = Obj("LevelLoader", null);
		ConManWebLoader web = loader.AddComponent<ConManWebLoader>();
		LevelLoader level = loader.AddComponent<LevelLoader>();
		// "Game" must equal the name registered for BuildGame; the loader is set to wait _delay =
		// 1 second.
		level._levelToLoad = "Game";
		level._delay = 1f;
		Set(web, "_baseAddress", "");
		Set(level, "_conManLoader", web);
		// An empty array gives the loader no objects to carry across the scene change.
		Set(level, "_dontDestroyOnLoadTargets", new GameObject[0]);
		Leaf<Text>(loader.transform, "Loading", "Loading...");
	}

	/// <summary>
	/// The controllers are created as root objects before the canvas so that the menu and board
	/// builders can hand them to Set and bind their methods as button listeners.
	/// </summary>
	public static void BuildGame()
	{
		Obj("ConManInitializer", null).AddComponent<ConManInitializer>();
		GameObject audio = Obj("AudioMan", null);
		// AudioMan gets its AudioSource first; in show output, Commands.Describe adds "(sound
		// muted)" when that source's volume is 0.
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioMan>();
		Obj("DevCon", null).AddComponent<DevCon>();
		Obj("AchievementManager", null).AddComponent<AchievementManager>();

		GameObject pmcObject = Obj("PrimaryModuleController", null);
		pmcObject.AddComponent<AudioSource>();
		PrimaryModuleController pmc = pmcObject.AddComponent<PrimaryModuleController>();
		MainMenuController menu = Obj("MainMenuController", null).AddComponent<MainMenuController>();
		BlitzController blitz = Obj("BlitzController", null).AddComponent<BlitzController>();
		ScoreController score = Obj("ScoreController", null).AddComponent<ScoreController>();
		CategorySpecificTutorialPrompt prompt = Obj("TutorialPrompt", null).AddComponent<CategorySpecificTutorialPrompt>();

		Transform canvas = Obj("Canvas", null).transform;
		// The background image starts on Background1, and BackgroundHandler gets both the image
		// and the four sprites it can swap in.
		Image background = Leaf<Image>(canvas, "Background");
		background.sprite = Art("Background1");
		BackgroundHandler backgrounds = background.gameObject.AddComponent<BackgroundHandler>();
		Set(backgrounds, "_background", background);
		Set(backgrounds, "_backgrounds", new List<Sprite> { Art("Background1"), Art("Background2"), Art("Background3"), Art("Background4") });

		GameObject mainMenu = BuildMenu(canvas, menu, prompt);
		// The game panel starts inactive, so while the menu is shown none of the board objects can
		// be pressed, because Commands.Press checks activeInHierarchy.
		GameObject mainPanel = Obj("MainPanel", canvas, false);
		// The settings panel is saved open: MainMenuController's Awake colours its toggles (their
		// labels are only found while it is active), then this mirror on the menu closes it, and
		// the game panel with it, and removes itself.
		EnabledMirror mirror = mainMenu.AddComponent<EnabledMirror>();
		// FindIn also searches inactive children, so it finds the settings panel wherever it sits
		// inside the menu.
		Set(mirror, "_mirrorNotEnableTargets", new List<GameObject> { mainPanel, FindIn(mainMenu, "SettingsPanel") });
		Set(pmc, "_mainMenu", mainMenu);
		// The board is built last, under the inactive game panel, and wires its objects into
		// PrimaryModuleController, BlitzController and ScoreController.
		BuildBoard(mainPanel, pmc, blitz, score);
	}

	/// <summary>
	/// Builds the menu tree and returns its root; the caller adds the EnabledMirror to it and
	/// passes it to PrimaryModuleController as _mainMenu.
	/// </summary>
	static GameObject BuildMenu(Transform canvas, MainMenuController menu, CategorySpecificTutorialPrompt prompt)
	{
		Transform m = Obj("MainMenu", canvas).transform;
		Leaf<Text>(m, "Title", "Algebra Robots");
		Image robot = Leaf<Image>(m, "MenuRobot");
		robot.sprite = Art("MenuRobot");
		robot.gameObject.AddComponent<Animator>();
		robot.gameObject.AddComponent<BlinkController>();
		Btn(m, "Practice", "Play", menu.PracticePrompt);
		Btn(m, "Info", "Info", menu.InfoPrompt);
		Btn(m, "Settings", "Settings", menu.SettingsPrompt);
		Btn(m, "Tutorial", "How to play", menu.TutorialPrompt);
		// The menu's _quitButton field takes the button's GameObject, not the Button component, so
		// .gameObject is passed.
		Set(menu, "_quitButton", Btn(m, "Quit", "Quit", menu.QuitPrompt).gameObject);
		Set(menu, "_loadingMainGame", Loading(m, "LoadingGame"));

		// Practice: one button per topic, named after the menu method it calls.
		Transform practice = Obj("PracticePanel", m, false).transform;
		Set(menu, "_practicePanel", practice.gameObject);
		// Each row gives the MainMenuController method name (also used as the button's name), the
		// field that receives the button's Image, and the label text; there are 13 rows.
		string[,] topics = {
			{ "BasicEquations", "_basicEquationsImage", "Basic Equations" },
			{ "EquationsWithLikeTerms", "_equationsWithLikeTermsImage", "Like Terms" },
			{ "LinearEquations", "_linearEquationsImage", "Variables on Both Sides" },
			{ "FractionsAndDecimals", "_fractionsAndDecimalsImage", "Fractions and Decimals" },
			{ "LiteralEquations", "_literalEquationsImage", "Literal Equations" },
			{ "ExponentialEquations", "_exponentialEquationsImage", "Exponential Equations" },
			{ "RadicalEquations", "_radicalEquationsImage", "Radical Equations" },
			{ "AbsoluteValueEquations", "_absoluteValueEquationsImage", "Absolute Value Equations" },
			{ "QuadraticEquations", "_quadraticEquationsImage", "Quadratic Equations" },
			{ "Inequalities", "_inequalitiesImage", "Inequalities" },
			{ "AbsoluteValueInequalities", "_absoluteValueInequalitiesImage", "Absolute Value Inequalities" },
			{ "SystemSub", "_systemSubImage", "Systems: Substitution" },
			{ "SystemElim", "_systemElimImage", "Systems: Elimination" },
		};
		for (int i = 0; i < topics.GetLength(0); i++)
		{
			// GetMethod looks up a public method by this name; Delegate.CreateDelegate throws if
			// none is found or if it does not match UnityAction (no parameters, returns void), so
			// a renamed method stops the scene from building.
			MethodInfo method = typeof(MainMenuController).GetMethod(topics[i, 0]);
			Button topic = Btn(practice, topics[i, 0], topics[i, 2], (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), menu, method));
			topic.GetComponent<Image>().sprite = Art("PracticeNormal");
			// The menu gets the topic button's own Image, and every topic starts on the
			// PracticeNormal sprite.
			Set(menu, topics[i, 1], topic.GetComponent<Image>());
		}
		// The scene keeps a rational-equations tile that no topic uses yet: an image with a label, no button.
		Image rational = Leaf<Image>(practice, "RationalEquations");
		rational.sprite = Art("PracticeNormal");
		Leaf<Text>(rational.transform, "Label", "Rational Equations (soon)");
		Set(menu, "_rationalEquationsImage", rational);
		Set(menu, "_practiceNormal", Art("PracticeNormal"));
		Set(menu, "_practiceSelected", Art("PracticeSelected"));
		// Continue opens the difficulty panel, and that panel's Back button calls DifficultyPrompt
		// again.
		Set(menu, "_practiceProgressButton", Btn(practice, "Progress", "Continue", menu.DifficultyPrompt).gameObject);
		// Free play sits beside the topics: it resets their labels, which are found only while shown.
		Btn(practice, "FreePlay", "Free Play", menu.FreePlayButton);
		Btn(practice, "Close Practice", "Back", menu.PracticePrompt);

		Transform difficulty = Obj("DifficultyPanel", m, false).transform;
		Set(menu, "_difficultyPanel", difficulty.gameObject);
		// Each difficulty button sets a difficulty on the menu through its own method.
		Btn(difficulty, "Easy", "Easy", menu.SetDifficultyToEasy);
		Btn(difficulty, "Medium", "Medium", menu.SetDifficultyToMedium);
		Btn(difficulty, "Hard", "Hard", menu.SetDifficultyToHard);
		Btn(difficulty, "Close Difficulty", "Back", menu.DifficultyPrompt);

		Transform info = Obj("InfoPanel", m, false).transform;
		Set(menu, "_infoPanel", info.gameObject);
		Leaf<Text>(info, "InfoText", "Drag each robot to the slot where it belongs to solve the equations before time runs out.");
		Btn(info, "Close Info", "Back", menu.InfoPrompt);

		Transform settings = Obj("SettingsPanel", m).transform;
		Set(menu, "_settingsPanel", settings.gameObject);
		Set(menu, "_soundToggleImage", Btn(settings, "Sound", "Sound", menu.ToggleSound).GetComponent<Image>());
		Set(menu, "_timerToggleImage", Btn(settings, "Timer", "Timer", menu.ToggleTimer).GetComponent<Image>());
		Btn(settings, "ZennoTix", "ZennoTix", menu.ZennoTixPrompt);
		// An empty label string still creates a "Label" child, but Describe skips empty texts, so
		// show prints this button with no label.
		Btn(settings, "ZennoTixToggle", "", menu.ToggleZennoTixPlayerPref);
		// The info text under the toggle starts inactive and empty.
		Set(menu, "_zennoTixToggleInfo", Leaf<Text>(settings, "ZennoTixToggleInfo", "", false));
		Btn(settings, "Close Settings", "Back", menu.SettingsPrompt);

		Transform tutorial = Obj("TutorialPanel", m, false).transform;
		Set(menu, "_tutorialPanel", tutorial.gameObject);
		// The tutorial controller sits on the panel itself; TutorialA starts shown, TutorialB
		// starts inactive, and TutorialNext calls the controller's OnClick.
		TutorialController tutorialController = tutorial.gameObject.AddComponent<TutorialController>();
		Animator tutA = Leaf<Animator>(tutorial, "TutorialA");
		Leaf<Text>(tutA.transform, "Text", "Drag the robots from the background into the empty slots of the equation.");
		Animator tutB = Leaf<Animator>(tutorial, "TutorialB", null, false);
		Leaf<Text>(tutB.transform, "Text", "Solve two boards for a Blitz round: answer the four coloured boxes in the order shown.");
		Set(tutorialController, "TutA", tutA);
		Set(tutorialController, "TutB", tutB);
		Btn(tutorial, "TutorialNext", "Next", tutorialController.OnClick);

		Transform quit = Obj("QuitPanel", m, false).transform;
		Set(menu, "_quitPanel", quit.gameObject);
		Leaf<Text>(quit, "QuitText", "Really quit?");
		Btn(quit, "QuitGame", "Quit", menu.QuitGame);
		Btn(quit, "Close Quit", "Back", menu.QuitPrompt);

		BuildZennoTix(m, menu);

		// The frame of the topic tutorials; CategorySpecificTutorialPrompt opens one inside it.
		Transform frame = Obj("TutorialFrame", m, false).transform;
		Set(prompt, "_frame", frame.gameObject);
		// Creates one tutorial per ProblemType name, each inactive inside the inactive frame.
		foreach (string topic in Enum.GetNames(typeof(ProblemType)))
		{
			CategorySpecificTutorial t = Obj("Tutorial " + topic, frame, false).AddComponent<CategorySpecificTutorial>();
			// Each tutorial gets three placeholder slides built from the topic name, e.g.
			// "RadicalEquations: press Next to start." for the third one.
			string[] texts = { topic + ": find the value of the variable.", topic + ": do the same to both sides, one step a row.", topic + ": press Next to start." };
			List<GameObject> slides = new List<GameObject>();
			for (int i = 0; i < texts.Length; i++)
			{
				// Slides start inactive and are named "<topic> Slide <n>" counting from 1; their
				// order in the list matches Previous/Next.
				slides.Add(Leaf<Text>(t.transform, topic + " Slide " + (i + 1), texts[i], false).gameObject);
			}
			Set(t, "_slides", slides);
			Btn(t.transform, "Previous", "Previous", t.PreviousSlide);
			Btn(t.transform, "Next", "Next", t.NextSlide);
			// Most topics map to "_Tutorial" plus the enum name; three map to irregular field
			// names, kept as written. If an enum name has no matching field on the prompt, Set
			// throws MissingFieldException.
			string field = topic == "ExponentialEquations" ? "_TutoriaExponentialEquations"
				: topic == "SystemsElimination" ? "_TutorialSystemsByElimination"
				: topic == "SystemsSubstitution" ? "_TutorialSystemsBySubstitution"
				: "_Tutorial" + topic;
			Set(prompt, field, t);
		}
		return m.gameObject;
	}

	/// <summary>
	/// Builds the sign-in panel (inactive) with two layers: the fields the menu drives (user name,
	/// password, error, loading, success message), then the game-centre client's own Login, Profile
	/// and Test components with their widgets.
	/// </summary>
	static void BuildZennoTix(Transform m, MainMenuController menu)
	{
		Transform z = Obj("ZennoTixPanel", m, false).transform;
		Set(menu, "_zennoTixPanel", z.gameObject);
		Leaf<Text>(z, "ZennoTixTitle", "Sign in to ZennoTix");
		// LoginElements starts active inside the inactive panel, so its fields show once the panel
		// opens.
		Transform elements = Obj("LoginElements", z).transform;
		Set(menu, "_loginElements", elements.gameObject);
		Set(menu, "_zennoTixUserName", Leaf<InputField>(elements, "UserName"));
		Set(menu, "_zennoTixPassword", Leaf<InputField>(elements, "Password"));
		Set(menu, "_loginButton", Btn(elements, "Login", "Login", menu.Login).gameObject);
		// The error text is created inactive, and the menu receives its GameObject.
		Set(menu, "_loginError", Leaf<Text>(z, "LoginError", "Wrong user name or password.", false).gameObject);
		Set(menu, "_loadingZennoTix", Loading(z, "LoadingZennoTix"));
		Transform success = Obj("LoginSuccess", z, false).transform;
		Leaf<Text>(success, "Welcome", "Signed in as");
		Set(menu, "_loginSuccessMessage", Leaf<Text>(success, "LoginSuccessMessage", ""));
		Btn(z, "Close ZennoTix", "Close", menu.ZennoTixPrompt);

		// The game-centre client's own widgets: sign-in form, profile and test buttons.
		Login login = Obj("GameCentre", z).AddComponent<Login>();
		// Public fields are assigned directly; Set is needed only for fields that are not public.
		login.userNameInput = Leaf<InputField>(login.transform, "GameCentre User");
		login.passwordInput = Leaf<InputField>(login.transform, "GameCentre Password");
		login.loginButton = Btn(login.transform, "GameCentre Login", "LOGIN", login.OnLogin);

		Profile profile = Obj("Profile", z).AddComponent<Profile>();
		profile.profileName = Leaf<Text>(profile.transform, "ProfileName", "");
		profile.profileImage = Leaf<Image>(profile.transform, "ProfileImage");

		Test test = Obj("TestPanel", z).AddComponent<Test>();
		// Test receives the profile object as its panel; AddUniqueBadge and GetCheckpoint are
		// wired as listeners only and are not stored on Test.
		test.profilePanel = profile.gameObject;
		test.addScoreButton = Btn(test.transform, "AddScore", "Add score", test.OnAddScore);
		test.addXpButton = Btn(test.transform, "AddXp", "Add XP", test.OnAddXp);
		test.addBadgeButton = Btn(test.transform, "AddBadge", "Add badge", test.OnAddBadge);
		Btn(test.transform, "AddUniqueBadge", "Add unique badge", test.OnAddUniqueBadge);
		test.getProfileButton = Btn(test.transform, "GetProfile", "Get profile", test.OnGetProfile);
		Btn(test.transform, "GetCheckpoint", "Get checkpoint", test.OnGetCheckpoint);
	}

	/// <summary>
	/// Fills the game panel: the 5×7 problem grid and the bank, drop points, Blitz boxes, timer and
	/// score texts, exit prompt, bonus panels, game-over results, debug texts and the Blitz popup.
	/// </summary>
	static void BuildBoard(GameObject mainPanel, PrimaryModuleController pmc, BlitzController blitz, ScoreController score)
	{
		Transform p = mainPanel.transform;
		Set(pmc, "_mainPanel", mainPanel);
		// The animator is added to the panel itself, and the controller gets that same component.
		Set(pmc, "_mainPanelAnimator", mainPanel.AddComponent<Animator>());

		Transform movement = Obj("MovementPanel", p).transform;
		Set(pmc, "_movementPanel", movement.gameObject);
		Transform problem = Obj("Problem", movement).transform;
		Set(pmc, "_problem", problem.gameObject);

		// 5 rows of 7 slots, each slot holding its tile, in row order.
		List<EquationValue> values = new List<EquationValue>();
		List<EquationRow> rows = new List<EquationRow>();
		for (int r = 1; r <= 5; r++)
		{
			EquationRow row = Obj("Row " + r, problem).AddComponent<EquationRow>();
			rows.Add(row);
			for (int c = 1; c <= 7; c++)
			{
				// List index is (r-1)*7 + (c-1), so "Tile r2c3" is values[9]; grid slots are built
				// with isBank false.
				values.Add(Tile(SlotObj(row.transform, "Slot r" + r + "c" + c, false), "Tile r" + r + "c" + c));
			}
		}
		Transform bank = Obj("Bank", problem).transform;
		List<EquationValue> distractors = new List<EquationValue>();
		for (int i = 1; i <= 3; i++)
		{
			// Bank slots only hold the distractors between problems; they are not drawn.
			Transform grid = SlotObj(bank, "Bank " + i, true);
			// grid.parent is the slot's Image object, because SlotObj returns the slot's Grid
			// child. With its image disabled, Commands.Blocks is false for the slot and Describe
			// returns null when no tile sits in it.
			grid.parent.GetComponent<Image>().enabled = false;
			distractors.Add(Tile(grid, "Distractor " + i));
		}
		// The controller gets the 35 grid tiles, 3 distractors and 5 rows; their list order is the
		// row-by-row order they were built in.
		Set(pmc, "_valuesInProblem", values);
		Set(pmc, "_distractors", distractors);
		Set(pmc, "_activeRows", rows);

		// Tiles sent back to the board hang under this BackgroundBank; Commands.Where reports "it
		// lies on the background" when a tile's parent is its transform.
		Set(pmc, "_bgBank", Obj("BackgroundBank", movement).AddComponent<BackgroundBank>());
		Transform drops = Obj("DropPoints", movement).transform;
		Set(pmc, "_dropSlotsRoot", drops.gameObject);
		for (int i = 0; i < 40; i++)
		{
			// Two columns of 20 points either side of the board.
			Transform point = Obj("Drop " + (i + 1), drops).transform;
			// x is ±(760 + 40·(i mod 5)) and y is -570 + 60·(i mod 20). For example, i=0 gives
			// (-760,-570), i=4 gives (-920,-330), i=19 gives (-920,570) and i=20 gives (760,-570).
			// The x offsets cycle through five values so neighbouring points are staggered.
			point.localPosition = new Vector3((i < 20 ? -1 : 1) * (760 + 40 * (i % 5)), -570 + 60 * (i % 20), 0);
		}

		// The Blitz boxes sit one screen below the board; the movement panel pans down to them.
		Transform blitzArea = Obj("BlitzArea", movement).transform;
		// While the parents stay at their origin, y = 1415 is past the 1000 limit in
		// Commands.OnScreen, so show and press treat these boxes as off-screen.
		blitzArea.localPosition = new Vector3(0, 1415, 0);
		// Four Blitz boxes, one per colour, each built as a non-bonus box.
		foreach (BlitzCategory colour in new[] { BlitzCategory.Blue, BlitzCategory.Red, BlitzCategory.Green, BlitzCategory.Purple })
		{
			Box(blitzArea, "Blitz " + colour, colour, false);
		}

		Set(pmc, "_dragPanel", Obj("DragPanel", p));

		Image barBackground = Leaf<Image>(p, "TimerBarBG");
		barBackground.sprite = Art("TimerBarBG");
		Image bar = Leaf<Image>(p, "TimerBar");
		bar.sprite = Art("TimerBar");
		Set(pmc, "_timerBarBG", barBackground);
		Set(pmc, "_timerBarOverlay", bar);
		// The timer text starts at "160", and the score and multiplier start at "0" and "x1".
		Set(pmc, "_timerText", Leaf<Text>(p, "TimerText", "160"));
		// Each notification text sits inside its own inactive holder, and the controller gets the
		// Text.
		Set(pmc, "_primaryTimerModificationNotification", Leaf<Text>(Obj("TimerNotification", p, false).transform, "TimerNotificationText", ""));
		Set(pmc, "_bonusTimerModificationNotification", Leaf<Text>(Obj("BonusTimerNotification", p, false).transform, "BonusTimerNotificationText", ""));
		Set(score, "_scoreText", Leaf<Text>(p, "Score", "0"));
		Set(score, "_multiplierText", Leaf<Text>(p, "Multiplier", "x1"));

		// Exit opens the prompt; Resume closes it, and Leave calls StartOver, the same method as
		// PlayAgain.
		Btn(p, "Exit", "Exit", pmc.ExitPromptToggleOn);
		Transform exit = Obj("ExitPrompt", p, false).transform;
		Set(pmc, "_exitPromptPanel", exit.gameObject);
		Leaf<Text>(exit, "ExitText", "Leave this game?");
		Btn(exit, "Resume", "Keep playing", pmc.ExitPromptToggleOff);
		Btn(exit, "Leave", "Leave", pmc.StartOver);

		// Bonus questions: a container kept far off-screen until a bonus is shown.
		Transform bonusPanels = Obj("BonusPanels", p).transform;
		// (10000, 10000) is far past OnScreen's limits of 2000 in x and 1000 in y, so the bonus
		// boxes read as off-screen until the container is moved.
		bonusPanels.localPosition = new Vector3(10000, 10000, 0);
		Set(pmc, "_bonusPanelsPanel", bonusPanels.gameObject);
		List<GameObject> bonuses = new List<GameObject>();
		// Three bonus boxes in the order red, blue, green; index i gives the name "Bonus i+1".
		BlitzCategory[] bonusColours = { BlitzCategory.Red, BlitzCategory.Blue, BlitzCategory.Green };
		for (int i = 0; i < bonusColours.Length; i++)
		{
			BlitzBox box = Box(bonusPanels, "Bonus " + (i + 1), bonusColours[i], true);
			// Closing a bonus calls DeactivateBonusQuestions and then HideBonusQuestions, in that
			// order.
			Btn(box.transform, "Bonus " + (i + 1) + " Close", "Close", () => { pmc.DeactivateBonusQuestions(); pmc.HideBonusQuestions(); });
			// Box creates its object active, so it is deactivated here only after its children and
			// close button are in place.
			box.gameObject.SetActive(false);
			bonuses.Add(box.gameObject);
		}
		Set(pmc, "_bonusPanels", bonuses);

		Transform gameOver = Obj("GameOverPanel", p, false).transform;
		gameOver.gameObject.AddComponent<Animator>();
		Set(pmc, "_gameOverPanel", gameOver.gameObject);
		Leaf<Text>(gameOver, "GameOverTitle", "Time's up!");
		Set(score, "_finalScoreText", Leaf<Text>(gameOver, "FinalScore", "0"));
		Set(score, "_roundsPlayedText", Leaf<Text>(gameOver, "RoundsPlayed", "0"));
		Set(score, "_tilesMovedText", Leaf<Text>(gameOver, "TilesMoved", "0"));
		List<GameOverCategoryController> results = new List<GameOverCategoryController>();
		// One result box per ProblemType value, in enum order, with the enum name as its text.
		foreach (ProblemType type in Enum.GetValues(typeof(ProblemType)))
		{
			Image box = Leaf<Image>(gameOver, "GameOver " + type);
			box.sprite = Art("ResultBox");
			// The box is white at 40% alpha, so Commands.ColorName prints it as rgba(1,1,1,0.4).
			box.color = new Color(1f, 1f, 1f, 0.4f);
			GameOverCategoryController result = box.gameObject.AddComponent<GameOverCategoryController>();
			Set(result, "_myBox", box);
			Set(result, "_myText", Leaf<Text>(box.transform, "Name", type.ToString()));
			Image tab = Leaf<Image>(box.transform, "Tab");
			tab.sprite = Art("ResultTab");
			// The tab's image starts disabled, and ImageText prints nothing for a disabled image.
			tab.enabled = false;
			Set(result, "_myTab", tab);
			Set(result, "_myTabText", Leaf<Text>(tab.transform, "Percent", ""));
			Set(result, "_myActivatedBoxSprite", Art("ResultBoxActive"));
			Set(result, "_myTextColor", Color.yellow);
			Set(result, "_myType", type);
			results.Add(result);
		}
		Set(score, "_categoryResults", results);
		Btn(gameOver, "Continue", "Continue", pmc.FirstGameOverPress);
		Btn(gameOver, "PlayAgain", "Play again", pmc.StartOver);

		// The debug texts sit in an inactive root, one for the problem number and one for each
		// Blitz colour.
		Transform debug = Obj("DebugInfo", p, false).transform;
		Set(pmc, "_debugInfoRoot", debug.gameObject);
		Set(pmc, "_debugProblemNumber", Leaf<Text>(debug, "Debug Problem", ""));
		Set(pmc, "_debugBlueBlitzProblemNumber", Leaf<Text>(debug, "Debug Blue", ""));
		Set(pmc, "_debugRedBlitzProblemNumber", Leaf<Text>(debug, "Debug Red", ""));
		Set(pmc, "_debugGreenBlitzProblemNumber", Leaf<Text>(debug, "Debug Green", ""));
		Set(pmc, "_debugPurpleBlitzProblemNumber", Leaf<Text>(debug, "Debug Purple", ""));

		// The prompt before a Blitz round: the colour order and a shrinking bar.
		Transform popup = Obj("BlitzPopup", p, false).transform;
		Set(blitz, "_blitzPopupPanel", popup.gameObject);
		Leaf<Text>(popup, "BlitzTitle", "BLITZ! Answer in this order:");
		List<Image> order = new List<Image>();
		for (int i = 1; i <= 4; i++)
		{
			order.Add(Leaf<Image>(popup, "Order " + i));
		}
		// The four order images start without sprites; the controller gets the four colour sprites
		// below.
		Set(blitz, "_blitzOrderImages", order);
		Image promptTimer = Leaf<Image>(popup, "BlitzPromptTimer");
		Set(blitz, "_blitzPromptTimer", promptTimer);
		Btn(popup, "Skip", "Skip", blitz.SkipBlitzPrompt);
		Set(blitz, "_blueBlitzSprite", Art("BlitzBlue"));
		Set(blitz, "_redBlitzSprite", Art("BlitzRed"));
		Set(blitz, "_greenBlitzSprite", Art("BlitzGreen"));
		Set(blitz, "_purpleBlitzSprite", Art("BlitzPurple"));
	}

	/// <summary>
	/// A loading spinner: an inactive image with its animator.
	/// </summary>
	static Animator Loading(Transform parent, string name)
	{
		// The spinner image starts inactive, and the caller's field gets the Animator, not the
		// Image.
		Image image = Leaf<Image>(parent, name, null, false);
		image.sprite = Art("Loading");
		return image.gameObject.AddComponent<Animator>();
	}

	/// <summary>
	/// A grid slot: its image, shadow, the art hidden with it, and the grid the tile sits in.
	/// </summary>
	static Transform SlotObj(Transform parent, string name, bool isBank)
	{
		// The slot is an Image carrying Grid_Center plus an EquationSlot, and it returns its Grid
		// child, which is where Tile parents the robot.
		Image image = Leaf<Image>(parent, name);
		image.sprite = Art("Grid_Center");
		EquationSlot slot = image.gameObject.AddComponent<EquationSlot>();
		Image shadow = Leaf<Image>(image.transform, "Shadow");
		// The shadow image starts disabled; "Front" is the object the slot hides.
		shadow.enabled = false;
		Set(slot, "_shadow", shadow);
		Set(slot, "_toHide", Leaf<Image>(image.transform, "Front").gameObject);
		// Bank slots pass true; the 35 problem slots pass false.
		Set(slot, "_isBank", isBank);
		Transform grid = Leaf<GridLayoutGroup>(image.transform, "Grid").transform;
		Set(slot, "_grid", grid);
		return grid;
	}

	/// <summary>
	/// A robot tile: image, canvas group, drag handler, the text, fraction and radical layouts,
	/// the relation signs, head and face, and its animators.
	/// </summary>
	static EquationValue Tile(Transform grid, string name)
	{
		// The tile is an Image under the slot's grid, so tile.transform.parent is the Grid, not
		// the slot.
		Image image = Leaf<Image>(grid, name);
		GameObject go = image.gameObject;
		// Commands.Blocks checks every CanvasGroup from the tile upward, this one included, to
		// decide whether the tile still takes the drop.
		go.AddComponent<CanvasGroup>();
		Animator baseAnimator = go.AddComponent<Animator>();
		EquationValue value = go.AddComponent<EquationValue>();
		// Commands.Drag accepts only objects that have an IBeginDragHandler component.
		go.AddComponent<DragHandler>();
		go.AddComponent<SetEquationValuesAsTextFromTextChildObject>();
		// The tile is also a button; a click calls EquationValue.OnClick.
		go.AddComponent<Button>().onClick.AddListener(value.OnClick);
		Set(value, "_baseAnimator", baseAnimator);

		Image head = Leaf<Image>(go.transform, "Head");
		Set(value, "_myHead", head);
		Set(value, "_headAnimator", head.gameObject.AddComponent<Animator>());
		Set(value, "_myFace", Leaf<Image>(head.transform, "Face"));
		Set(value, "_myText", Leaf<TextMeshProUGUI>(go.transform, "Text"));
		Transform fraction = Obj("Fraction", go.transform, false).transform;
		Set(value, "_fractionSlot", fraction.gameObject);
		Set(value, "_preFractionText", Leaf<TextMeshProUGUI>(fraction, "Pre"));
		Set(value, "_numerator", Leaf<TextMeshProUGUI>(fraction, "Numerator"));
		Set(value, "_denominator", Leaf<TextMeshProUGUI>(fraction, "Denominator"));
		Set(value, "_postFractionText", Leaf<TextMeshProUGUI>(fraction, "Post"));
		Transform radical = Obj("Radical", go.transform, false).transform;
		Set(value, "_radicalSlot", radical.gameObject);
		Set(value, "_preRadicalText", Leaf<TextMeshProUGUI>(radical, "Pre"));
		Set(value, "_radicalText", Leaf<TextMeshProUGUI>(radical, "Radicand"));
		Set(value, "_postRadicalText", Leaf<TextMeshProUGUI>(radical, "Post"));
		// Pairs each EquationValue field with its child name; TileText looks for children named =,
		// <, >, ≤ and ≥, so the names must match.
		string[,] signs = { { "_equalSign", "=" }, { "_lessThan", "<" }, { "_greaterThan", ">" }, { "_lessEquals", "≤" }, { "_greaterEquals", "≥" } };
		for (int i = 0; i < signs.GetLength(0); i++)
		{
			Image sign = Leaf<Image>(go.transform, signs[i, 1]);
			sign.sprite = Art("Sign " + signs[i, 1]);
			// Every sign starts disabled; TileText shows a sign only when its image is enabled and
			// otherwise falls back to the "Text" child.
			sign.enabled = false;
			Set(value, signs[i, 0], sign);
		}
		Set(value, "_effectsAnimator", Leaf<Animator>(go.transform, "Effects"));
		// Snooze starts inactive; TileText adds "(snoozing)" while its object is active.
		Set(value, "_snoozeAnimator", Leaf<Animator>(go.transform, "Snooze", null, false));
		// The editor helper SetEquationValuesAsTextFromTextChildObject copies this label.
		Leaf<Text>(go.transform, "Label", "");
		return value;
	}

	/// <summary>
	/// A Blitz (or bonus) box: question, the expression as left top, left bottom, operator, right
	/// top, right bottom, four answer buttons and the right/wrong displays.
	/// </summary>
	static BlitzBox Box(Transform parent, string name, BlitzCategory colour, bool bonus)
	{
		// The box image uses the sprite "BlitzBox" plus the colour name, e.g. "BlitzBoxRed".
		Image image = Leaf<Image>(parent, name);
		image.sprite = Art("BlitzBox" + colour);
		GameObject go = image.gameObject;
		BlitzBox box = go.AddComponent<BlitzBox>();
		BlitzBoxPolishHandler polish = go.AddComponent<BlitzBoxPolishHandler>();
		Set(box, "_mycategory", colour);
		// Bonus boxes pass true; the four Blitz boxes under BlitzArea pass false.
		Set(box, "_bonusBox", bonus);
		Set(box, "_questionText", Leaf<TextMeshProUGUI>(go.transform, name + " Question"));

		GridLayoutGroup left = Leaf<GridLayoutGroup>(go.transform, name + " Left");
		BlitzValue leftTop = Leaf<BlitzValue>(left.transform, name + " LeftTop");
		GameObject leftLine = Leaf<Image>(left.transform, name + " LeftLine").gameObject;
		BlitzValue leftBottom = Leaf<BlitzValue>(left.transform, name + " LeftBottom");
		BlitzValue op = Leaf<BlitzValue>(go.transform, name + " Operator");
		GridLayoutGroup right = Leaf<GridLayoutGroup>(go.transform, name + " Right");
		BlitzValue rightTop = Leaf<BlitzValue>(right.transform, name + " RightTop");
		GameObject rightLine = Leaf<Image>(right.transform, name + " RightLine").gameObject;
		BlitzValue rightBottom = Leaf<BlitzValue>(right.transform, name + " RightBottom");
		// Order of the values list: left top, left bottom, operator, right top, right bottom. Each
		// gets a TMP "Text" child.
		List<BlitzValue> values = new List<BlitzValue> { leftTop, leftBottom, op, rightTop, rightBottom };
		foreach (BlitzValue v in values)
		{
			Leaf<TextMeshProUGUI>(v.transform, "Text");
		}
		Set(box, "_values", values);
		// The polish handler gets each value in a one-element list, plus the two grids, the
		// operator and the two division lines.
		Set(polish, "_leftTopValues", new List<GameObject> { leftTop.gameObject });
		Set(polish, "_leftBottomValues", new List<GameObject> { leftBottom.gameObject });
		Set(polish, "_rightTopValues", new List<GameObject> { rightTop.gameObject });
		Set(polish, "_rightBottomValues", new List<GameObject> { rightBottom.gameObject });
		Set(polish, "_leftGrid", left);
		Set(polish, "_rightGrid", right);
		Set(polish, "_operatorObject", op.gameObject);
		Set(polish, "_leftDivisionLine", leftLine);
		Set(polish, "_rightDivisionLine", rightLine);

		for (int i = 1; i <= 4; i++)
		{
			// Null label and listener mean no "Label" child and no listener from Btn; the answer
			// gets a TMP "Text" child instead, and its click goes to BlitzButton.OnClick.
			Button answer = Btn(go.transform, name + " Answer " + i, null, null);
			answer.GetComponent<Image>().sprite = Art("Answer" + colour);
			Leaf<TextMeshProUGUI>(answer.transform, "Text");
			BlitzButton blitzButton = answer.gameObject.AddComponent<BlitzButton>();
			answer.onClick.AddListener(blitzButton.OnClick);
			Set(blitzButton, "_originalSprite", Art("Answer" + colour));
			Set(blitzButton, "_graySprite", Art("AnswerGray"));
			Set(blitzButton, "_goldSprite", Art("AnswerGold"));
			// Only the first of the four answer buttons is marked as a large tile.
			Set(blitzButton, "_isLargeTile", i == 1);
			Set(blitzButton, "_myEffectsAnimator", Leaf<Animator>(answer.transform, "Effects"));
		}
		// The correct and wrong displays start inactive, and the box gets their GameObjects.
		Set(box, "_correctDisplay", Leaf<Text>(go.transform, name + " Correct", "Correct!", false).gameObject);
		Set(box, "_incorrectDisplay", Leaf<Text>(go.transform, name + " Incorrect", "Wrong!", false).gameObject);
		return box;
	}

	/// <summary>
	/// Depth-first search that includes the root and inactive objects; returns the first exact
	/// (case-sensitive) match, or null when none.
	/// </summary>
	static GameObject FindIn(GameObject root, string name)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// A UI object (with a RectTransform) under parent; inactive when asked, as saved in the scene.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, bool active = true)
	{
		// A new GameObject starts active; passing RectTransform gives it the UI transform instead
		// of a plain one.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			// worldPositionStays = false keeps the local zero position and unit scale, so objects
			// start at the parent's origin. A null parent leaves the object at the scene root.
			go.transform.SetParent(parent, false);
		}
		// A false here deactivates the object right after it is created and parented.
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A leaf part: a child object holding one component (Text, Image, Animator, InputField...),
	/// with text for a Text or TMP label. Buttons and input fields get their image.
	/// </summary>
	public static T Leaf<T>(Transform parent, string name, string text = null, bool active = true) where T : Component
	{
		GameObject go = Obj(name, parent, active);
		// Button and InputField get an Image before the component is added. Commands.Press
		// requires Blocks, which needs an enabled raycast-target Image on the same object.
		if (typeof(T) == typeof(InputField) || typeof(T) == typeof(Button))
		{
			go.AddComponent<Image>();
		}
		// For types other than Text and TextMeshProUGUI the text argument is ignored.
		T part = go.AddComponent<T>();
		if (part is Text label)
		{
			// A null text becomes "", so labels never hold null; Describe skips empty texts.
			label.text = text ?? "";
		}
		else if (part is TextMeshProUGUI tmp)
		{
			tmp.text = text ?? "";
		}
		return part;
	}

	/// <summary>
	/// A button with an image and a Text label, wired as its OnClick would be in the scene.
	/// </summary>
	public static Button Btn(Transform parent, string name, string label, UnityAction onClick)
	{
		// The label is a Text child named "Label"; Describe, for collapsed objects such as
		// buttons, prints children's texts after the button.
		Button button = Leaf<Button>(parent, name);
		if (label != null)
		{
			Leaf<Text>(button.transform, "Label", label);
		}
		if (onClick != null)
		{
			// Listeners are added at run time, which stands in for the OnClick entries a scene
			// file would save.
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>
	/// A placeholder sprite by name: the Resources file when there is one, else a blank one.
	/// </summary>
	public static Sprite Art(string name)
	{
		// Resources.Load returns null when no sprite exists at "Art/<name>", which triggers the
		// fallback.
		Sprite sprite = Resources.Load<Sprite>("Art/" + name);
		if (sprite == null)
		{
			// Each miss makes a new 4×4 texture and sprite, so two calls with the same missing
			// name return different Sprite objects. The name is set so show prints it in brackets.
			sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			sprite.name = name;
		}
		return sprite;
	}

	/// <summary>
	/// Sets a serialized (usually private) field, as the scene file would.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		// Walks up the base types because GetField with NonPublic does not return private fields
		// declared in a base class.
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				// The first class, counting from the most derived, that declares the name wins.
				// SetValue throws if the value's type does not fit the field.
				info.SetValue(target, value);
				return;
			}
		}
		// A misspelled or renamed field stops the builder here instead of leaving the field unset.
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
