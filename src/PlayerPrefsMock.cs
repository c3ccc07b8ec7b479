/*
 * Keeps string, int and float settings in static dictionaries and saves them to one file under the
 * persistent data path. Save turns the data into three bracketed text lines, encrypts the UTF-8
 * bytes with SimpleAES and writes them as Base64. Load runs the same chain backwards and replaces
 * the data held in memory. PlayerPrefsData owns both the text format and its parser.
 */
using System;
using UnityEngine;
using System.IO;

using System.Collections.Generic;

using System.Text;

public class PlayerPrefsMock
 : MonoBehaviour
{
    private const string SaveFileName = "progress.sav";

	#region Data

    /// <summary>
    /// One store is shared by every static method, and Clear swaps in a fresh instance rather than
    /// emptying the dictionaries.
    /// </summary>
    private static PlayerPrefsData Data = new PlayerPrefsData();

    #endregion

    #region Static methods

    public static void Clear()
    {
        Data = new PlayerPrefsData();
    }

    public static void SetString(string key, string value)
    {
        // Setting an existing key overwrites it, and because each type has its own dictionary, one
        // key can hold a value of each type.
        Data.StringDict[key] = value;
    }

    public static void SetInt(string key, int value)
    {
        Data.IntDict[key] = value;
    }

    public static void SetFloat(string key, float value)
    {
        Data.FloatDict[key] = value;
    }

    /// <summary>
    /// The getters index the dictionary directly, so a missing key throws KeyNotFoundException;
    /// check HasKey first.
    /// </summary>
    public static string GetString(string key)
    {
        return Data.StringDict[key];
    }

    public static int GetInt(string key)
    {
        return Data.IntDict[key];
    }

    public static float GetFloat(string key)
    {
        return Data.FloatDict[key];
    }

    public static void Save()
    {
        SimpleAES aes = new SimpleAES();

        Debug.Log(Application.persistentDataPath);

        File.WriteAllText(Path.Combine(Application.persistentDataPath, SaveFileName), System.Convert.ToBase64String(aes.Encrypt(ToByteArray())));
    }

    public static void Load()
    {
        Debug.Log(File.Exists(Path.Combine(Application.persistentDataPath, SaveFileName)));

        try
        {
            SimpleAES aes = new SimpleAES();
            // A missing file leaves the current data untouched, and any failure in reading, Base64
            // decoding, decrypting or parsing is caught and only logged.
            if(File.Exists(Path.Combine(Application.persistentDataPath, SaveFileName)))
            {
                var content = File.ReadAllText(Path.Combine(Application.persistentDataPath, SaveFileName));
                var base64 = Convert.FromBase64String(content);
                var data = aes.Decrypt(base64);
                // Parsing clears all three dictionaries first, so a failure partway through leaves
                // them empty or only partly filled.
                FromByteArray(data);
            }
        }
        catch
        {
            Debug.Log("Failed to load");
        }
    }

    public static bool HasKey(string key)
    {
        return Data.IntDict.ContainsKey(key) || Data.StringDict.ContainsKey(key) || Data.FloatDict.ContainsKey(key);
    }
    #endregion
    public static byte[] ToByteArray()
    {
        return System.Text.Encoding.UTF8.GetBytes(Data.SerializeToString());
    }
    public static void FromByteArray(byte[] bytes)
    {
        Data.DeserializeFromString(System.Text.Encoding.UTF8.GetString(bytes));
    }
    #region DebugTools

    /// <summary>
    /// Sends the current data through the text format and back, then logs True when the second
    /// string matches the first.
    /// </summary>
    static internal void DebugTestSerialize()
    {
        string s = Data.SerializeToString();
        Debug.Log(s);
        Data.DeserializeFromString(s);
        string s1 = Data.SerializeToString();
        Debug.Log(s1);
        Debug.Log((s == s1).ToString());
    }
    #endregion

}

[Serializable]
public class PlayerPrefsData
{
    public Dictionary<string, string> StringDict = new Dictionary<string, string>();
    public Dictionary<string, int> IntDict = new Dictionary<string, int>();
    public Dictionary<string, float> FloatDict = new Dictionary<string, float>();

    private enum eParseState
    {
        ExpectOpeningBracket,
        
    }


    /// <summary>
    /// The output is three newline-terminated lines (strings, ints, floats), each a run of
    /// [key:value] pairs such as [lang:en][mode:2]. Keys and values must not contain brackets or
    /// newlines, because Tokenize drops '[' and cuts tokens at ']'.
    /// </summary>
    public string SerializeToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string key in StringDict.Keys)
        {
            string k = key;
            string value = StringDict[k];

            sb.AppendFormat("[{0}:{1}]", k, value);
        }
        sb.Append("\n");

        foreach (string key in IntDict.Keys)
        {
            string k = key;
            int value = IntDict[k];

            sb.AppendFormat("[{0}:{1}]", k, value);
        }
        sb.Append("\n");

        foreach (string key in FloatDict.Keys)
        {
            string k = key;
            float value = FloatDict[k];

            sb.AppendFormat("[{0}:{1}]", k, value);
        }
        sb.Append("\n");

        return sb.ToString();
    }

    internal void DeserializeFromString(string data)
    {
        StringDict.Clear();
        IntDict.Clear();
        FloatDict.Clear();
        // The trailing newline yields a fourth, empty part, and only parts 0 to 2 are read.
        var list = data.Split(new char[] { '\n' }, System.StringSplitOptions.None);

        var tokens = Tokenize(list[0]);

        for (int i = 0; i < tokens.Count; i++)
        {
            // Splitting at the first colon only lets string values contain colons, so [k:a:b]
            // gives key k and value a:b.
            var keyValue = tokens[i].Split(new char[] { ':' }, 2);
            Debug.Log(keyValue);
            StringDict.Add(keyValue[0], keyValue[1]);
        }

        var tokens1 = Tokenize(list[1]);

        for (int i = 0; i < tokens1.Count; i++)
        {
            // Numeric entries are split at every colon, so their keys must not contain one.
            var keyValue = tokens1[i].Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            IntDict.Add(keyValue[0], int.Parse(keyValue[1]));
        }

        var tokens2 = Tokenize(list[2]);

        for (int i = 0; i < tokens2.Count; i++)
        {
            var keyValue = tokens2[i].Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            FloatDict.Add(keyValue[0], float.Parse(keyValue[1]));
        }
    }

    private List<string> Tokenize(string p)
    {
        List<string> strings = new List<string>();
        p = p.Trim();
        StringBuilder sb = new StringBuilder();
        // Starting at 1 skips the opening '[', and each ']' closes a token, so [a:1][b:2] yields
        // a:1 and b:2 while an empty line yields none.
        for (int i = 1; i < p.Length; i++)
        {
            if (p[i] == ']')
            {
                strings.Add(sb.ToString());
                sb = new StringBuilder();
            }
            else if (p[i] == '[')
            {
            }
            else
            {
                sb.Append(p[i]);
            }
        }
        return strings;
    }

}
