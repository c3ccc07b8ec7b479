/*
 * Sets the language that Steam reports through an environment variable before a run starts. It
 * then checks which language the Steam controller, MainScript and Localisation settle on.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job21LanguageTests
{
	[Fact]
	public void SteamsLanguageChoosesTheColumnOfTheShippedTableTheStartMenuShows()
	{
		Environment.SetEnvironmentVariable("GAME_STEAM_LANGUAGE", "French");
		try
		{
			using (GameRun run = Job11VaultTests.StartMenu())
			{
				Assert.Equal(eLanguage.FR_FR, EASSteamController.Instance.Language);
				Assert.Equal(eLanguage.FR_FR, run.Main.Language);
				Assert.Equal(eLanguage.FR_FR, Localisation.Language);
				// The shipped table's French column holds English stand-in text.
				Assert.Equal("New Game", run.Main.Menus.StartMenu.StartMenuLabelsNormal[0].Text);
				Assert.Equal("Treasure Vault", run.Main.Menus.StartMenu.StartMenuLabelsNormal[2].Text);
			}
		}
		finally
		{
			// Cleared in finally so the language does not carry into later tests in the same
			// process.
			Environment.SetEnvironmentVariable("GAME_STEAM_LANGUAGE", null);
		}
	}

	/// <summary>
	/// Korean has no column and falls back to English; simplified Chinese maps to its own language.
	/// </summary>
	[Theory]
	[InlineData("koreana", eLanguage.EN_US)]
	[InlineData("schinese", eLanguage.ZH_CH)]
	public void ALanguageTheGameHasNoTextForFallsBackToEnglish(string steam, eLanguage expected)
	{
		Environment.SetEnvironmentVariable("GAME_STEAM_LANGUAGE", steam);
		try
		{
			using (GameRun run = new GameRun(eStartUp.Full))
			{
				Assert.Equal(expected, run.Main.Language);
				Assert.Equal(expected, Localisation.Language);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_STEAM_LANGUAGE", null);
		}
	}
}
