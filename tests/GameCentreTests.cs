/*
 * Runs ZennotixManager against a local ZennotixServer.Server and checks that each client call
 * reaches the server and raises its matching event. The constructor resets the engine host, counts
 * every server log line in _requests, and starts the server; Dispose stops it and resets again.
 * The network answers arrive only as engine frames run, so every wait goes through Until, which
 * steps frames. The first test follows one full session: connect, sign in, reports, reads, then
 * pause and focus. The second test covers the failure paths.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Zennotix;

// Job 13: ZennotixManager against the game-centre stand-in on a free loopback port.
public class GameCentreTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each Fact, so each test gets its own server and its own
	/// request count.
	/// </summary>
	readonly ZennotixServer.Server _server = new ZennotixServer.Server();
	int _requests;

	public GameCentreTests()
	{
		EngineHost.Reset();
		// Each log line counts as one request, so the second test can read _requests to show that
		// calls made after a failed connect sent nothing. Replacing Log later in that test stops
		// the count.
		_server.Log = line => Interlocked.Increment(ref _requests);
		// Port 0 lets the system choose the port; the tests then reach the server only through
		// _server.Url.
		_server.Start(0);
	}

	public void Dispose()
	{
		_server.Stop();
		EngineHost.Reset();
	}

	// Replies come through BestHTTP on the main thread in a later frame; also used by
	// ComponentTests to wait for the work thread.
	internal static bool Until(Func<bool> done, double seconds = 5)
	{
		// Checks done before each frame, then steps one frame and sleeps 1 ms. The final done()
		// call means a condition met right at the deadline still counts. Given done => false, the
		// method becomes a fixed wait of the given length.
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < seconds)
		{
			EngineHost.Step();
			Thread.Sleep(1);
		}
		return done();
	}

	[Fact]
	public void ClientCallsReachTheServerAndRaiseTheirEvents()
	{
		ZennotixManager m = ZennotixManager.Instance();
		bool ready = false;
		int logins = 0, reports = 0;
		User user = null;
		Texture2D picture = null;
		ZennotixStatsReadyEventArgs stats = null;
		ResponseUserBadgesStats badges = null;
		ZennotixCheckpointReadyEventArgs checkpoint = null;
		ResponseTopUser top = null;
		ResponseRewards rewards = null;
		m.ZennotixReadyEvent += (u, e) => ready = true;
		m.LoginSuccessEvent += (u, e) => { logins++; user = u; picture = e.currentImage; };
		m.LoginFailureEvent += (u, e) => { };
		m.ZennotixReportScoreEvent += (u, e) => reports++;
		m.StatsReadyEvent += (u, e) => stats = e;
		m.BadgesStatsReadyEvent += (b, e) => badges = b;
		m.CheckpointReadyEvent += e => checkpoint = e;
		m.ZennotixGetTopPlayersEvent += (t, e) => top = t;
		m.ZennotixRewardsEvent += (r, e) => rewards = r;
		// This is the server's own record, so its fields change as the requests land and are read
		// after each wait.
		ZennotixServer.Account account = _server.FindAccount("player1");

		m.Connect("algebra-robots", _server.Url);
		Assert.True(Until(() => ready));
		m.AuthenticateLocalPlayer("player1", "password1");
		// Sign-in reports the login, then the picture download raises success.
		Assert.True(Until(() => logins == 1 && reports == 1));
		Assert.Equal("Player One", user.alias);
		Assert.Equal("Player One", m.playerAlias());
		Assert.Equal(64, picture.width);
		// The login is counted once on the server, even though the client raises the report event
		// and the login event separately.
		Assert.Equal(1, account.Logins);

		Action[] calls =
		{
			() => m.ReportScore(40, "L1"), () => m.ReportAdditionalScore(2), () => m.ReportXp(10),
			() => m.ReportAdditionalXp(5), () => m.ReportBadge(3), () => m.ReportUniqueBadge(3),
			() => m.ReportBadge("Star"), () => m.ReportRating(4, "win"), () => m.ReportFinalScore(99),
			() => m.ReportLevel("L2"),
		};
		// Each call must raise exactly one report event. The loop waits for that one before making
		// the next call, so the replies never overlap.
		foreach (Action call in calls)
		{
			int before = reports;
			call();
			Assert.True(Until(() => reports == before + 1));
		}
		// 42 is 40 from ReportScore plus 2 from ReportAdditionalScore, and 15 is 10 plus 5 XP.
		// Only two badges are held after three badge calls, so the unique report of badge 3 adds
		// nothing; the second badge is the named one.
		Assert.Equal(42, account.Score);
		Assert.Equal(15, account.Xp);
		Assert.Equal(new[] { 3, 4 }, account.Badges);
		Assert.Equal(4, account.Rating);
		Assert.Equal("win", account.Outcome);
		Assert.Equal(99, account.FinalScore);
		Assert.Equal("L2", account.Level);

		m.ReportCheckpoint("cp-7");
		Assert.True(Until(() => account.Checkpoint != null));
		// The four reads are sent back to back. GetCurrentUser accounts for both stats and badges,
		// so the wait below covers five results.
		m.GetLastCheckpoint();
		m.GetCurrentUser();
		m.GetTopUsers();
		m.GetRewards();
		Assert.True(Until(() => checkpoint != null && stats != null && badges != null && top != null && rewards != null));
		Assert.Equal("cp-7", checkpoint.currentCheckpoint);
		// The event carries a time that is compared in UTC with the time the server stored.
		Assert.Equal(account.CheckpointSavedAt, checkpoint.currentSavedAt.ToUniversalTime());
		Assert.Equal(42, stats.currentScore);
		Assert.Equal(15, stats.currentXp);
		Assert.Equal(new[] { "Badge 3", "Star" }, badges.badges.Select(b => b.name));
		Assert.Equal("Player One", top.all_score[0].name);
		Assert.Equal(42, top.all_score[0].score);
		Assert.Equal(15, top.all_score[0].xp);
		Assert.Equal(new[] { "win", "Badge 3", "Star" }, rewards.rewards.Select(r => r.name));
		Assert.Equal(RewardType.Outcome, rewards.rewards[0].type);

		// Pausing reports the play time so far; focus after the pause signs in again.
		EngineHost.Run(3f);
		int reportsBefore = reports;
		// The cast truncates toward zero; with Time.time at 3.4, pausedAt is 3, and that is the
		// Duration the server must hold.
		long pausedAt = (long)Time.time;
		EngineHost.SendApplicationPause(true);
		Assert.True(Until(() => reports == reportsBefore + 1));
		Assert.Equal(pausedAt, account.Duration);
		EngineHost.SendApplicationFocus(true);
		Assert.True(Until(() => logins == 2));
		Assert.Equal(2, account.Logins);
	}

	[Fact]
	public void WrongHandleAndWrongPasswordFail()
	{
		ZennotixManager m = ZennotixManager.Instance();
		int ready = 0, logins = 0, failures = 0;
		User failedUser = new User();
		// Both are preset to non-null values, so the Assert.Null checks below prove that the
		// failure handler was passed null.
		ZennotixLoginEventArgs failedArgs = new ZennotixLoginEventArgs(Status.Failure, null);
		Texture2D picture = null;
		m.ZennotixReadyEvent += (u, e) => ready++;
		m.LoginSuccessEvent += (u, e) => { logins++; picture = e.currentImage; };
		m.LoginFailureEvent += (u, e) => { failures++; failedUser = u; failedArgs = e; };
		m.ZennotixReportScoreEvent += (u, e) => { };

		// A wrong handle raises nothing and keeps every later call a no-op.
		m.Connect("no-such-game", _server.Url);
		Assert.True(Until(() => _requests == 1));
		Until(() => false, 0.5);
		Assert.Equal(0, ready);
		m.AuthenticateLocalPlayer("player1", "password1");
		m.ReportScore(5);
		Until(() => false, 0.5);
		// Still only the one failed connect: the sign-in and the score report after it sent no
		// request.
		Assert.Equal(1, _requests);
		Assert.Equal(0, logins + failures);

		m.Connect("algebra-robots", _server.Url);
		Assert.True(Until(() => ready == 1));
		m.AuthenticateLocalPlayer("player1", "wrong");
		Assert.True(Until(() => failures == 1));
		Assert.Null(failedUser);
		Assert.Null(failedArgs);
		Assert.False(m.IsPlayerAuthenticated());
		Assert.Equal(0, _server.FindAccount("player1").Logins);

		// A failed connect keeps the handle of the earlier one.
		m.Connect("no-such-game");
		// Four requests so far: the failed connect, the good connect, the rejected sign-in, and
		// this connect, which went to the same URL.
		Assert.True(Until(() => _requests == 4));
		Until(() => false, 0.5);
		m.AuthenticateLocalPlayer("player2", "password2");
		Assert.True(Until(() => logins == 1));
		Assert.Equal("Player Two", m.playerAlias());
		Assert.Equal(1, ready);

		// A failed picture still signs in; a server without the session answers the stats with an
		// error body, which keeps the user; a server that is gone fails the sign-in.
		_server.Log = line => { if (line.Contains("/images/")) throw new Exception(); };
		m.AuthenticateLocalPlayer("player1", "password1");
		Assert.True(Until(() => logins == 2));
		Assert.Null(picture);
		using (ZennotixServer.Server other = new ZennotixServer.Server())
		{
			other.Start(0);
			m.Connect("algebra-robots", other.Url);
			Assert.True(Until(() => ready == 2));
			m.GetCurrentUser();
			Until(() => false, 0.5);
		}
		// The error body from the server that lacks the session leaves the user signed in; once
		// the using block has stopped that server, the next sign-in fails.
		Assert.True(m.IsPlayerAuthenticated());
		m.AuthenticateLocalPlayer("player1", "password1");
		Assert.True(Until(() => failures == 2));
	}
}
