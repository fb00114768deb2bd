using Xunit;

public class PolicyTests
{
	[Fact]
	public void AcceptingThePolicyReachesTheShopWithItsCoins()
	{
		var output = PlayerRun.Run("wait 2; screen; click agree; screen; click button_ok; wait 2; screen");
		var screens = output.Split("--- screen ---");
		Assert.Contains("Privacy Policy", screens[1]);
		Assert.DoesNotContain("button_ok", screens[1]);
		Assert.Contains("button_ok", screens[2]);
		Assert.Contains("text coin: 0", screens[3]);
	}
}
