using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Obrebex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 16 (routines), 17 (work thread) and 19 (small components).
public class ComponentTests : IDisposable
{
	/// <summary>
	/// An empty component that only serves as the owner that routines are tied to, so that
	/// stopping, deactivating or destroying it acts on them.
	/// </summary>
	public class Owner : MonoBehaviour
	{
	}

	public ComponentTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "component-tests-prefs.txt"));
		EngineHost.Reset();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	static void LoadGame()
	{
		Scenes.Register();
		EngineHost.LoadScene("Game");
		EngineHost.Step();
	}

	static GameObject Child(GameObject root, string name)
	{
		// Passing true includes inactive objects in the search, and the root itself is searched
		// too; First throws if no object has the name.
		return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	/// <summary>
	/// An endless routine that calls tick once per resumption; yielding null waits one tick of
	/// whichever thread runs it, so only a stop ends it.
	/// </summary>
	static IEnumerator Forever(Action tick)
	{
		while (true)
		{
			tick();
			yield return null;
		}
	}

	[Fact]
	public void RoutinesRunOnTheirThreadsAndStopWithTheirOwner()
	{
		Owner owner = new GameObject("Owner").AddComponent<Owner>();
		BigBrother bb = BigBrother.Instance;
		List<string> log = new List<string>();
		bb.StartRoutine(Forever(() => log.Add("fixed")), owner, bb.FixedUpdateThread);
		bb.StartRoutine(Forever(() => log.Add("update")), owner, bb.UpdateThread);
		bb.StartRoutine(Forever(() => log.Add("late")), owner, bb.LateUpdateThread);
		BigRoutine coroutine = bb.StartRoutine(Forever(() => log.Add("coroutine")), owner);

		// The log is cleared after a warm-up frame so that the pattern below covers exactly one
		// steady frame.
		EngineHost.Step();
		log.Clear();
		EngineHost.Step();
		// One frame: fixed steps, then Update, coroutines and LateUpdate.
		Assert.Matches("^(fixed )+update coroutine late$", string.Join(" ", log));

		// One call stops all four routines, including the one on the coroutine thread, so the next
		// frame logs nothing.
		bb.StopAllRoutines(owner);
		Assert.False(coroutine.IsRunning());
		log.Clear();
		EngineHost.Step();
		Assert.Empty(log);
		Assert.Empty(bb.CoroutineThread.RunningRoutines);

		// A routine started and stopped before its first tick never runs.
		BigRoutine queued = bb.StartRoutine(Forever(() => log.Add("late start")), owner, bb.UpdateThread);
		// Clearing here drops anything logged inside StartRoutine itself, so the check after the
		// Step covers only later ticks.
		log.Clear();
		bb.StopAllRoutines(owner);
		Assert.False(queued.IsRunning());
		EngineHost.Step();
		Assert.Empty(log);
	}

	[Fact]
	public void ThreadWaitsFramesSecondsAndRoutinesAndPauses()
	{
		Owner owner = new GameObject("Owner").AddComponent<Owner>();
		BigBrother bb = BigBrother.Instance;
		BigBrotherThread t = bb.UpdateThread;
		List<string> log = new List<string>();
		// Child waits two frames; Parent goes through each wait kind in turn: an int counts
		// frames, a float counts seconds, and a started routine is awaited until it ends.
		IEnumerator Child()
		{
			yield return 2;
			log.Add("child " + t.currentFrame);
		}
		IEnumerator Parent()
		{
			log.Add("start " + t.currentFrame);
			yield return 3;
			log.Add("frames " + t.currentFrame);
			yield return 0.5f;
			log.Add("seconds " + t.currentFrame);
			yield return bb.StartRoutine(Child(), owner, t);
			log.Add("parent " + t.currentFrame);
		}
		bb.StartRoutine(Parent(), owner, t);
		// Parent's first tick runs inside StartRoutine, at frame 0, before any Step.
		Assert.Equal(new[] { "start 0" }, log);
		EngineHost.Step();
		EngineHost.Step();
		// A pause stops the thread's frames and clock, so waits stretch by it.
		t.paused = true;
		// While paused, a whole second of Run leaves the frame count at 2.
		EngineHost.Run(1f);
		Assert.Equal(2, t.currentFrame);
		t.paused = false;
		// A time scale of zero freezes the frame count as well.
		t.timeScale = 0f;
		EngineHost.Step();
		Assert.Equal(2, t.currentFrame);
		t.timeScale = 1f;
		EngineHost.Step();
		// Run(1f) gives enough frames for the 0.5 s wait (15 frames, from 3 to 18), the child's
		// two frames (to 20) and the parent's resume (21).
		EngineHost.Run(1f);
		// 0.5 s at 1/30 s a frame after frame 3; the parent, ticked before its child, resumes the
		// tick after the child ends.
		Assert.Equal(new[] { "start 0", "frames 3", "seconds 18", "child 20", "parent 21" }, log);

		// An inactive owner suspends its routine; a destroyed one ends it.
		int ticks = 0;
		// The first tick runs at once, so ticks is 1 before the owner is deactivated, and it stays
		// 1 through the 0.2 s of inactivity.
		BigRoutine counter = bb.StartRoutine(Forever(() => ticks++), owner, t);
		owner.gameObject.SetActive(false);
		EngineHost.Run(0.2f);
		Assert.Equal(1, ticks);
		owner.gameObject.SetActive(true);
		EngineHost.Step();
		Assert.Equal(2, ticks);
		UnityEngine.Object.Destroy(owner.gameObject);
		EngineHost.Step();
		EngineHost.Step();
		Assert.False(counter.IsRunning());
		Assert.DoesNotContain(counter, t.RunningRoutines);
	}

	[Fact]
	public void ThreadedActionsRunOnTheWorkerHighestPriorityFirst()
	{
		LoadGame();
		ConcurrentQueue<string> done = new ConcurrentQueue<string>();
		foreach (int priority in new[] { 1, 5, 3 })
		{
			// Each action records its priority and the name of the thread that ran it; the worker
			// enqueues concurrently, hence ConcurrentQueue. Adding 1, 5, 3 must still run 5, 3, 1.
			PrimaryModuleController.Instance.AddThreadedAction(priority, () => done.Enqueue(priority + " " + Thread.CurrentThread.Name));
		}
		Assert.True(GameCentreTests.Until(() => done.Count == 3));
		Assert.Equal(new[] { "5 NSFWordThread", "3 NSFWordThread", "1 NSFWordThread" }, done);
	}

	[Fact]
	public void WorkIsHandedOverElevenAtATimeOnlyWhenTheWorkerIsIdle()
	{
		LoadGame();
		PrimaryModuleController pmc = PrimaryModuleController.Instance;
		ConcurrentQueue<int> done = new ConcurrentQueue<int>();
		ManualResetEventSlim gate = new ManualResetEventSlim(false);
		// The priority-100 action holds the worker on the gate for up to 5 s, so later actions
		// cannot finish until gate.Set.
		pmc.AddThreadedAction(100, () => gate.Wait(5000));
		for (int i = 1; i <= 12; i++)
		{
			int priority = i;
			pmc.AddThreadedAction(priority, () => done.Enqueue(priority));
		}
		EngineHost.Step();
		pmc.AddThreadedAction(50, () => done.Enqueue(50));
		EngineHost.Step();
		pmc.AddThreadedAction(60, () => done.Enqueue(60));
		gate.Set();
		Assert.True(GameCentreTests.Until(() => done.Count == 14));
		// Trace: the first Step hands over 100 and 12 down to 3 (eleven actions), leaving 2 and 1.
		// The second Step hands over nothing because the worker is still blocked. Once the gate
		// opens, the rest follow by priority: 60, 50, 2, 1.
		Assert.Equal(new[] { 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 60, 50, 2, 1 }, done);
	}

	[Fact]
	public void SmallComponentsBlinkMirrorShowPercentAndCopyText()
	{
		// A fixed seed makes the blink choices and gaps repeat on every run.
		UnityEngine.Random.InitState(3);
		LoadGame();
		// The settings panel and the game panel were closed by the menu's mirror, which is gone.
		Assert.False(Commands.Find("SettingsPanel").activeSelf);
		Assert.False(Commands.Find("MainPanel").activeSelf);
		Assert.Null(Commands.Find("MainMenu").GetComponent<EnabledMirror>());

		Animator robot = Commands.Find("MenuRobot").GetComponent<Animator>();
		List<float> blinks = new List<float>();
		HashSet<string> names = new HashSet<string>();
		float last = float.MaxValue;
		while (Time.time < 30f)
		{
			EngineHost.Step();
			AnimatorStateInfo state = robot.GetCurrentAnimatorStateInfo(0);
			// A drop in normalizedTime means a clip has restarted, so each drop counts as a blink
			// and records which clip played.
			if (state.normalizedTime < last)
			{
				blinks.Add(Time.time);
				names.Add(state.IsName("1Blink") ? "1" : state.IsName("2Blink") ? "2" : "other");
			}
			last = state.normalizedTime;
		}
		Assert.Equal(new HashSet<string> { "1", "2" }, names);
		// Zip pairs each blink time with the next one, so every gap between successive blinks is
		// checked.
		Assert.All(blinks.Zip(blinks.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 2.5f, 3.6f));

		GameOverCategoryController result = Commands.Find("GameOver BasicEquations").GetComponent<GameOverCategoryController>();
		result.DisplayPercentage(75);
		Assert.Equal("75%", Child(result.gameObject, "Percent").GetComponent<Text>().text);
		Assert.True(Child(result.gameObject, "Tab").GetComponent<Image>().enabled);
		Assert.Equal(1f, result.GetComponent<Image>().color.a);
		Assert.Equal(Color.yellow, Child(result.gameObject, "Name").GetComponent<Text>().color);

		GameObject tile = Commands.Find("Tile r1c1");
		// The tile and all of its ancestors are activated so that it is active in the hierarchy
		// before the component reads it.
		for (Transform t = tile.transform; t != null; t = t.parent)
		{
			t.gameObject.SetActive(true);
		}
		Child(tile, "Label").GetComponent<Text>().text = "3x";
		// DoTheThing is a non-public instance method, so it is called through reflection; the test
		// expects it to copy the Label text into EquationValue.Value.
		MethodInfo doIt = typeof(SetEquationValuesAsTextFromTextChildObject).GetMethod("DoTheThing", BindingFlags.Instance | BindingFlags.NonPublic);
		doIt.Invoke(tile.GetComponent<SetEquationValuesAsTextFromTextChildObject>(), null);
		Assert.Equal("3x", tile.GetComponent<EquationValue>().Value);
	}

	[Fact]
	public void MirrorThatStaysFollowsActivation()
	{
		GameObject same = null, opposite = null, source = null;
		// The asserts right after BuildObjects show the mirror has already applied the source's
		// active state: same is turned on and opposite is turned off. The null target is
		// tolerated, and setting _destroyScriptOnStart to false keeps the component alive after
		// Step.
		EngineHost.BuildObjects(() =>
		{
			same = new GameObject("Same");
			same.SetActive(false);
			opposite = new GameObject("Opposite");
			source = new GameObject("Source");
			EnabledMirror mirror = source.AddComponent<EnabledMirror>();
			Scenes.Set(mirror, "_mirrorEnabledTargets", new List<GameObject> { same, null });
			Scenes.Set(mirror, "_mirrorNotEnableTargets", new List<GameObject> { opposite });
			Scenes.Set(mirror, "_destroyScriptOnStart", false);
		});
		Assert.True(same.activeSelf);
		Assert.False(opposite.activeSelf);
		EngineHost.Step();
		Assert.NotNull(source.GetComponent<EnabledMirror>());
		// Deactivating the source turns same off and opposite on, and reactivating it reverses
		// both.
		source.SetActive(false);
		Assert.False(same.activeSelf);
		Assert.True(opposite.activeSelf);
		source.SetActive(true);
		Assert.True(same.activeSelf);
		Assert.False(opposite.activeSelf);
	}
}
