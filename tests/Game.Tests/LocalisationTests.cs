/*
 * Loads small localisation tables into the shared Localisation lookup and checks its lookups. It
 * then scans the source for every requested key and checks that the shipped table holds each one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LocalisationTests
{
	/// <summary>
	/// A header row of language columns, a '#' row and a blank line, which lookups must skip.
	/// </summary>
	const string Table =
		"KEY\tEN_US\tFR_FR\r\n" +
		"#\tnote\tnote\r\n" +
		"OK\tOK\tD'accord\r\n" +
		"\r\n" +
		"BACK\tBack\tRetour\r\n";

	static string Load(eLanguage language, string text, string key)
	{
		eLanguage before = Localisation.Language;
		try
		{
			Localisation.Language = language;
			Localisation.Load(new TextAsset(text));
			return Localisation.Get(key);
		}
		finally
		{
			// Restores the language, but the loaded table stays in place for later Get calls.
			Localisation.Language = before;
		}
	}

	[Fact]
	public void LooksUpTheChosenLanguageFallingBackToEnglishAndToTheKey()
	{
		Assert.Equal("Retour", Load(eLanguage.FR_FR, Table, "BACK"));
		Assert.Equal("Back", Load(eLanguage.JA_JP, Table, "BACK"));
		Assert.Equal("D'accord", Load(eLanguage.FR_FR, Table, "OK"));
		Assert.Equal("NO_SUCH_KEY", Localisation.Get("NO_SUCH_KEY"));
		// The '#' row's English text is note, so getting back the key itself shows that the row
		// was skipped.
		Assert.Equal("#", Localisation.Get("#"));
	}

	/// <summary>The keys the code looks up, and the triggers' prompts, which the trigger tip looks up.</summary>
	[Fact]
	public void EveryKeyTheGameAsksForIsInTheShippedTable()
	{
		string src = Path.Combine(TestFiles.RepoRoot, "src");
		string table = File.ReadAllText(Path.Combine(src, "Data", "Localisation.txt"));
		var keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "Localisation\\.Get\\(\\s*\"(?<k>[A-Za-z0-9_]+)\"\\s*\\)|(?:Accept|Triangle)Key \\{ get \\{ return \"(?<k>[A-Za-z0-9_]+)\";").Select(m => m.Groups["k"].Value))
			.Distinct().ToList();
		Assert.NotEmpty(keys);

		// Every text is marked so that a text equal to its key still shows it was found.
		int header = table.IndexOf('\n');
		// Each body tab becomes a tab plus '>', so a row OK\tOK yields >OK while a missing key
		// returns bare OK.
		Load(eLanguage.EN_US, table.Substring(0, header) + table.Substring(header).Replace("\t", "\t>"), "OK");
		Assert.Equal(new string[0], keys.Where(k => !Localisation.Get(k).StartsWith(">")).ToArray());
	}
}
