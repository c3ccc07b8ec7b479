/*
 * A serializable record of a room's axial coordinates, rotation and name, whose text form shows
 * only the coordinates.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomDescription {
	public int AxialX;
	public int AxialY;
	public float Rotation;
	public string Name = string.Empty;
	public RoomDescription() : base() {
	}
	public override string ToString() {
		return "X: " + this.AxialX + " Y: " + this.AxialY;
	}
}
