using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Obrebex;
using UnityEngine;
using Xunit;

// Job 14: ConMan and ConFloat. ConMan is static and its loads accumulate (see its comments), so
// each test first puts it back to the state before any load, and Dispose leaves it so.
public class ConManTests : IDisposable
{
	readonly List<string> _errors = new List<string>();

	public ConManTests()
	{
		EngineHost.Reset();
		GameFixture.FreshConMan();
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		GameFixture.FreshConMan();
		EngineHost.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Error)
			_errors.Add(text);
	}

	static void Load(params string[] xml)
	{
		foreach (string text in xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text);
			ConMan.LoadDocument(doc);
		}
	}

	[Fact]
	public void ShippedFilesGiveTheGameItsConstants()
	{
		// As ConManInitializer does at boot.
		ConMan.LoadFiles();
		ConMan.ProcessFiles();
		Assert.Equal("algebra-robots", ConMan.GetString("Zennotix/Handle"));
		Assert.Equal(13, ConMan.GetStringList("PrimaryModule").Count);
		Assert.Equal(new[] { "Problem1", "Problem2" }, ConMan.GetStringList("PrimaryModule/BasicEquations"));
		List<string> rows = ConMan.GetStringList("PrimaryModule/BasicEquations/Problem1/Rows");
		Assert.Equal(5, rows.Count);
		Assert.Equal("2x,+3,=,11,,,", rows[0]);
		Assert.Equal("x = 7", ConMan.GetString("BlueBlitz/BasicEquations/Problem1/CorrectAnswer"));
		Assert.Equal(2.5f, (float)new ConFloat("Zennotix/Speed", 2.5f));

		// A forced reload starts empty stores that only ProcessFiles fills.
		ConMan.LoadConstants(true);
		Assert.Equal("none", ConMan.GetString("Zennotix/Handle", "none"));
	}

	// Job 1's wait: the AsyncLoader's ConManWebLoader downloads the manifest and its files into
	// ConMan, then lets LevelLoader go on; a failed download still lets it go on.
	[Fact]
	public void WebLoaderHandsDownloadedFilesToConMan()
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		System.Net.HttpListener site = new System.Net.HttpListener();
		site.Prefixes.Add("http://127.0.0.1:" + port + "/web/");
		site.Start();
		Dictionary<string, string> files = new Dictionary<string, string>
		{
			{ "/web/ConManSettings.xml", "<ConMan><Category id=\"FileManifest\"><string list=\"Files\" val=\"extra.xml\"/></Category></ConMan>" },
			{ "/web/ConManFiles/extra.xml", "<ConMan rootId=\"Web\"><string id=\"Greeting\" val=\"hello\"/></ConMan>" },
		};
		System.Threading.Tasks.Task.Run(() =>
		{
			while (site.IsListening)
			{
				System.Net.HttpListenerContext context;
				try { context = site.GetContext(); } catch (System.Net.HttpListenerException) { return; }
				string body;
				context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		});
		try
		{
			ConManWebLoader good = null, bad = null;
			EngineHost.BuildObjects(() =>
			{
				good = new GameObject("Good").AddComponent<ConManWebLoader>();
				Scenes.Set(good, "_baseAddress", "http://127.0.0.1:" + port + "/web");
				bad = new GameObject("Bad").AddComponent<ConManWebLoader>();
				Scenes.Set(bad, "_baseAddress", "http://127.0.0.1:" + port + "/nothing/");
			});
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!(good.HasLoaded && bad.HasLoaded) && watch.Elapsed.TotalSeconds < 5)
			{
				EngineHost.Step();
			}
			Assert.True(good.HasLoaded && bad.HasLoaded);
			Assert.Equal("hello", ConMan.GetString("Web/Greeting"));
			Assert.Single(_errors, e => e.Contains("/nothing/ConManSettings.xml"));
		}
		finally
		{
			site.Stop();
		}
	}

	[Fact]
	public void CategoriesListsAndValueTypesParse()
	{
		// Decimal points read the same under a culture that writes a decimal comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Load(@"<ConMan rootId='R'>
			<!-- skipped -->
			<Category id='A' listChildren='true'>
				<Category id='B'><int id='n' val='7'/></Category>
				<Sub><bool id='on' val='true'/></Sub>
			</Category>
			<string list='L' val='x'/><string list='L' val='y\n'/>
			<string id='s' val='a,b'/>
			<int id='ints' val='1,2,3'/>
			<float id='f' val='1.5f'/><float id='alt' val='4'/>
			<color id='c' val='1,0,0'/>
			<color id='cs' val='(1, 0, 0);#0,1,0,0.5'/>
			<vector3 id='v' val='(1, 2.5, 3)'/>
			<vector3 id='vs' val='1,0,0;0,90,0'/>
		</ConMan>", "<ConMan><int id='top' val='4'/></ConMan>");
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal(7, ConMan.GetInt("R/A/B/n"));
		Assert.True(ConMan.GetBool("R/A/Sub/on"));
		Assert.Equal(new[] { "B", "Sub" }, ConMan.GetStringList("R/A"));
		Assert.Equal(new[] { "R/A/B/", "R/A/Sub/" }, ConMan.GetStringList("R/ACategories"));
		Assert.Equal(4, ConMan.GetInt("top"));
		Assert.Equal(new[] { "x", "y\n" }, ConMan.GetStringList("R/L"));
		Assert.Contains(ConMan.GetString("R/L"), new[] { "x", "y\n" });
		Assert.Equal("a,b", ConMan.GetString("R/s"));
		Assert.Equal(new[] { 1, 2, 3 }, ConMan.GetIntList("R/ints"));
		Assert.Equal(1.5f, ConMan.GetFloat("R/f"));
		Assert.Equal(1.5f, new ConFloat("R/f", "R/alt").Value);
		Assert.Equal(4f, new ConFloat("R/none", "R/alt").Value);
		Assert.Equal(new Color(1, 0, 0, 1), ConMan.GetColor("R/c"));
		Assert.Equal(new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 0.5f) }, ConMan.GetColorList("R/cs"));
		Assert.Equal(new Vector3(1, 2.5f, 3), ConMan.GetVector3("R/v"));
		Assert.Equal(new[] { Vector3.right, new Vector3(0, 90, 0) }, ConMan.GetVector3List("R/vs"));
		Assert.Equal(Quaternion.Euler(1, 2.5f, 3), ConMan.GetRotation("R/v"));
		Assert.Empty(_errors);
	}

	[Fact]
	public void OverridesDuplicatesAndUnknownAccessors()
	{
		Load("<ConMan rootId='O' override='x'><int id='a' val='1' x='2'/><int id='b' val='1' x=' '/><int id='e' val='1' e='9'/></ConMan>",
			"<ConMan rootId='P'><int id='a' val='1' o='3'/><int id='d' val='1'/><int id='d' val='2'/><int val='5'/><int id='bad' val='x'/><int id='after' val='6'/></ConMan>");

		// The root's override wins over val, a blank one does not, and "e" is for the editor only.
		Assert.Equal(2, ConMan.GetInt("O/a"));
		Assert.Equal(1, ConMan.GetInt("O/b"));
		Assert.Equal(1, ConMan.GetInt("O/e"));
		// A root without override goes back to "o".
		Assert.Equal(3, ConMan.GetInt("P/a"));
		// Nodes without an id or with a bad value are skipped; parsing goes on.
		Assert.False(ConMan.HasInt("P/bad"));
		Assert.Equal(6, ConMan.GetInt("P/after"));
		// A duplicate taints its accessor: reads give the default.
		Assert.True(ConMan.HasInt("P/d"));
		Assert.Equal(8, ConMan.GetInt("P/d", 8));
		Assert.Empty(ConMan.GetIntList("P/d"));

		_errors.Clear();
		Assert.Equal(0, ConMan.GetInt("P/none"));
		Assert.Equal(0, ConMan.GetInt("P/none"));
		Assert.Equal(5, ConMan.GetInt("P/none", 5));
		Assert.Empty(ConMan.GetIntList("P/none", true));
		Assert.Single(_errors);
		Assert.Contains("P/none", _errors[0]);
		Assert.Empty(ConMan.GetIntList("P/none"));
		Assert.Equal(2, _errors.Count);
		// A format falls back to the value filled with the default parameter.
		Assert.Equal(3, ConMan.GetInt("P/{0}", "missing", "a"));
		Assert.Equal(6, ConMan.GetInt("P/{0}", "after", "a"));
	}

	[Fact]
	public void RangesPickBetweenTwoEntries()
	{
		// Ranges work as the first ConMan call, before any getter has loaded the files.
		Assert.Equal(0f, ConMan.GetFloatRange("G/fr"));
		GameFixture.FreshConMan();
		Assert.Equal(0, ConMan.GetIntRange("G/r"));
		Load("<ConMan rootId='G'><int id='r' val='9,3'/><int id='one' val='4'/><int list='single' val='6'/><int id='three' val='1,2,3'/>" +
			"<float id='fr' val='2,3'/><float id='fthree' val='1,2,3'/></ConMan>");

		List<int> ints = Enumerable.Range(0, 200).Select(i => ConMan.GetIntRange("G/r")).ToList();
		Assert.All(ints, i => Assert.InRange(i, 3, 8));
		Assert.Contains(3, ints);
		Assert.Equal(new[] { 3, 9 }, ConMan.GetIntList("G/r"));
		Assert.Equal(4, ConMan.GetIntRange("G/one"));
		Assert.Equal(6, ConMan.GetIntRange("G/single"));
		Assert.Equal(0, ConMan.GetIntRange("G/three"));

		Assert.All(Enumerable.Range(0, 50), i => Assert.InRange(ConMan.GetFloatRange("G/fr"), 2f, 3f));
		Assert.Equal(0f, ConMan.GetFloatRange("G/missing"));
		Assert.Equal(0f, ConMan.GetFloatRange("G/fthree"));
	}

	[Fact]
	public void ConManDataKeepsValuesListsAndTaint()
	{
		ConManData<int> data = new ConManData<int>();
		data.AddValue("k", 1);
		data.AddListValue("k", 5);
		// A single value and a list can share a key; the single value wins a plain read.
		Assert.Equal(1, data.GetValue("k", 0, true));
		Assert.Equal(new[] { 5 }, data.GetList("k", false));

		data.AddListValue("s", 3);
		data.AddListValue("s", 1);
		Assert.Contains(data.GetValue("s", 0, true), new[] { 1, 3 });
		data.GetList("s", false).Add(9);
		Assert.Equal(2, data.GetList("s", false).Count);

		ConManDataList<int> list = data.GetDataList("s");
		list.Sort();
		Assert.True(list.Sorted);
		list.List.Add(0);
		list.Sort();
		Assert.Equal(new[] { 1, 3, 0 }, list.List);

		data.AddValue("k", 2);
		Assert.True(data.Contains("k"));
		Assert.Equal(-1, data.GetValue("k", -1, false));
		Assert.Empty(data.GetList("k", true));
		Assert.Null(data.GetDataList("k"));
		Assert.Null(data.GetDataList("unknown"));
		Assert.Equal(-1, data.GetValue("unknown", -1, false));
	}
}
