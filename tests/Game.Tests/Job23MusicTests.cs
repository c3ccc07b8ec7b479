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
			Assert.False(sounds.MusicController.IsPlaying(eMusicTrack.FrontEnd));
		}
	}
}
