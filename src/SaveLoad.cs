/*
 * Saves game state with BinaryFormatter. Save creates a SaveData stamped with Version, lets
 * MainScript.Main fill it and writes it to save.dat in the persistent data path. Load reads that
 * file back when it exists, and CanContinue only checks that the file is there.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;


/// <summary>
/// Stores a Vector2 as two private floats in a serializable struct, and its implicit operators let
/// Vector2 values convert in and out directly.
/// </summary>
[System.Serializable]
public struct SaveDataVector2 {
    private float x, y;
    public SaveDataVector2 (Vector2 v) {
        x = v.x;
        y = v.y;
    }
    public static implicit operator SaveDataVector2 (Vector2 value) {
        return new SaveDataVector2(value);
    }
    public static implicit operator Vector2 (SaveDataVector2 v) {
        return new Vector2(v.x, v.y);
    }
}


[System.Serializable]
public class SaveData {
    public int Version;
    public SaveDataPlayer Player;
    public SaveDataIsland Island;
    public SaveLoadGameProgression Progression;

    public SaveData(int version)
    {
        Version = version;
    }
}




public static class SaveLoad
{
    static public int Version {get {return 1;}}
    static public string DefaultSavePath { get { return Application.persistentDataPath + "/save.dat"; } }

    static public void Save()
    {

        SaveData SD = new SaveData(Version);
        MainScript.Main.Save(SD);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(DefaultSavePath, FileMode.OpenOrCreate);
        bf.Serialize(file, SD);
        file.Close();
    }


    static public void Load()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // When there is no save file, Load does nothing.
        if (File.Exists(DefaultSavePath))
        {
            FileStream file = File.Open(DefaultSavePath, FileMode.Open);
            SaveData SD = (SaveData) bf.Deserialize(file);
            file.Close();
            MainScript.Main.CameraController.IsoCamera.gameObject.SetActive(true);
        }
    }

    public static bool CanContinue()
    {
        // This checks only that the file exists; its contents and version are not examined.
        return File.Exists(DefaultSavePath);
    }

}
