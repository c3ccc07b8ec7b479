/*
 * Serializable island save record: a seed, arrays of per-hex positions, types, rotations, axial
 * coordinates, cap links and room states, cap transforms and types, and a few single values.
 */
using System;

[Serializable]
public class SaveDataIsland
{
    public int Seed;
    public SaveDataVector3[] HexPositions;
    public int[] HexTypes;
    public int[] HexRotations;
    public SaveDataVector2[] AxialPositions;
    public int[][] CapIndices;
    public int[][] LinkedCapIndices;
    public bool[][] LinkedHexes;
    public eRoomState[] RoomState;
    public SaveDataVector3[] CapPositions;
    public SaveDataVector3[] CapRotations;
    public int[] CapTypes;
    public int FruitInBin;
    public int EmbarkCapIndex;
    public SaveDataVector2 TargetHex;
}
