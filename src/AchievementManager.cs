using UnityEngine;
using Obrebex;
using Zennotix;

/// <summary>
/// The game's link to the Zennotix game centre, in the Game scene. At start it listens to the
/// manager's events and connects with the handle and server address from ConMan; the menu signs in
/// through Login, and the game reports solved equations, Blitz rounds and play time here.
/// </summary>
public class AchievementManager : MonoBehaviour {

	// A Blitz round is over after this many answers.
	private const int BlitzRoundLength = 4;
	private const string BlitzBadge = "BlitzRoundCompleted";

	/// <summary>
	/// Set in Awake.
	/// </summary>
	public static AchievementManager Instance {
		get {
			return _instance;
		}
	}

	private static AchievementManager _instance;

	/// <summary>
	/// The alias of the signed-in player, null until a sign-in succeeds.
	/// </summary>
	public string UserName { get; private set; }

	// Whole minutes of play already reported.
	private int _reportedMinutes = 0;

	private void Awake() {
		_instance = this;
	}

	/// <summary>
	/// The listeners are added before Connect sends anything, so they hear its ready event.
	/// </summary>
	private void Start() {
		ZennotixManager zennotix = ZennotixManager.Instance();
		zennotix.ZennotixReadyEvent += ZennotixReady;
		zennotix.LoginSuccessEvent += LoginSuccess;
		zennotix.LoginFailureEvent += LoginFailure;
		zennotix.ZennotixReportScoreEvent += ProgressReported;
		zennotix.Connect(ConMan.GetString("Zennotix/Handle"), ConMan.GetString("Zennotix/ServerUrl"));
	}

	/// <summary>
	/// Signs in; the answer arrives as LoginSuccess or LoginFailure. Nothing is sent before the
	/// connection is ready.
	/// </summary>
	public void Login(string user, string password) {
		ZennotixManager.Instance().AuthenticateLocalPlayer(user, password);
	}

	/// <summary>
	/// Reports a solved equation as the badge of that name, e.g. "LinearEquationsSolved".
	/// </summary>
	public void AddEquationSolved(string name) {
		ZennotixManager.Instance().ReportBadge(name);
	}

	/// <summary>
	/// Reports the Blitz badge once a round of four answers is finished.
	/// </summary>
	public void CheckBlitzAnswers(int answeredBlitzes) {
		if (answeredBlitzes >= BlitzRoundLength) {
			ZennotixManager.Instance().ReportBadge(BlitzBadge);
		}
	}

	/// <summary>
	/// Called every frame with the seconds played; reports the play time once each further whole
	/// minute.
	/// </summary>
	public void CheckTimePlayed(float secondsPlayed) {
		int minutes = (int)(secondsPlayed / 60f);
		if (minutes > _reportedMinutes) {
			_reportedMinutes = minutes;
			ZennotixManager.Instance().ReportDuration();
		}
	}

	private void ZennotixReady(User user, ZennotixEventArgs e) {
		Debug.Log("AchievementManager: connected to Zennotix");
	}

	private void LoginSuccess(User user, ZennotixLoginEventArgs e) {
		UserName = user.alias;
		if (MainMenuController.Instance != null) {
			MainMenuController.Instance.OnLoginSuccess();
		}
	}

	private void LoginFailure(User user, ZennotixLoginEventArgs e) {
		if (MainMenuController.Instance != null) {
			MainMenuController.Instance.OnLoginFailure();
		}
	}

	private void ProgressReported(User user, ZennotixEventArgs e) {
		if (Debug.isDebugBuild) {
			Debug.Log("AchievementManager: progress reported, " + e.currentStatus);
		}
	}
}
