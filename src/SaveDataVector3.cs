using UnityEngine;

/// <summary>
/// A Vector3 that BinaryFormatter can write, converting to and from Vector3 either way.
/// </summary>
[System.Serializable]
public struct SaveDataVector3 {
    private float x, y, z;
    public SaveDataVector3 (Vector3 v) {
        x = v.x;
        y = v.y;
        z = v.z;
    }
    public static implicit operator SaveDataVector3 (Vector3 value) {
        return new SaveDataVector3(value);
    }
    public static implicit operator Vector3 (SaveDataVector3 v) {
        return new Vector3(v.x, v.y, v.z);
    }
}
