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
		Localization.Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")));
		Dispose();
	}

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
	static Mesh MeshOf(cBMP_Text t) { return t.GetComponent<MeshFilter>().sharedMesh; }

	[Fact]
	public void BitmapTextBuildsOneQuadAGlyphWithUVsColourAndShadow()
	{
		var t = BmpText("AB", x => x.TextColor = Color.red);
		EngineHost.Step();
		var mesh = MeshOf(t);
		// Lower_Left: the line's top sits one line height up; A starts after its x offset, B after A's width and its own offset.
		Assert.Equal(new[] { new Vector3(2, 29, 0), new Vector3(22, 29, 0), new Vector3(22, 5, 0), new Vector3(2, 5, 0),
			new Vector3(23, 29, 0), new Vector3(41, 29, 0), new Vector3(41, 5, 0), new Vector3(23, 5, 0) }, mesh.vertices);
		Assert.Equal(new Vector2(16 / 256f, 0.75f), mesh.uv[0]);
		Assert.Equal(new Vector2(36 / 256f, 0.5625f), mesh.uv[2]);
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
		Assert.Equal(new Vector3(-17, -4, 0.5f), mesh.vertices[0]);
		Assert.Equal(new Vector3(-18, -3, 0), mesh.vertices[4]);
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

		t.Text_Align = cBMP_Text.BMP_Text_Align.Left;
		EngineHost.Step();
		// Left: the second line starts where the first did.
		Assert.Equal(new Vector3(-43, -19, 0), MeshOf(t).vertices[8]);
	}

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
		Assert.Equal("A", t.NextText().FirstChild.Value);
		Assert.Equal("A", t.Text);
		t.Set_Text_Index(1);
		Assert.Equal("B", t.Text);
		Assert.Equal(new Vector3(2, 2, 1), t.transform.localScale);

		cBasicGameSetting.Instance.LanguageIndex = 1;
		Assert.Equal("BB", t.Text);
		Assert.Equal(Vector3.one, t.transform.localScale);
		t.Set_Text_Tag("a");
		Assert.Equal("AA", t.Text);
		EngineHost.Step();
		Assert.Equal(8, MeshOf(t).vertices.Length);

		cBasicGameSetting.Instance.LanguageIndex = 0;
		Assert.Equal("B", t.Text);
	}

	[Fact]
	public void ALanguageTheMLFileLacksFallsBackToEnglish()
	{
		var t = MLText("English,French,German");
		t.Set_Text_Tag("a");
		cBasicGameSetting.Instance.LanguageIndex = 1;
		Assert.Equal("AA", t.Text);
		cBasicGameSetting.Instance.LanguageIndex = 2;
		Assert.Equal("AA", t.Text);
		Assert.Equal("B", t.Set_Text_Tag("b").FirstChild.Value);
		Assert.Equal("A", t.NextText().FirstChild.Value);
	}
}
