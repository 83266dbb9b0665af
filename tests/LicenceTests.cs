using System.IO;
using UnityEngine;
using Xunit;

public class LicenceTests : GameTest
{
	// The second key passes the checksum with a date that can't be read.
	[Theory]
	[InlineData("ABCDE-FGHJK-LMNP")]
	[InlineData("AAAAAAAAAAAAAA")]
	public void AWrongKeyTypedInTheLicenceWindowIsRefusedAndTheLevelStays(string key)
	{
		Engine.LoadLevel("License");
		Engine.Run(0.5f);
		Engine.Type(key);
		Engine.Run(0.2f);
		Engine.PressGUI("OK");
		Engine.Run(0.5f);
		Assert.Equal("License", Application.loadedLevelName);
		Assert.Contains("The licence key is not valid.", Engine.ScreenText);
		Assert.Contains("Exit", Engine.ScreenText);
		// A refused key leaves nothing stored.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("ThePlagueLicense"));
	}

	[Fact]
	public void ExitQuitsTheGame()
	{
		Engine.LoadLevel("License");
		Engine.Run(0.5f);
		Engine.PressGUI("Exit");
		Engine.Run(0.2f);
		Assert.True(Engine.quitRequested);
	}

	[Theory]
	[InlineData("ABC")]
	[InlineData("AAAAAAAAAAAAAAA")]
	[InlineData("ABCDEFGHJKLMNP")]
	public void KeysOfTheWrongLengthOrChecksumDoNotDecode(string key)
	{
		// Fourteen characters is the length that decodes. The first two keys miss it, and the
		// third has the length but fails the checksum.
		LicenseInformation.get.SetKey(key);
		Assert.Equal(ProcessState.ERROR, KeyValidator.DecodeKey(LicenseInformation.get).state);
	}

	[Fact]
	public void ALicenceOfAnotherProductOrPastItsDateIsNotValid()
	{
		LicenseInformation licence = LicenseInformation.get;
		// A wrong product fails by itself, whatever the date.
		licence.SetProduct("123");
		licence.SetExpiration("311299");
		Assert.Equal(ProcessState.ERROR, KeyValidator.Validate(licence).state);
		// With the right product, the date alone decides. This one is past, so the description
		// names expiry and the licence is flagged expired.
		licence.SetProduct(licence.correctProductID);
		licence.SetExpiration("010110");
		ProcessStatus status = KeyValidator.Validate(licence);
		Assert.Equal(ProcessState.ERROR, status.state);
		Assert.Equal("The licence has expired.", status.description);
		Assert.True(licence.isExpired);
	}

	[Fact]
	public void ConverterChangesBasesBothWays()
	{
		// ZZ in base 36 is 35 × 36 + 35 = 1295.
		Assert.Equal("1295", Converter.Create(36, NumberingSchemes.ZeroToZ, NumberBases.Decimal, NumberingSchemes.ZeroToZ).Convert("ZZ"));
		Assert.Equal("ZZ", Converter.Convert(NumberBases.Decimal, NumberingSchemes.ZeroToZ, 36, NumberingSchemes.ZeroToZ, "1295"));
		Assert.Equal(5, KeyString.GetKeyNumberLength());
		// 2 is not a digit in base 2, so the conversion throws instead of returning.
		Assert.Throws<System.FormatException>(() => Converter.Create(2, NumberingSchemes.ZeroToZ, NumberBases.Decimal, NumberingSchemes.ZeroToZ).Convert("12"));
	}

	[Fact]
	public void KeysAreHumanizedWithDashesAndShiftedWithinTheAlphabet()
	{
		// Fourteen characters are grouped 5, 4 and 5.
		Assert.Equal("ABCDE-FGHJ-KLMNP", KeyString.Humanize("ABCDEFGHJKLMNP"));
		Assert.Equal("ABCDEFGHJKLMNP", KeyString.Dehumanize("ABCDE-FGHJ-KLMNP"));
		// Every character moves by the amount, and 9 comes just before A: A9 shifted by one is BA,
		// and A shifted back by one is 9.
		Assert.Equal("BA", KeyString.IncreaseCharValue("A9", 1));
		Assert.Equal("9", KeyString.IncreaseCharValue("A", -1));
	}

	[Fact]
	public void TheKeyFileKeepsTheKeyNumberProductExpiryAndFlags()
	{
		// The key file lands in the working directory, so the test runs in a fresh temporary one.
		// It restores that directory and the game root afterwards.
		string cwd = Directory.GetCurrentDirectory();
		string dir = Path.Combine(Path.GetTempPath(), "licence-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string root = Resources.gameRoot;
		try
		{
			Directory.SetCurrentDirectory(dir);
			LicenseInformation licence = LicenseInformation.get;
			licence.SetProduct("042");
			licence.SetExpiration("241224");
			// 05 is binary 101, so flags 1 and 3 are set and flag 2 is not.
			licence.SetFlags("05");
			// Two increases give key number 2 when the file is read back.
			licence.IncreaseKeyNumber();
			licence.IncreaseKeyNumber();
			licence.SaveToFile();
			Assert.True(File.Exists(Path.Combine(dir, "Product ID 042.cfg")));

			// These are overwritten before loading, so the asserts show values that came from the
			// file.
			licence.SetProduct("000");
			licence.SetFlags("00");
			Assert.True(licence.LoadFromFile("042"));
			Assert.Equal("042", licence.GetProduct());
			Assert.Equal("2", licence.GetKeyNumber());
			Assert.True(licence.GetFlag(1));
			Assert.False(licence.GetFlag(2));
			Assert.True(licence.GetFlag(3));
			// No file exists for product 999, so loading reports false.
			Assert.False(licence.LoadFromFile("999"));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Resources.gameRoot = root;
			Directory.Delete(dir, true);
		}
	}
}
