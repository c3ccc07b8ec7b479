/*
 * Tests MainScript's TryLoadContinueData, called by name through Internal.CallOn. Each test writes
 * continue.sav with BinaryFormatter into a fresh WorkingFolder, then reads what
 * MainScript.Main.ContinueData holds. The constructor sets up the Main object for the test, and
 * Dispose clears the static again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests set the static MainScript.Main, so they belong to the Engine collection, whose tests
/// xUnit does not run in parallel.
/// </summary>
[Collection("Engine")]
public class ContinueDataTests : IDisposable
{
	readonly WorkingFolder _folder = new WorkingFolder();
	readonly string _file;

	public ContinueDataTests()
	{
		_file = _folder.File("continue.sav");
		GameObject holder = new GameObject("Main");
		holder.SetActive(false);
		MainScript.Main = holder.AddComponent<MainScript>();
	}

	public void Dispose()
	{
		MainScript.Main = null;
		_folder.Dispose();
	}

	static void Write(string path, object graph)
	{
		using (var stream = File.Create(path))
			new BinaryFormatter().Serialize(stream, graph);
	}

	[Fact]
	public void ASavedJourneyLoadsBackWhole()
	{
		var saved = new ContinueData { ZoneAsString = "Swamp", IslandIndex = 7, NumberOfIslandsPlayed = 20, SessionStats = new TrackedStats() };
		saved.IslandDataList = new List<IslandData> { new IslandData { TypeAsString = "Island", TreasureAmount = 1, IsBoss = true } };
		saved.PlayerData.Coins = 321;
		saved.PlayerData.Upgrades = new[] { true, false, true };
		saved.CrewDataList = new[] { new CrewData { Health = 3, Traits = new[] { eCrewTrait.Buff_XP } } };
		Write(_file, saved);

		Internal.CallOn(MainScript.Main, "TryLoadContinueData");

		ContinueData loaded = MainScript.Main.ContinueData;
		Assert.Equal("Swamp", loaded.ZoneAsString);
		Assert.Equal(7, loaded.IslandIndex);
		Assert.Equal(20, loaded.NumberOfIslandsPlayed);
		Assert.True(loaded.IslandDataList[0].IsBoss);
		Assert.Equal(321, loaded.PlayerData.Coins);
		Assert.Equal(new[] { true, false, true }, loaded.PlayerData.Upgrades);
		Assert.Equal(eCrewTrait.Buff_XP, loaded.CrewDataList[0].Traits[0]);
		Assert.NotNull(loaded.SessionStats);
	}

	[Fact]
	public void AFileHoldingAnyOtherTypeIsRefusedAndDeleted()
	{
		Write(_file, new List<Version> { new Version(1, 2) });
		// ContinueData is set beforehand so the assert below shows that the loader cleared it, not
		// merely that it was never set.
		MainScript.Main.ContinueData = new ContinueData();

		Internal.CallOn(MainScript.Main, "TryLoadContinueData");

		Assert.Null(MainScript.Main.ContinueData);
		Assert.False(File.Exists(_file));
	}
}
