/*
 * Drives the Language level through a game engine: picking a flag and pressing Continue stores
 * English as the text language and opens the menu. A Steam language in the environment skips the
 * flags and sets Danish. A saved language read back from PlayerPrefs brings its translated
 * strings.
 */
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

	[Fact]
	public void OnSteamTheLanguageLevelTakesSteamsLanguageThenOpensTheMenu()
	{
		// The variable is cleared in the finally block so that later tests in the same process
		// still see the flag screen.
		System.Environment.SetEnvironmentVariable("STEAM_LANGUAGE", "danish");
		try
		{
			Engine.LoadLevel("Language");
			Engine.Run(0.5f);
			Assert.DoesNotContain("[flagNormal]", Engine.ScreenText);
			// This brings the total wait to three seconds, which is the time the level gets to
			// apply the language and move on to the menu.
			Engine.Run(2.5f);
			Assert.Equal("Danish", LocalizationController.currentLanguage);
			Assert.Equal("Afslut", Local.STR["Exit"]);
			Assert.Equal("Menu", Application.loadedLevelName);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("STEAM_LANGUAGE", null);
		}
	}

	[Fact]
	public void TheSavedLanguageIsKeptAcrossStarts()
	{
		// Both the text and the voice keys are set before currentLanguage is read. Only the text
		// key is asserted elsewhere.
		PlayerPrefs.SetString("CurrentTextLanguage", "Danish");
		PlayerPrefs.SetString("CurrentVoiceLanguage", "Danish");
		Assert.Equal("Danish", LocalizationController.currentLanguage);
		Assert.Equal("Afslut", Local.STR["Exit"]);
	}
}
