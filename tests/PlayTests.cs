using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	[Fact]
	public void BorderScrollsRebuildsItsRectsAndTakesTheDifficultysSpeed()
	{
		var gm = GameManager();
		var border = PlayScene.Border();
		PlayScene.PlayUI();
		Assert.Same(border, gm.Border);
		EngineHost.Step(10);
		Assert.Equal(20f, border.transform.position.x, 3);
		Assert.Equal(new Rect(-582f, -340f, 1200f, 680f), gm.GetBorderRect());
		Assert.Equal(new Rect(-782f, -500f, 1600f, 1000f), gm.GetTrashRect());

		gm.Add_Time(45d);
		Assert.Equal(1, gm.Difficulty);
		EngineHost.Step(10);
		Assert.Equal(41f, border.transform.position.x, 3);

		border.Stop = true;
		gm.SetBorderSpeed(new Vector2(1f, 0f));
		EngineHost.Step(10);
		Assert.Equal(41f, border.transform.position.x, 3);
		border.Stop = false;
		Assert.Equal(new Vector2(105f, 0f), gm.GetBorderSpeed());
	}
}
