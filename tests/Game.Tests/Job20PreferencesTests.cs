using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job20PreferencesTests
{
	[Fact]
	public void AVolumeSetInTheSettingsMenuIsKeptEncryptedForTheNextStart()
	{
		PlayerPrefsMock.Clear();
		try
		{
			using (var run = new GameRun(eStartUp.Full))
			{
				Assert.True(run.RunUntil(() => !run.Main.Menus.Splash.gameObject.activeSelf, 1200));
				// New game, warp, treasure vault, settings.
				for (int i = 0; i < 3; i++)
					run.Press(KeyCode.DownArrow, 2);
				run.Press(KeyCode.Return);
				Assert.Equal(StateSettings.Id, run.Top);
				// The first row is the music volume: one step down, then back out, which saves.
				run.Press(KeyCode.LeftArrow);
				float volume = run.Main.UserSettings.MusicVolume;
				Assert.True(volume < UserSettings.DefaultMusicVolume);
				run.Press(KeyCode.Escape);
				Assert.True(run.RunUntil(() => run.Top == StateStart.Id));

				string file = Path.Combine(Application.persistentDataPath, "progress.sav");
				Assert.DoesNotContain("MusicVolume", File.ReadAllText(file));

				// The next start (a new process: nothing held in memory) reads it back.
				PlayerPrefsMock.Clear();
				MainScript next = GameScene.Build(eStartUp.Full);
				run.Frames(1);
				Assert.Equal(volume, next.UserSettings.MusicVolume);
				Assert.Equal(volume, SoundEffectManager.Instance.MasterMusicVolume);
			}
		}
		finally
		{
			PlayerPrefsMock.Clear();
		}
	}
}
