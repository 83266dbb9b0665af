/*
 * Checks the game's first levels through the Engine harness. Level 0 plays the logo with its intro
 * sound and then moves to the licence prompt. Each level load sends its load signal, and a
 * first-load signal only the first time. A beta-check level registered in code stops on its expiry
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheLogoPlaysWithItsSoundThenTheLicencePromptAsksForAKey()
	{
		Engine.LoadLevel(0);
		Engine.Run(1f);
		Assert.Equal("Logo", Application.loadedLevelName);
		Assert.True(AudioController.get.IsPlaying("_intro"));
		Engine.Run(3f);
		Assert.Equal("License", Application.loadedLevelName);
		Assert.False(AudioController.get.IsPlaying("_intro"));
		Assert.Contains("Please enter your licence key:", Engine.ScreenText);
		Assert.Empty(Errors());
	}

	[Fact]
	public void EachLevelLoadSendsItsLoadSignalAndTheFirstLoadSignalOnce()
	{
		List<string> signals = new List<string>();
		Engine.LoadLevel("License");
		MainController.get.signalEvent += signals.Add;
		Engine.Step(2);
		Engine.LoadLevel("Language");
		Engine.Step(2);
		Engine.LoadLevel("License");
		Engine.Step(2);
		// License is loaded twice but sends one first-load signal. The subscription comes after
		// the first LoadLevel yet still catches that load's signals, so they are sent in the
		// stepped frames.
		Assert.Equal(new[] { "s__LicenseLoad", "s__LicenseFirstLoad", "s__LanguageLoad", "s__LanguageFirstLoad", "s__LicenseLoad" }, signals);
		Assert.Equal("English", LocalizationController.currentLanguage);
	}

	[Fact]
	public void AnExpiredBetaBuildSaysSoAndGoesNoFurther()
	{
		// The level holds only an OpenBetaChecks object; a second later it is still the loaded
		// level and shows the expiry message.
		Engine.RegisterLevel("BetaCheck", () => new GameObject("OpenBetaChecks").AddComponent<OpenBetaChecks>());
		Engine.LoadLevel("BetaCheck");
		Engine.Run(1f);
		Assert.Equal("BetaCheck", Application.loadedLevelName);
		Assert.Contains("This build is no longer valid", Engine.ScreenText);
	}
}
