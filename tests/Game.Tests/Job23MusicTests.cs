using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job23MusicTests
{
	[Fact]
	public void TheStartMenuPlaysTheFrontEndTrackAndAnIslandItsZonesTrack()
	{
		using (var run = new GameRun(eStartUp.Full))
		{
			run.Frames(1);
			SoundEffectManager sounds = SoundEffectManager.Instance;
			MusicTrack frontEnd = sounds.MusicTracks[eMusicTrack.FrontEnd];
			Assert.True(sounds.MusicController.IsPlaying(eMusicTrack.FrontEnd));
			// Its source plays as it is enabled, as a play-on-awake source does.
			Assert.True(frontEnd.Source.isPlaying);
			Assert.True(frontEnd.Source.volume < 0.1f);
			// It fades in to the music volume over MusicFadeDuration, alone.
			run.Frames((int)(sounds.MusicFadeDuration * 60) + 10);
			Assert.Equal(sounds.MasterMusicVolume, frontEnd.Source.volume, 3);
			Assert.True(sounds.MasterMusicVolume > 0f);
			Assert.False(sounds.MusicTracks[eMusicTrack.Jungle].Source.enabled);
		}
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SoundEffectManager sounds = SoundEffectManager.Instance;
			eMusicTrack zoneTrack = SoundEffectManager.ZoneToMusicTrack(run.Main.JourneyData.Zone);
			Assert.True(sounds.MusicController.IsPlaying(zoneTrack));
			Assert.True(sounds.MusicTracks[zoneTrack].Source.isPlaying);
			Assert.False(sounds.MusicController.IsPlaying(eMusicTrack.FrontEnd));
		}
	}

	/// <summary>
	/// At the workbench the hero stands by when the island begins, the interact key opens its menu
	/// with the accept sound, and an upgrade he can't pay for is refused with the fail sound.
	/// </summary>
	[Fact]
	public void TheWorkbenchMenuPlaysItsAcceptAndFailSounds()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Menu menu = SoundEffectManager.Instance.MenuSFX;
			run.Press(KeyCode.E, 30);
			run.Press(KeyCode.Return, 30);
			Assert.Equal("menu_upgr", run.Top);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == menu.OnAccept.Clip);
			run.Press(KeyCode.Return, 2);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == menu.OnCannotSelect.Clip);
		}
	}
}
