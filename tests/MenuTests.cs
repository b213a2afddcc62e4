using Xunit;

public class MenuTests {
	[Fact]
	public void ClickOnPlayPlaysClickAndLoadsGameAfterTimeToChange () {
		World.Load ("Menu");
		var output = World.Run ("click 200 300", "wait 50");
		Assert.Contains ("sound: click", output);
		Assert.DoesNotContain ("level: Game", output);
		Assert.Contains ("level: Game", World.Run ("wait 20"));
	}
}
