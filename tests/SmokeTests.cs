using Xunit;

public class SmokeTests : Play
{
	[Fact]
	public void RunStarts()
	{
		StartRun();
		Assert.Contains("Music: GameMusic", Show());
	}
}
