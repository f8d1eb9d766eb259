/*
 * Tests the priority queue's ordering and a range of extension helpers for strings, vectors,
 * colours, cameras, bounds, planes, colliders, textures, terrain detail, dates, dictionaries and
 * XML attributes. xUnit builds a fresh instance for each test, so the constructor and Dispose
 * bracket every test. Each test calls EngineHost.Reset and sets the invariant culture, and Dispose
 * puts the original culture back and resets again. The tests share no other state, and each builds
 * its own game objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Obrebex;
using PriorityQueue = Obrebex.Threading.PriorityQueue<int, string>;
using UnityEngine;
using Xunit;

// Job 18 (the extension classes) and the priority queue behind job 17.
public class LibraryTests : IDisposable
{
	/// <summary>
	/// Captured at construction, before the constructor swaps the culture, so Dispose can restore
	/// the caller's culture.
	/// </summary>
	readonly CultureInfo _culture = CultureInfo.CurrentCulture;

	public LibraryTests()
	{
		EngineHost.Reset();
		// Fixes the decimal separator to a dot, so "0.5" parses in ColorExtensions.Parse and 1.5
		// formats as "1.5" on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	public void Dispose()
	{
		CultureInfo.CurrentCulture = _culture;
		EngineHost.Reset();
	}

	[Fact]
	public void PriorityQueueGivesHighestFirstThenFirstIn()
	{
		// Higher keys come out first, and equal keys come out in insertion order: "b" was queued
		// before "d", and "a" before "c".
		PriorityQueue queue = new PriorityQueue();
		queue.Enqueue(1, "a");
		queue.Enqueue(3, "b");
		queue.Enqueue(1, "c");
		queue.Enqueue(3, "d");
		queue.Enqueue(2, "e");
		Assert.Equal(5, queue.Count);
		List<string> order = new List<string>();
		while (queue.Count > 0)
		{
			KeyValuePair<int, string> next = queue.Dequeue();
			order.Add(next.Key + next.Value);
		}
		Assert.Equal(new[] { "3b", "3d", "2e", "1a", "1c" }, order);
		// Dequeuing an empty queue throws, and the next two lines check that the queue still works
		// afterwards.
		Assert.Throws<InvalidOperationException>(() => { queue.Dequeue(); });
		queue.Enqueue(3, "f");
		Assert.Equal("f", queue.Dequeue().Value);
	}

	[Fact]
	public void StringHelpersWrapSplitAndConvert()
	{
		// "aaa bbb" is 7 characters, so at width 5 it breaks at the space. The next case shows a
		// word of exactly 5 still fits on a line.
		Assert.Equal("aaa\nbbb", "aaa bbb".WordWrap(5));
		Assert.Equal("aaaaa\nbbb", "aaaaa bbb".WordWrap(5));
		Assert.Equal("aaa bbb\nccc", "aaa bbb ccc".WordWrap(7));
		Assert.Equal("abcdefgh x", "abcdefgh x".WordWrap(3));
		Assert.Equal("ab c", "ab c".WordWrap(4));

		// Chunks are filled from the front, so the remainder "g" comes last.
		Assert.Equal(new[] { "abc", "def", "g" }, "abcdefg".SplitByLength(3));
		// With the flag, the chunk ends at the line break and the next chunk starts with "\n". The
		// "\r" does not appear in the output.
		Assert.Equal(new[] { "ab", "\ncde", "fg" }, "ab\r\ncdefg".SplitByLength(4, true));
		// Without the flag, "\n" counts as an ordinary character, so "ab\nc" is one 4-character
		// chunk.
		Assert.Equal(new[] { "ab\nc", "defg" }, "ab\ncdefg".SplitByLength(4));
		// A string that fits within the length comes back whole, with "\r\n" kept.
		Assert.Equal(new[] { "a\r\nb" }, "a\r\nb".SplitByLength(5, true));

		// Spaces and punctuation are dropped, digits are kept, and letters are lowercased.
		Assert.Equal("helloworld2", "Hello World 2!".ToStrippedLowercase());
		Assert.Equal("Hello World", "HELLO world".ToTitleCase());
		Assert.Equal("abc", "\uFEFFabc".GetTextWithoutBOM());
		Assert.Equal(2, "é".ToByteArray().Length);
		Assert.Equal("é", "é".ToByteArray().ToCombinedString());
		// Splitting on commas keeps empty entries and the spaces around them. TrimContents then
		// trims the same list in place.
		List<string> parts = " a ,,b".SplitToList();
		Assert.Equal(new[] { " a ", "", "b" }, parts);
		parts.TrimContents();
		Assert.Equal(new[] { "a", "", "b" }, parts);
		Assert.Empty("  ".SplitToList());
		Assert.True("  ".IsNullOrWhitespace());
	}

	[Fact]
	public void VectorAndColourHelpers()
	{
		Assert.Equal(new Vector2(1, 2), new Vector3(1, 2, 3).ToVector2XY());
		Assert.Equal(new Vector3(1, 0, 3), new Vector3(1, 2, 3).ToXZ());
		Assert.Equal(new Vector3(0, 1, 1), new Vector3(-2, 1, 5).ClampAll(0, 1));
		// Only x and z are clamped, so y stays 5.
		Assert.Equal(new Vector3(0, 5, 1), new Vector3(-2, 5, 5).ClampXZ(0, 1));
		// The mean of zero and (2, 4, 6) is (1, 2, 3). An empty list gives zero instead of
		// dividing by a count of 0.
		Assert.Equal(new Vector3(1, 2, 3), new List<Vector3> { Vector3.zero, new Vector3(2, 4, 6) }.AveragePosition());
		Assert.Equal(Vector3.zero, new List<Vector3>().AveragePosition());
		// z is ignored: dx 3 and dy 4 give 5.
		Assert.Equal(5f, new Vector3(0, 0, 5).DistanceXY(new Vector3(3, 4, -1)));
		Assert.Equal(5f, new Vector3(0, 5, 0).DistanceXZ(new Vector3(3, -1, 4)));
		GameObject near = new GameObject("Near");
		near.transform.position = new Vector3(0, 1, 9);
		GameObject far = new GameObject("Far");
		far.transform.position = new Vector3(0, 7, 7);
		// Returns the smallest distance over the objects. In XY, "Near" is 1 away and "Far" is 7.
		Assert.Equal(1f, Vector3.zero.DistanceXY(new[] { far, near }));
		// In XZ the order flips: "Near" is 9 away and "Far" is 7, so the result is 7.
		Assert.Equal(7f, Vector3.zero.DistanceXZ(new[] { near, far }), 4);
		// With no objects the result is float.MaxValue.
		Assert.Equal(float.MaxValue, Vector3.zero.DistanceXY(new GameObject[0]));

		// Angles run anticlockwise from up.
		Assert.Equal(0f, Vector2.zero.GetAngleXY(Vector2.up));
		Assert.Equal(90f, Vector2.zero.GetAngleXY(Vector2.left));
		Assert.Equal(270f, Vector2.zero.GetAngleXY(Vector2.right));
		Assert.Equal(180f, Vector2.zero.GetAngleXY(Vector2.down));
		// The Vector3 overload uses only x and y, so (1, 0) points right and gives 270 whatever z
		// is.
		Assert.Equal(270f, Vector3.zero.GetAngleXY(new Vector3(1, 0, 5)));
		// AngleDir returns only a sign: 1 on one side of up, -1 on the other, and 0 when the
		// vectors are parallel.
		Assert.Equal(1f, Vector3Extensions.AngleDir(Vector3.forward, Vector3.right, Vector3.up));
		Assert.Equal(-1f, Vector3Extensions.AngleDir(Vector3.forward, Vector3.left, Vector3.up));
		Assert.Equal(0f, Vector3Extensions.AngleDir(Vector3.forward, Vector3.forward, Vector3.up));
		Assert.Equal(-90f, Vector3Extensions.AngleSigned(Vector3.up, Vector3.right, Vector3.forward), 3);
		Assert.Equal(180f, Vector3Extensions.SignedAngleBetween(Vector3.right, Vector3.left, Vector3.forward));
		Assert.Equal(-90f, Vector3Extensions.SignedAngleBetween(Vector3.up, Vector3.right, Vector3.forward), 3);
		Assert.Equal(-45f, Vector3Extensions.AngleXZ(Vector3.zero, new Vector3(1, 0, 1)), 3);
		Assert.Equal("(1.5, 2, 3)", new Vector3(1.5f, 2, 3).ToVerboseString());

		Assert.Equal(new Vector3(1, 2, 3), Vector3Extensions.Parse("#(1, 2, 3)"));
		// A component that won't parse becomes 0. The next line shows that too few components give
		// the zero vector.
		Assert.Equal(new Vector3(1, 0, 3), Vector3Extensions.Parse("1,x,3"));
		Assert.Equal(Vector3.zero, Vector3Extensions.Parse("1,2"));
		// Three components give alpha 1, and two components give the all-zero default Color.
		Assert.Equal(new Color(1, 0, 0, 1), ColorExtensions.Parse("(1, 0, 0)"));
		Assert.Equal(new Color(1, 0, 0, 0.5f), ColorExtensions.Parse("#1,0,0,0.5"));
		Assert.Equal(new Color(), ColorExtensions.Parse("1,0"));
	}

	[Fact]
	public void GeometryHelpersAndTheirEdgeCases()
	{
		// 960 × 540 over a 1920 × 1080 screen is 0.25. The next case covers twice the screen and
		// is clamped to 1.
		Assert.Equal(0.25f, new Rect(0, 0, 960, 540).ToScreenPercentage());
		Assert.Equal(1f, new Rect(0, 0, 3840, 1080).ToScreenPercentage());
		// Width is taken as absolute, so 2 × 3 gives 6.
		Assert.Equal(6f, new Rect(0, 0, -2, 3).GetArea());

		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.fieldOfView = 90;
		// At a field of view of 90, tan 45 is 1, so height = 2 × distance: height 10 means
		// distance 5.
		Assert.Equal(5f, cam.GetDistanceForGivenFrustrumHeight(10), 4);
		Assert.Equal(10f, cam.GetFrustrumHeightForGivenDistance(5), 4);
		// Width is height times the 16:9 screen aspect.
		Assert.Equal(10f * 16 / 9, cam.GetFrustrumWidthForGivenDistance(5), 3);
		Assert.Equal(5f * 9 / 16, cam.GetDistanceForGivenFrustrumWidth(10), 3);
		cam.aspect = 0.5f;
		Assert.Equal(5f, cam.GetDistanceForGivenFrustrumWidth(10), 4);
		// Restores the screen aspect that the screen-space checks below rely on.
		cam.ResetAspect();

		// 2 x 2 at 10 in front: 54 px a unit across a 1920 x 1080 screen.
		Bounds box = new Bounds(new Vector3(0, 0, 10), new Vector3(2, 2, 0));
		Rect rect = box.ToScreenSpace(cam);
		// With 54 px per unit, the 2-unit box is 108 px wide, and 960 − 54 = 906 and 540 − 54 =
		// 486.
		Assert.Equal(new[] { 906f, 486f, 108f, 108f }, new[] { rect.x, rect.y, rect.width, rect.height }, new Near());
		// A deep box in perspective: its near face, not the far max corner, reaches furthest out.
		rect = new Bounds(new Vector3(0, 0, 10), new Vector3(2, 2, 2)).ToScreenSpace(cam);
		// The near face sits at z 9, where one unit spans 540 / 9 = 60 px. That gives 120 px and
		// 960 − 60 = 900.
		Assert.Equal(new[] { 900f, 480f, 120f, 120f }, new[] { rect.x, rect.y, rect.width, rect.height }, new Near());
		// Seen from behind, min and max swap on screen and are flipped back.
		cam.transform.rotation = Quaternion.Euler(0, 180, 0);
		rect = new Bounds(new Vector3(0, 0, -10), new Vector3(2, 2, 0)).ToScreenSpace(cam);
		Assert.Equal(new[] { 906f, 486f, 108f, 108f }, new[] { rect.x, rect.y, rect.width, rect.height }, new Near());
		// The point is subtracted from the centre: (0, 0, 10) − (1, 1, 1) = (−1, −1, 9). The size
		// is unchanged.
		Bounds moved = box.RelativeTo(new Vector3(1, 1, 1));
		Assert.Equal(new Vector3(-1, -1, 9), moved.center);
		Assert.Equal(box.size, moved.size);

		Plane ground = new Plane(Vector3.up, Vector3.zero);
		// Points above, below and on the plane all project to the same spot.
		Assert.Equal(new Vector3(1, 0, 2), ground.GetNearestPointOnPlane(new Vector3(1, 5, 2)));
		Assert.Equal(new Vector3(1, 0, 2), ground.GetNearestPointOnPlane(new Vector3(1, -3, 2)));
		Assert.Equal(new Vector3(1, 0, 2), ground.GetNearestPointOnPlane(new Vector3(1, 0, 2)));
		// An empty plane set contains every point, because containment needs each plane's positive
		// side.
		Assert.True(new Plane[0].Contains(Vector3.one));
		Assert.True(new[] { ground }.Contains(Vector3.up));
		// (−1, 1, 0) is above the ground but on the negative side of the right-facing plane, so it
		// fails.
		Assert.False(new[] { ground, new Plane(Vector3.right, Vector3.zero) }.Contains(new Vector3(-1, 1, 0)));
		// Facing +z again, so the frustum covers z 10 and not z −10.
		cam.transform.rotation = Quaternion.identity;
		Assert.True(cam.GetFrustrum().Contains(new Bounds(new Vector3(0, 0, 10), Vector3.one)));
		Assert.False(cam.GetFrustrum().Contains(new Bounds(new Vector3(0, 0, -10), Vector3.one)));

		Renderer a = new GameObject("A").AddComponent<Renderer>();
		a.transform.position = new Vector3(1, 0, 0);
		Renderer b = new GameObject("B").AddComponent<Renderer>();
		b.transform.position = new Vector3(3, 2, 0);
		// The box around (1, 0, 0) and (3, 2, 0) has centre (2, 1, 0) and size (2, 2, 0).
		// Subtracting the reference point gives centre (1, 1, 0).
		Bounds both = new[] { a, b }.GetRelativeBounds(new Vector3(1, 0, 0));
		Assert.Equal(new Vector3(1, 1, 0), both.center);
		Assert.Equal(new Vector3(2, 2, 0), both.size);
		// With no renderers the result is a zero-size box at the reference point itself, not at
		// the origin.
		Assert.Equal(new Bounds(Vector3.one, Vector3.zero), new Renderer[0].GetRelativeBounds(Vector3.one));

		BoxCollider2D self = new GameObject("Self").AddComponent<BoxCollider2D>();
		BoxCollider2D other = new GameObject("Other").AddComponent<BoxCollider2D>();
		other.transform.position = new Vector3(3, 0, 0);
		// Both boxes are 1 wide, so centres 3 apart less two half-widths of 0.5 leaves a gap of 2.
		Assert.Equal(2f, self.GetSloppyDistance(other));
		other.transform.localScale = new Vector3(2, 1, 1);
		other.offset = new Vector2(1, 4);
		// The scaled and offset box leaves gaps of 2.5 along x and 3 along y, and the distance is
		// the length of that gap vector.
		Assert.Equal(new Vector2(2.5f, 3).magnitude, self.GetSloppyDistance(other), 4);
		other.offset = Vector2.zero;
		other.transform.position = new Vector3(0.5f, 0.5f, 0);
		// Overlapping boxes give 0 rather than a negative distance.
		Assert.Equal(0f, self.GetSloppyDistance(other));
	}

	[Fact]
	public void TextureTerrainAndSmallHelpers()
	{
		Texture2D tex = new Texture2D(4, 4);
		Assert.True(tex.IsInBounds(3, 3));
		// Valid indices run from 0 to width − 1.
		Assert.False(tex.IsInBounds(4, 0));
		Assert.False(tex.IsInBounds(0, -1));
		// A write outside the texture is skipped without throwing.
		tex.SafeSetPixel(4, 0, Color.red);
		tex.SafeSetPixel(1, 2, Color.red);
		Assert.Equal(Color.red, tex.GetPixel(1, 2));

		Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
		terrain.transform.position = new Vector3(10, 0, 10);
		terrain.terrainData = new TerrainData { size = new Vector3(500, 50, 500) };
		terrain.terrainData.SetDetailResolution(1024, 8);
		DetailPrototype grass = new DetailPrototype();
		terrain.terrainData.detailPrototypes = new[] { new DetailPrototype(), grass };
		// Sets a density of 147 at detail cell (200, 200) in layer 1, the "grass" prototype.
		terrain.terrainData.SetDetailLayer(200, 200, 1, new int[,] { { 147 } });
		// Detail beside the terrain's edge, which a point on the edge must not report.
		terrain.terrainData.SetDetailLayer(2, 204, 1, new int[,] { { 9 } });
		// Radius 5 at 2.048 cells a unit is a 21 x 21 cell window around (204.8, 204.8).
		List<DetailPatchDensity> found = terrain.GetDetailsAtPosition(new Vector3(110, 0, 110), 5);
		Assert.Single(found);
		Assert.Equal(1, found[0].index);
		Assert.Same(grass, found[0].prototype);
		// The density is averaged over the whole window: 147 over 21 × 21 = 441 cells.
		Assert.Equal(147f / 441f, found[0].density, 4);
		Assert.Empty(terrain.GetDetailsAtPosition(new Vector3(10, 0, 110), 5));
		// z 510 is the terrain's far edge (10 + 500), which is outside the detail grid, so nothing
		// is found.
		Assert.Empty(terrain.GetDetailsAtPosition(new Vector3(110, 0, 510), 5));

		Assert.Equal("2024-03-05_14-07-09", new DateTime(2024, 3, 5, 14, 7, 9).ToFileString());
		Assert.True(3.IsOdd());
		// Negative odd numbers count too. In C#, −3 % 2 is −1, not 1.
		Assert.True((-3).IsOdd());
		Assert.False(4.IsOdd());
		Dictionary<string, int> dict = new Dictionary<string, int>();
		Assert.True(dict.IsNullOrEmpty());
		Assert.True(((Dictionary<string, int>)null).IsNullOrEmpty());
		// Returns false when the key is new and true when it replaces an existing value.
		Assert.False(dict.AddOrReplace("a", 1));
		Assert.True(dict.AddOrReplace("a", 2));
		Assert.Equal(2, dict["a"]);
		Assert.False(dict.IsNullOrEmpty());
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<n a=' ' b='x'/>");
		XmlAttributeCollection at = doc.DocumentElement.Attributes;
		Assert.True(at["a"].IsNullOrWhitespace());
		// The attribute indexer gives null for a missing attribute, which counts as whitespace.
		Assert.True(at["c"].IsNullOrWhitespace());
		Assert.False(at["b"].IsNullOrWhitespace());
	}

	/// <summary>
	/// Compares screen coordinates within 0.01 px. The constant hash puts every value in one
	/// bucket, so Equals alone decides.
	/// </summary>
	class Near : IEqualityComparer<float>
	{
		public bool Equals(float x, float y) { return Math.Abs(x - y) < 0.01f; }
		public int GetHashCode(float f) { return 0; }
	}
}
