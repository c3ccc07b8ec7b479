/*
 * Exercises ResolutionResolver's non-public LoadSettings and ApplySettings through reflection.
 * Loading gives defaults when graphics_settings.yaml is missing or can't be parsed, and applying
 * with WriteOut set writes the file so that a later load returns the same values. A resolution the
 * screen doesn't list falls back to 1920x1080. The resolver's state is static, so Dispose restores
 * the screen, the resolver's fields and vSync before it removes the working folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ResolutionResolverTests : IDisposable
{
	readonly WorkingFolder _folder = new WorkingFolder();

	public void Dispose()
	{
		Screen.SetResolution(1920, 1080, true);
		ResolutionResolver.CurrentResolution = new ESResolution(Screen.currentResolution);
		ResolutionResolver.IsFullScreen = false;
		ResolutionResolver.AAValue = 0;
		QualitySettings.vSyncCount = 1;
		_folder.Dispose();
	}

	static BootGraphicsSettings Load() { return (BootGraphicsSettings)Internal.Call(typeof(ResolutionResolver), "LoadSettings"); }
	/// <summary>
	/// Both helpers go through Internal, which unwraps TargetInvocationException, so the resolver's
	/// own exception reaches the test unchanged.
	/// </summary>
	static void Apply(BootGraphicsSettings s) { Internal.Call(typeof(ResolutionResolver), "ApplySettings", s); }

	static void AssertDefaults(BootGraphicsSettings s)
	{
		Assert.True(s.fullscreen);
		Assert.True(s.vsync);
		Assert.Equal(1, s.antialiasing);
		Assert.Equal(1, s.shadowquality);
		// Defaults carry WriteOut true, while settings read back from a file carry false (see the
		// assertion at the end of the next test), so this flag tells the two apart.
		Assert.True(s.WriteOut);
	}

	[Fact]
	public void AppliedSettingsAreWrittenAsYamlAndReadBackWithDefaultsForAMissingOrDamagedFile()
	{
		AssertDefaults(Load());
		// The flow sequence is never closed, so the YAML can't be parsed, and Load must return
		// defaults rather than throw.
		File.WriteAllText(_folder.File("graphics_settings.yaml"), "fullscreen: [not, a, bool\n");
		AssertDefaults(Load());

		Apply(new BootGraphicsSettings
		{
			fullscreen = false, vsync = false, resolution_width = 1280, resolution_height = 720,
			antialiasing = 2, shadowquality = 3, WriteOut = true
		});
		BootGraphicsSettings read = Load();

		Assert.False(read.fullscreen);
		Assert.False(read.vsync);
		Assert.Equal(1280, read.resolution_width);
		Assert.Equal(720, read.resolution_height);
		Assert.Equal(2, read.antialiasing);
		Assert.Equal(3, read.shadowquality);
		Assert.False(read.WriteOut);
	}

	[Fact]
	public void AResolutionTheScreenDoesNotListFallsBackToTheLargestListed()
	{
		ResolutionResolver.DesktopRes = new ESResolution(Screen.currentResolution);
		var settings = new BootGraphicsSettings { fullscreen = true, vsync = true, resolution_width = 1280, resolution_height = 720 };

		Apply(settings);
		Assert.Equal(1280, Screen.width);

		// 1000x1000 is not a listed mode, so Apply must choose the largest listed one, 1920x1080,
		// for both CurrentResolution and the screen.
		settings.resolution_width = 1000;
		settings.resolution_height = 1000;
		Apply(settings);
		Assert.Equal(1920, ResolutionResolver.CurrentResolution.Width);
		Assert.Equal(1080, ResolutionResolver.CurrentResolution.Height);
		Assert.Equal(1080, Screen.height);
		Assert.False(File.Exists(_folder.File("graphics_settings.yaml")));
	}
}
