/*
 * Checks how SchemeKeyboard loads its key map. With no settings file, it copies the map from
 * MainScript.Main.KeyboardSettings to disk, but the first instance does not take the asset's
 * bindings; the next instance reads them from the written file. In a hand-written file, the keys
 * it names take effect, and keys it omits or names with an unknown KeyCode keep their earlier
 * binding. The direction and rotation bindings are static, so a field initializer captures them
 * and Dispose restores them along with MainScript.Main.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SchemeKeyboardTests : IDisposable
{
	readonly WorkingFolder _folder = new WorkingFolder();
	/// <summary>
	/// xUnit builds a new instance for each test, so this captures the static bindings before any
	/// loader in that test can change them.
	/// </summary>
	readonly KeyCode[] _statics = { SchemeKeyboard.DpadUp, SchemeKeyboard.DpadDown, SchemeKeyboard.DpadLeft, SchemeKeyboard.DpadRight,
		SchemeKeyboard.MoveUp, SchemeKeyboard.MoveDown, SchemeKeyboard.MoveLeft, SchemeKeyboard.MoveRight, SchemeKeyboard.RotateLeft, SchemeKeyboard.RotateRight };

	public void Dispose()
	{
		SchemeKeyboard.DpadUp = _statics[0]; SchemeKeyboard.DpadDown = _statics[1]; SchemeKeyboard.DpadLeft = _statics[2]; SchemeKeyboard.DpadRight = _statics[3];
		SchemeKeyboard.MoveUp = _statics[4]; SchemeKeyboard.MoveDown = _statics[5]; SchemeKeyboard.MoveLeft = _statics[6]; SchemeKeyboard.MoveRight = _statics[7];
		SchemeKeyboard.RotateLeft = _statics[8]; SchemeKeyboard.RotateRight = _statics[9];
		MainScript.Main = null;
		_folder.Dispose();
	}

	[Fact]
	public void WritesTheShippedKeyMapWhenThereIsNoneAndReadsItNextTime()
	{
		string shipped = File.ReadAllText(Path.Combine(TestFiles.RepoRoot, "src", "Data", "KeyboardSettings.yaml"));
		GameObject holder = new GameObject("Main");
		holder.SetActive(false);
		MainScript.Main = holder.AddComponent<MainScript>();
		MainScript.Main.KeyboardSettings = new TextAsset(shipped.Replace("interact: E", "interact: F").Replace("move_up: W", "move_up: I"));

		var first = new SchemeKeyboard();
		first.AttemptToLoadSettings();
		Assert.True(File.Exists(_folder.File(first.SettingsFileName)));
		Assert.Equal(KeyCode.E, first.Accept);

		var second = new SchemeKeyboard();
		second.AttemptToLoadSettings();
		Assert.Equal(KeyCode.F, second.Accept);
		// MoveUp is static, so this checks the class-wide binding that the second load set.
		Assert.Equal(KeyCode.I, SchemeKeyboard.MoveUp);
		Assert.Equal(KeyCode.Escape, second.Options);
	}

	[Fact]
	public void AKeyTheFileOmitsOrMisnamesKeepsItsBindingWhileTheOthersApply()
	{
		var keys = new SchemeKeyboard();
		// attack names no KeyCode, so Square keeps RightControl, and no line binds Triangle, so it
		// keeps Q.
		File.WriteAllText(_folder.File(keys.SettingsFileName), "interact: F\nattack: NoSuchKey\npause: P\n");

		keys.AttemptToLoadSettings();

		Assert.Equal(KeyCode.F, keys.Accept);
		Assert.Equal(KeyCode.RightControl, keys.Square);
		Assert.Equal(KeyCode.Q, keys.Triangle);
		Assert.Equal(KeyCode.P, keys.Options);
	}
}
