using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
	[Fact]
	public void PickingAFlagAndContinuingSavesTheLanguageAndOpensTheMenu()
	{
		Engine.LoadLevel("Language");
		Engine.Run(0.5f);
		Assert.Contains("[flagNormal]", Engine.ScreenText);
		Engine.PressGUI("[flagNormal]");
		Engine.Run(0.2f);
		Engine.PressGUI("[Continue]");
		Engine.Run(1f);
		Assert.Equal("English", PlayerPrefs.GetString("CurrentTextLanguage"));
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Errors());
	}
}
