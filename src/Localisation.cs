using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Game text by key, in the chosen language. Load reads a tab-separated table: the first line
/// names the columns (KEY, then one column per language, named as eLanguage), each further line
/// is a key and its text in each language. Lines starting with '#' are notes and are skipped.
/// A language with no column of its own reads the EN_US column.
/// </summary>
public static class Localisation
{
    /// <summary>
    /// The language Load takes its column from; set it before loading.
    /// </summary>
    public static eLanguage Language = eLanguage.EN_US;

    /// <summary>
    /// The culture for formatting numbers in each language, indexed by (int)eLanguage.
    /// </summary>
    public static readonly CultureInfo[] LookUpCulture = MakeCultures();

    static Dictionary<string, string> _text = new Dictionary<string, string>();

    public static void Load(TextAsset file)
    {
        _text.Clear();
        string[] lines = file.text.Split('\n');
        string[] header = lines[0].TrimEnd('\r').Split('\t');
        int column = System.Array.IndexOf(header, Language.ToString());
        if (column < 1)
        {
            column = System.Array.IndexOf(header, eLanguage.EN_US.ToString());
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#') continue;
            string[] cells = line.Split('\t');
            _text[cells[0]] = cells[column];
        }
    }

    /// <summary>
    /// The text for key in the loaded language; a key with no entry is returned as it is.
    /// </summary>
    public static string Get(string key)
    {
        string text;
        if (_text.TryGetValue(key, out text)) return text;
        return key;
    }

    static CultureInfo[] MakeCultures()
    {
        eLanguage[] languages = (eLanguage[])System.Enum.GetValues(typeof(eLanguage));
        int max = 0;
        foreach (eLanguage language in languages)
        {
            max = Mathf.Max(max, (int)language);
        }
        CultureInfo[] cultures = new CultureInfo[max + 1];
        foreach (eLanguage language in languages)
        {
            cultures[(int)language] = CultureInfo.GetCultureInfo(CultureName(language));
        }
        return cultures;
    }

    static string CultureName(eLanguage language)
    {
        switch (language)
        {
            case eLanguage.EN: return "en";
            case eLanguage.DE_DE: return "de-DE";
            case eLanguage.ES_ES: return "es-ES";
            case eLanguage.ES_LA: return "es-419";
            case eLanguage.FR_FR: return "fr-FR";
            case eLanguage.IT_IT: return "it-IT";
            case eLanguage.JA_JP: return "ja-JP";
            case eLanguage.KO_KR: return "ko-KR";
            case eLanguage.PL_PL: return "pl-PL";
            case eLanguage.PT_BR: return "pt-BR";
            case eLanguage.PT_PT: return "pt-PT";
            case eLanguage.RU_RU: return "ru-RU";
            case eLanguage.ZH_CH: return "zh-CN";
            case eLanguage.ZH_TW: return "zh-TW";
            default: return "en-US";
        }
    }
}
