using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheLogoPlaysThenTheLicencePromptAsksForAKey()
	{
		Engine.LoadLevel(0);
		Engine.Run(1f);
		Assert.Equal("Logo", Application.loadedLevelName);
		Engine.Run(3f);
		Assert.Equal("License", Application.loadedLevelName);
		Assert.Contains("Please enter your licence key:", Engine.ScreenText);
		Assert.Empty(Errors());
	}
}
