/*
 * Checks that PlayerPrefsMock saves string, int and float entries to progress.sav in the folder
 * named by GAME_DATA_PATH without the key names in plain text, and that it reads them back after
 * Clear. It also checks that Load keeps the in-memory values when the file is missing, is not
 * Base64, or decodes to bytes Save never wrote. The constructor points GAME_DATA_PATH at a new
 * folder and empties the store, and Dispose clears the store before it deletes that folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PlayerPrefsMockTests : IDisposable
{
	readonly string _folder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

	public PlayerPrefsMockTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _folder);
		PlayerPrefsMock.Clear();
	}

	public void Dispose()
	{
		PlayerPrefsMock.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		Directory.Delete(_folder, true);
	}

	[Fact]
	public void SavedPrefsAreEncryptedOnDiskAndLoadBack()
	{
		PlayerPrefsMock.SetString("name", "Ada: the brave");
		PlayerPrefsMock.SetInt("coins", 42);
		PlayerPrefsMock.SetFloat("volume", 0.75f);
		PlayerPrefsMock.Save();

		string file = Path.Combine(Application.persistentDataPath, "progress.sav");
		// This only checks that a key name does not show up as plain text; it proves nothing about
		// how the data is encoded.
		Assert.DoesNotContain("coins", File.ReadAllText(file));

		PlayerPrefsMock.Clear();
		Assert.False(PlayerPrefsMock.HasKey("coins"));
		PlayerPrefsMock.Load();

		Assert.Equal("Ada: the brave", PlayerPrefsMock.GetString("name"));
		Assert.Equal(42, PlayerPrefsMock.GetInt("coins"));
		Assert.Equal(0.75f, PlayerPrefsMock.GetFloat("volume"));
	}

	[Fact]
	public void DamagedOrMissingFileLeavesThePrefsAsTheyAre()
	{
		PlayerPrefsMock.SetInt("coins", 7);
		// No file exists yet, so Load must do nothing rather than wipe the value already set.
		PlayerPrefsMock.Load();
		Assert.Equal(7, PlayerPrefsMock.GetInt("coins"));

		string file = Path.Combine(Application.persistentDataPath, "progress.sav");
		File.WriteAllText(file, "not what Save writes");
		PlayerPrefsMock.Load();
		Assert.Equal(7, PlayerPrefsMock.GetInt("coins"));

		// This is valid Base64 of sixteen arbitrary bytes, so Load has to reject content that gets
		// past Base64 decoding too.
		File.WriteAllText(file, Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }));
		PlayerPrefsMock.Load();
		Assert.Equal(7, PlayerPrefsMock.GetInt("coins"));
	}
}
