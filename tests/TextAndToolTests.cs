/*
 * Tests for the bitmap text mesh, multi-language text, Bezier paths, the debug overlay, the
 * key-driven test scripts, scrolling and drifting, and the DalnetraTool helpers. Each test builds
 * its objects inactive, sets their fields, activates them so their start-up code sees finished
 * settings, then steps the engine host and checks the resulting meshes, positions and counts. The
 * font and ML documents below are shared by every text test. Localization is the one shared state
 * a test may change, and Dispose restores it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class TextAndToolTests : GameTest, IDisposable
{
	// Glyphs: space, '?', 'A' (20 wide, x offset 2), 'B' (18 wide, x offset 1), on a 256 x 128 atlas.
	const string Font = @"<font><info face=""t"" size=""32""/><common lineHeight=""32"" scaleW=""256"" scaleH=""128""/>
<pages><page id=""0"" file=""t.png""/></pages><chars>
<char id=""32"" x=""0"" y=""0"" width=""8"" height=""0"" xoffset=""0"" yoffset=""0""/>
<char id=""63"" x=""0"" y=""0"" width=""10"" height=""20"" xoffset=""1"" yoffset=""4""/>
<char id=""65"" x=""16"" y=""32"" width=""20"" height=""24"" xoffset=""2"" yoffset=""3""/>
<char id=""66"" x=""40"" y=""32"" width=""18"" height=""24"" xoffset=""1"" yoffset=""3""/>
</chars></font>";
	const string ML = @"<ML><SystemLanguage L=""English""><Text tag=""a"">A</Text><Text tag=""b"" scale=""2,2,1"">B</Text></SystemLanguage>
<SystemLanguage L=""French""><Text tag=""a"">AA</Text><Text tag=""b"">BB</Text></SystemLanguage></ML>";

	// A test may swap the localization table; the game's own one is put back after each.
	void IDisposable.Dispose()
	{
		// Reloads the game's own Localization.txt from the test output folder, then hands over to
		// the instance Dispose for the remaining teardown.
		Localization.Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")));
		Dispose();
	}

	/// <summary>
	/// Builds a cBMP_Text on an inactive object, or on one passed in, and activates it last. Its
	/// start-up code therefore sees the font, material, text and any extra settings from set all at
	/// once. The shared font document serves as the glyph atlas.
	/// </summary>
	static cBMP_Text BmpText(string text, Action<cBMP_Text> set = null, GameObject go = null)
	{
		go = go ?? Inactive("Text");
		var t = go.AddComponent<cBMP_Text>();
		t.Text_Atlas_Doc = new TextAsset(Font);
		t.Text_Material = new Material("font");
		t.Text = text;
		set?.Invoke(t);
		go.SetActive(true);
		return t;
	}
	/// <summary>
	/// The built text mesh lives on the MeshFilter's shared mesh, so every check reads it there.
	/// </summary>
	static Mesh MeshOf(cBMP_Text t) { return t.GetComponent<MeshFilter>().sharedMesh; }

	[Fact]
	public void BitmapTextBuildsOneQuadAGlyphWithUVsColourAndShadow()
	{
		// Font numbers for A: line height 32, y offset 3 and height 24, so the top is 32 - 3 = 29
		// and the bottom 29 - 24 = 5. A spans x 2 to 22; B's left is 22 + 1 = 23 and its right 23
		// + 18 = 41.
		var t = BmpText("AB", x => x.TextColor = Color.red);
		EngineHost.Step();
		var mesh = MeshOf(t);
		// Lower_Left: the line's top sits one line height up; A starts after its x offset, B after A's width and its own offset.
		Assert.Equal(new[] { new Vector3(2, 29, 0), new Vector3(22, 29, 0), new Vector3(22, 5, 0), new Vector3(2, 5, 0),
			new Vector3(23, 29, 0), new Vector3(41, 29, 0), new Vector3(41, 5, 0), new Vector3(23, 5, 0) }, mesh.vertices);
		// UVs flip the atlas row. A's top-left is u 16/256, v 1 - 32/128 = 0.75, and its
		// bottom-right is u (16 + 20)/256, v 1 - (32 + 24)/128 = 0.5625.
		Assert.Equal(new Vector2(16 / 256f, 0.75f), mesh.uv[0]);
		Assert.Equal(new Vector2(36 / 256f, 0.5625f), mesh.uv[2]);
		// Each quad is two triangles over its four corners (0,1,3 and 1,2,3), offset by 4 for
		// every earlier quad.
		Assert.Equal(new[] { 0, 1, 3, 1, 2, 3, 4, 5, 7, 5, 6, 7 }, mesh.triangles);
		Assert.All(mesh.colors, c => Assert.Equal(Color.red, c));

		t.Have_Shadow = true;
		t.ShadowOffset = new Vector3(1, -1, 0.5f);
		t.Text_Anchor = BMP_Text_Anchor.Upper_Right;
		t.Text = "B";
		EngineHost.Step();
		mesh = MeshOf(t);
		// The shadow quad comes first, moved by the offset; Upper_Right ends the line at x 0 with its top at y 0.
		Assert.Equal(8, mesh.vertices.Length);
		// B alone is 1 + 18 = 19 wide, so under Upper_Right the line starts at -19 and B sits at x
		// -18, y -3. The shadow corner is that point plus (1, -1, 0.5).
		Assert.Equal(new Vector3(-17, -4, 0.5f), mesh.vertices[0]);
		Assert.Equal(new Vector3(-18, -3, 0), mesh.vertices[4]);
		// Shadow vertices are black while the text keeps its TextColor.
		Assert.Equal(new[] { Color.black, Color.red }, new[] { mesh.colors[0], mesh.colors[4] });
	}

	[Fact]
	public void AWrappedLineBreaksAfterTheGlyphReachingMaxLengthAndAligns()
	{
		// "AA" is 44 wide and reaches 40, so "BB" (38) goes one line height lower; Middle_Right right-aligns each line under None.
		var t = BmpText("AABB", x => { x.Max_Length = 40; x.Text_Anchor = BMP_Text_Anchor.Middle_Right; x.Text_Align = cBMP_Text.BMP_Text_Align.None; });
		EngineHost.Step();
		var v = MeshOf(t).vertices;
		Assert.Equal(16, v.Length);
		Assert.Equal(new Vector3(-42, 13, 0), v[0]);
		Assert.Equal(new Vector3(-37, -19, 0), v[8]);

		// Under Left alignment the second line also starts at -44, so B sits at -44 + 1 = -43.
		t.Text_Align = cBMP_Text.BMP_Text_Align.Left;
		EngineHost.Step();
		// Left: the second line starts where the first did.
		Assert.Equal(new Vector3(-43, -19, 0), MeshOf(t).vertices[8]);

		// A font with no '?' leaves out a glyph it lacks, wrapped or not.
		var noQuestion = new TextAsset(Font.Replace("id=\"63\"", "id=\"67\""));
		// Renaming the '?' glyph to id 67 leaves the font with no '?' at all, so 'Z' has no
		// replacement glyph. Of "AZB" only two quads remain, and of "AZ" only one.
		var wrapped = BmpText("AZB", x => { x.Text_Atlas_Doc = noQuestion; x.Max_Length = 100; });
		var plain = BmpText("AZ", x => x.Text_Atlas_Doc = noQuestion);
		EngineHost.Step();
		Assert.Equal(8, MeshOf(wrapped).vertices.Length);
		Assert.Equal(4, MeshOf(plain).vertices.Length);
	}

	/// <summary>
	/// Loads a localization table whose header row lists the given languages, which is what
	/// LanguageIndex values refer to. It also creates the cBasicGameSetting whose Instance the text
	/// reads, then builds an empty text from the shared ML document.
	/// </summary>
	cBMP_Text MLText(string languages)
	{
		Localization.Load("KEY," + languages + "\n");
		var settings = Inactive("Settings");
		settings.AddComponent<cBasicGameSetting>();
		settings.SetActive(true);
		return BmpText("", x => x.ML_Doc = new TextAsset(ML));
	}

	[Fact]
	public void MultiLanguageTextsFollowIndexTagAndTheChosenLanguage()
	{
		var t = MLText("English,French");
		// NextText returns the XML node it moved to, and the component shows that node's text.
		// Entry 0 of English is "A".
		Assert.Equal("A", t.NextText().FirstChild.Value);
		Assert.Equal("A", t.Text);
		t.Set_Text_Index(1);
		Assert.Equal("B", t.Text);
		// Entry "b" carries scale="2,2,1", which is applied to the object's local scale.
		Assert.Equal(new Vector3(2, 2, 1), t.transform.localScale);

		cBasicGameSetting.Instance.LanguageIndex = 1;
		// Switching LanguageIndex updates the text at once. French entry b has no scale attribute,
		// so the scale returns to one.
		Assert.Equal("BB", t.Text);
		Assert.Equal(Vector3.one, t.transform.localScale);
		t.Set_Text_Tag("a");
		Assert.Equal("AA", t.Text);
		EngineHost.Step();
		// "AA" becomes two quads on the next step.
		Assert.Equal(8, MeshOf(t).vertices.Length);

		cBasicGameSetting.Instance.LanguageIndex = 0;
		Assert.Equal("B", t.Text);
	}

	[Fact]
	public void ALanguageTheMLFileLacksFallsBackToEnglish()
	{
		// German is listed in the localization table but has no SystemLanguage block in the ML
		// document.
		var t = MLText("English,French,German");
		t.Set_Text_Tag("a");
		cBasicGameSetting.Instance.LanguageIndex = 1;
		Assert.Equal("AA", t.Text);
		cBasicGameSetting.Instance.LanguageIndex = 2;
		// At index 2 the text shown stays "AA".
		Assert.Equal("AA", t.Text);
		// Under the missing language, lookups by tag return English nodes. NextText after "b", the
		// last entry, comes back to "a".
		Assert.Equal("B", t.Set_Text_Tag("b").FirstChild.Value);
		Assert.Equal("A", t.NextText().FirstChild.Value);
	}

	/// <summary>
	/// Compares vectors within a thousandth, because the path and ballistics helpers work in
	/// floats.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

	/// <summary>
	/// Creates a path point with children C1 and C2, placed in world space after being parented.
	/// The comment stays null when none is given; activation comes last.
	/// </summary>
	static GameObject BezierPoint(string name, Vector3 pos, Vector3 c1, Vector3 c2, params string[] comment)
	{
		var go = Inactive(name);
		go.transform.position = pos;
		go.AddComponent<cBezier_Point>().Comment = comment.Length > 0 ? comment : null;
		new GameObject("C1").transform.parent = go.transform;
		new GameObject("C2").transform.parent = go.transform;
		go.transform.Find("C1").position = c1;
		go.transform.Find("C2").position = c2;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void BezierPathIsSampledThroughItsHandlesWalkedWithCommentsAndMirrored()
	{
		// Using the handles as control points, the first midpoint is (0 + 3·0 + 3·10 + 10)/8 = 5
		// in x and (0 + 30 + 30 + 0)/8 = 7.5 in y. The second curve, through (10,-10) and
		// (20,-10), gives (15, -7.5).
		var points = new[] { BezierPoint("p0", Vector3.zero, new Vector3(0, 10, 0), Vector3.zero),
			BezierPoint("p1", new Vector3(10, 0, 0), new Vector3(10, -10, 0), new Vector3(10, 10, 0), "mid"),
			BezierPoint("p2", new Vector3(20, 0, 0), Vector3.zero, new Vector3(20, -10, 0), "end") };
		var go = Inactive("Path");
		var path = go.AddComponent<cBezier_Curve_Maker>();
		path.Point = points;
		go.SetActive(true);
		var data = path.Data_Array;
		// Two segments a curve: each curve's midpoint is pulled by C1 of its start and C2 of its end.
		Assert.Equal(new[] { Vector3.zero, new Vector3(5, 7.5f, 0), new Vector3(10, 0, 0), new Vector3(15, -7.5f, 0), new Vector3(20, 0, 0) }, data.Select(d => d.Pos));
		Assert.Equal("p1", data[2].Point_Name);
		// Every sampled chord runs from a point to a midpoint or back, each sqrt(25 + 56.25) ≈
		// 9.01 long, so the path length is four of them.
		float seg = new Vector3(5, 7.5f, 0).magnitude;
		Assert.Equal(4 * seg, path.Length, 3);

		var comments = new List<object>();
		// Collects the Comment arrays of the points the walker passes.
		UncertainHandler onComment = c => comments.AddRange(c);
		int index = 0;
		Vector3 pos = Vector3.zero, fwd = Vector3.zero, up = Vector3.zero;
		// Moving 10 passes data[1] at ≈ 9.01, so index now names data[2] as the next target, and
		// the position lies 10 - seg along the chord toward it.
		Assert.True(cBezier_Curve_Maker.Move_Alone_Curve(data, 10, ref index, ref pos, ref fwd, ref up, 1f, false, onComment));
		Assert.Equal(2, index);
		Near(data[1].Pos + (data[2].Pos - data[1].Pos).normalized * (10 - seg), pos);
		// Passing p1 and p2 fires their comments in path order.
		Assert.True(cBezier_Curve_Maker.Move_Alone_Curve(data, 100, ref index, ref pos, ref fwd, ref up, 1f, false, onComment));
		Assert.Equal(new object[] { "mid", "end" }, comments);
		// At the end of the path, without looping, a further move returns false.
		Assert.False(cBezier_Curve_Maker.Move_Alone_Curve(data, 100, ref index, ref pos, ref fwd, ref up, 1f, false, onComment));
		// Looping heads from the end straight back to the first point.
		Assert.True(cBezier_Curve_Maker.Move_Alone_Curve(data, 5, ref index, ref pos, ref fwd, ref up, 1f, true));
		// From (20,0), looping moves 5 toward data[0] and arrives at (15,0) with index 0.
		Assert.Equal((0, new Vector3(15, 0, 0)), (index, pos));

		comments.Clear();
		// The reverse walk starts with index one past the last sample.
		index = 5; pos = data[4].Pos;
		Assert.True(cBezier_Curve_Maker.Move_Reverse_Curve(data, 100, ref index, ref pos, ref fwd, ref up, 1f, false, onComment));
		Assert.Equal((0, Vector3.zero), (index, pos));
		Assert.Equal(new object[] { "end", "mid" }, comments);
		Assert.False(cBezier_Curve_Maker.Move_Reverse_Curve(data, 100, ref index, ref pos, ref fwd, ref up, 1f));
		// Looping back heads from the first point straight to the last.
		Assert.True(cBezier_Curve_Maker.Move_Reverse_Curve(data, 5, ref index, ref pos, ref fwd, ref up, 1f, true));
		// From (0,0), a reverse loop moves 5 toward the last point and arrives at (5,0), with
		// index 5 again.
		Assert.Equal((5, new Vector3(5, 0, 0)), (index, pos));

		// Go_To places the walker at a distance from the start: seg + 1 lands one unit past
		// data[1].
		cBezier_Curve_Maker.Go_To(data, seg + 1, ref index, ref pos, ref fwd, ref up);
		Assert.Equal(2, index);
		Near(data[1].Pos + (data[2].Pos - data[1].Pos).normalized, pos);
		// A distance beyond the path length clamps to the last sample.
		cBezier_Curve_Maker.Go_To(data, 1000, ref index, ref pos, ref fwd, ref up);
		Assert.Equal((4, data[4].Pos), (index, pos));

		// Flip_X negates x, so (5, 7.5) becomes (-5, 7.5). Flip_Y then negates y, and (10,0)
		// becomes (-10,0).
		path.Flip_X();
		Near(new Vector3(-5, 7.5f, 0), path.Get_WP()[1].Pos);
		path.Flip_Y();
		Near(new Vector3(-5, -7.5f, 0), path.Get_WP()[1].Pos);
		Near(new Vector3(-10, 0, 0), path.Get_WP()[2].Pos);
	}

	[Fact]
	public void DebugOverlayWritesFpsLinesAndCountsAndF11F12MakeAndRemoveInstances()
	{
		// At the game's start no EasyString has woken yet, and the counts already write their lines.
		typeof(EasyString).GetField("m_SingleStringDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		var early = Inactive("Leaks");
		early.AddComponent<DetectLeaks>().All = true;
		early.SetActive(true);
		EngineHost.Step();
		Assert.Empty(EngineHost.Errors);
		// Removes the first overlay so it does not add its own lines or objects to the counts
		// below.
		UnityEngine.Object.Destroy(early);
		var go = Inactive("Debug_Text");
		go.AddComponent<EasyString>();
		go.AddComponent<SpawnPool>();
		var leaks = go.AddComponent<DetectLeaks>();
		leaks.All = true;
		leaks.Prefab = EngineHost.CreatePrefab("Leak");
		leaks.Spwan_Prefab = EngineHost.CreatePrefab("Pooled").transform;
		leaks.Pos = new Vector3(1, 2, 3);
		var text = BmpText("", null, go);
		// An EasyString registered by name adds its ShowString as a line after the FPS line.
		EasyString.GetStringByName("Score").ShowString = "Score 5";
		EngineHost.Step(51);
		Assert.StartsWith("FPS : 50.0\nScore 5\n", text.Text);
		Assert.Contains("UnityEngine.GameObject : 1\n", text.Text);
		Assert.Contains("UnityEngine.Mesh : 1\n", text.Text);
		BmpText("AB");
		EngineHost.Step(2);	// the overlay shows its counts a frame late
		Assert.Contains("UnityEngine.Mesh : 2\n", text.Text);

		// Each F11 press is followed by two steps so its spawn is counted before the next press.
		EngineHost.PressKey(KeyCode.F11);
		EngineHost.Step(2);
		EngineHost.PressKey(KeyCode.F11);
		EngineHost.Step(2);
		Assert.Contains("UnityEngine.GameObject : 4\n", text.Text);
		// The Leak prefab is instantiated at the origin, while the pooled prefab is spawned under
		// the overlay's object at its Pos.
		Assert.Equal(Vector3.zero, GameObject.Find("Leak(Clone)").transform.position);
		var pooled = GameObject.Find("Pooled(Clone)");
		Assert.Equal((go.transform, new Vector3(1, 2, 3)), (pooled.transform.parent, pooled.transform.position));

		EngineHost.PressKey(KeyCode.F12);
		EngineHost.Step(3);
		// F12 destroys the Leak clone and despawns the pooled one, which leaves it inactive rather
		// than destroyed.
		Assert.Contains("UnityEngine.GameObject : 2\n", text.Text);
		Assert.Null(GameObject.Find("Leak(Clone)"));
		Assert.False(pooled.activeSelf);
	}

	[Fact]
	public void TestScriptsAnswerTheirKeys()
	{
		// Every script under test is built inactive and activated once its fields are set, so each
		// starts with its references in place.
		var gm = GameManager();
		var pool = Inactive("Enemy_Pool");
		gm.Enemy_Pool = pool.AddComponent<SpawnPool>();
		pool.SetActive(true);
		var moai = Inactive("Moai");
		moai.transform.position = new Vector3(5, 6, 0);
		moai.AddComponent<cMoai_Test>().Exp_Prefab = EngineHost.CreatePrefab("Exp").transform;
		moai.SetActive(true);
		new GameObject("liberty_spawn_pos").transform.position = new Vector3(7, 8, 0);
		var spawner = Inactive("Liberty_Spawner").AddComponent<cLiberty_Spawner>();
		spawner.Keyboard_Trigger = true;
		spawner.Liberty_Prefab = EngineHost.CreatePrefab("Liberty").transform;
		spawner.gameObject.SetActive(true);
		var fall = Inactive("Fall");
		var body = fall.AddComponent<Rigidbody2D>();
		// A kinematic body moves only as c2DFall drives it, so gravity cannot alter the expected
		// position.
		body.isKinematic = true;
		fall.AddComponent<c2DFall>();
		fall.SetActive(true);
		var particle = Inactive("Particle");
		var ps = particle.AddComponent<ParticleSystem>();
		particle.AddComponent<cParticle_Test>();
		particle.SetActive(true);
		var sound = Inactive("Sound");
		var source = sound.AddComponent<AudioSource>();
		sound.AddComponent<ctest_sound>();
		sound.SetActive(true);
		var cam = Inactive("Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<cShakeCamera>();
		cam.SetActive(true);

		// Held keys stay down across steps; the pressed keys T, M, O and P are tapped once.
		EngineHost.HoldKey(KeyCode.RightArrow, true);
		EngineHost.HoldKey(KeyCode.UpArrow, true);
		EngineHost.HoldKey(KeyCode.U, true);
		foreach (var key in new[] { KeyCode.T, KeyCode.M, KeyCode.O, KeyCode.P }) EngineHost.PressKey(key);
		EngineHost.Step(2);
		// Diagonal moves at Speed (100) a second, two fixed steps.
		Near(new Vector2(1, 1).normalized * 4, body.position);
		Assert.True(ps.isPlaying);
		Assert.Equal(1, source.PlayCount);
		// The explosion appears at the Moai's position, and the Liberty at the object named
		// liberty_spawn_pos.
		Assert.Equal(new Vector3(5, 6, 0), GameObject.Find("Exp(Clone)").transform.position);
		Assert.Equal(new Vector3(7, 8, 0), GameObject.Find("Liberty(Clone)").transform.position);
		var shake = cam.transform.localPosition;
		// While U is held, the shake moves the camera within 10 units in x and y and keeps it at z
		// -1000.
		Assert.Equal(-1000, shake.z);
		Assert.InRange(((Vector2)shake).magnitude, 0.001f, 10f);

		EngineHost.HoldKey(KeyCode.U, false);
		EngineHost.Step(12);
		// Twelve steps after U is released, the camera is back at its rest position.
		Assert.Equal(new Vector3(0, 0, -1000), cam.transform.localPosition);
	}

	[Fact]
	public void ScrollingBackgroundAndDriftMoveUntilFrozen()
	{
		var bg = Inactive("BG");
		bg.AddComponent<MeshRenderer>().material = new Material("bg");
		bg.AddComponent<cScroll_BG>().Speed = 0.5f;
		bg.SetActive(true);
		var drift = Inactive("Drift");
		drift.AddComponent<cDrifting>().Speed = new Vector2(10, -5);
		drift.SetActive(true);
		var material = bg.GetComponent<Renderer>().material;
		// Ten steps add an offset of 0.1 at Speed 0.5, so a step here lasts 0.02 s. The drift
		// moves (10, -5) × 0.2 = (2, -1).
		EngineHost.Step(10);
		Assert.Equal(0.1f, material.GetFloat("_Scroll_Offset"), 4);
		Near(new Vector3(2, -1, 0), drift.transform.position);

		// Across the frozen ten steps and the paused ten that follow, the drift advances only one
		// step block's worth, to (4, -2), while the scroll offset does not change at all.
		cBasic.FreezeSomething(1, true);
		EngineHost.Step(10);
		cBasic.FreezeSomething(1, false);
		cBasic.All_Pause(true);
		EngineHost.Step(10);
		Assert.Equal(0.1f, material.GetFloat("_Scroll_Offset"), 4);
		Near(new Vector3(4, -2, 0), drift.transform.position);
	}

	[Fact]
	public void ToolHelpersKeepTheirRules()
	{
		// Weighted picks: a zero weight is never drawn, the last weight is reachable.
		var picks = Enumerable.Range(0, 200).Select(_ => DalnetraTool.PickOneWithWeight(new[] { 2, 0, 3 })).Distinct().OrderBy(i => i);
		Assert.Equal(new[] { 0, 2 }, picks);
		Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("b", DalnetraTool.PickOneWithWeight(new[] { "a", "b" }, new[] { 0, 1 })));
		// The no-repeat window: a pick is never in it, then slides in at its end.
		var array = new[] { "a", "b", "c", "d" };
		// The window holds the last two picked indices.
		var window = new List<int> { 0, 1 };
		for (int i = 0; i < 30; i++)
		{
			var before = window.ToArray();
			int picked = Array.IndexOf(array, DalnetraTool.PickOne(array, window));
			Assert.DoesNotContain(picked, before);
			Assert.Equal(new[] { before[1], picked }, window);
		}
		Assert.Contains(DalnetraTool.PickOne(array), array);
		Assert.Equal(array, DalnetraTool.PickMany(array, 4).OrderBy(x => x));
		Assert.Null(DalnetraTool.PickMany(array, 5));
		// The int overload reads a percentage (0 never, 100 always); the float overload takes 1 as
		// certain and a negative value as never.
		Assert.Equal((false, true, true, false), (DalnetraTool.Chance(0), DalnetraTool.Chance(100), DalnetraTool.Chance(1f), DalnetraTool.Chance(-0.1f)));
		// Get_Index_In_Array: below the first bound is 0, at or past the last is the last.
		float[] bounds = { 0, 3, 8 };
		// Each value maps to the index of the last bound not greater than it, so 5 lies in [3, 8)
		// and gives 1.
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, new[] { -5f, 0f, 3f, 5f, 8f, 100f }.Select(v => DalnetraTool.Get_Index_In_Array(v, bounds)));

		var root = Inactive("Root");
		var part = Child<AudioSource>(root, "Part");
		// A second "Part" nested inside the first one, scaled 2 under a root scaled 3.
		var inner = Child<AudioSource>(part.gameObject, "Part");
		inner.transform.localScale = Vector3.one * 2;
		root.transform.localScale = Vector3.one * 3;
		root.SetActive(true);
		Assert.Same(part.transform, DalnetraTool.GetChildTransform(root, "Part"));
		Assert.Same(part, DalnetraTool.GetChildComponent<AudioSource>(root, "Part"));
		// The plural search finds both nested matches in hierarchy order, and returns null rather
		// than an empty array when there are none.
		Assert.Equal(new[] { part, inner }, DalnetraTool.GetChildsComponent<AudioSource>(root, "Part"));
		Assert.Null(DalnetraTool.GetChildsComponent<AudioSource>(root, "None"));
		// With false, only the root's direct child is returned, not the grandchild.
		Assert.Equal(new[] { part }, DalnetraTool.Get_ChildOnly_Components<AudioSource>(root, false));
		// The final scale multiplies up the chain: 3 × 2 = 6.
		Assert.Equal(Vector3.one * 6, DalnetraTool.GetFinalScale(inner.transform));

		Vector3 p0 = Vector3.zero, p1 = new Vector3(0, 10, 0), p2 = new Vector3(10, 10, 0), p3 = new Vector3(10, 0, 0);
		Assert.Equal(new[] { p0, new Vector3(5, 7.5f, 0), p3 }, new[] { 0f, 0.5f, 1f }.Select(t => DalnetraTool.CalculateBezierPoint(t, p0, p1, p2, p3)));
		// 45 degrees over 10 units under gravity 10: speed 10.
		Near(new Vector3(1, 1, 0).normalized * 10, DalnetraTool.Count_Parabola_Speed(Vector3.zero, new Vector3(10, 0, 0), 45));
		Assert.Equal(30f, Vector3.Angle(Vector3.forward, DalnetraTool.Get_Spread_Dir(Vector3.forward, Vector3.up, 30)), 2);
		// The 2D spread is random within the cone, so many draws are checked against its 30-degree
		// bound.
		Assert.All(Enumerable.Range(0, 20), _ => Assert.InRange(Vector2.Angle(Vector2.right, DalnetraTool.Get_Spread_Dir(Vector2.right, 30)), 0f, 30.01f));
		Assert.Equal(new Vector3(1, -2, 3), DalnetraTool.String_To_V3("1,-2,3"));
		// Numbers are padded with zeros to the digit count; longer ones are returned whole.
		Assert.Equal(("007", "1234"), (DalnetraTool.IntToSpecificDig(7, 3), DalnetraTool.IntToSpecificDig(1234, 3)));

		// A minimal PNG header: width and height are big-endian words at bytes 16 and 20, so
		// setting only their low bytes gives 64 × 32. The loader reads the size from these bytes.
		var png = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
		png[19] = 64; png[23] = 32;
		var file = Path.Combine(SaveFolder, "t.png");
		File.WriteAllBytes(file, png);
		var texture = DalnetraTool.LoadTextureDirectly(file);
		Assert.Equal((64, 32), (texture.width, texture.height));
	}
}
