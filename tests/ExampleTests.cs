using System.IO;
using System.Xml.Serialization;
using Xunit;

// The start, run twice on one save folder: the second session starts from what the first one saved.
public class ExampleTests : GameTest
{
	cPlayerData Saved()
	{
		using (var file = File.OpenRead(Path.Combine(SaveFolder, "PlayerData.xml")))
			return (cPlayerData)new XmlSerializer(typeof(cPlayerData)).Deserialize(file);
	}

	[Fact]
	public void ASecondSessionStartsFromTheFirstOnesRecordsOreAndAchievements()
	{
		Assert.Equal(0, Program.Main(new[] { SaveFolder }));
		var first = Saved();
		Assert.True(first.TotalKill > 0 && first.Ore > 500 && first.Achievements[0].Unlocked);
		Assert.Equal(0, Program.Main(new[] { SaveFolder }));
		var second = Saved();
		Assert.Equal(2 * first.TotalKill, second.TotalKill);
		Assert.Equal(2u, second.TotalCrash);
		Assert.Equal(2 * first.Ore - 500, second.Ore);
		Assert.Equal(first.Achievements[0].Time, second.Achievements[0].Time);
	}
}
