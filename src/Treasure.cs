/*
 * A treasure's discovered flag and the sprite names for its outline and fill.
 */
using UnityEngine;

public class Treasure
{
	public Treasure( string outline, string fill ) {
		IconOutline = outline;
		IconFill = fill;
	}
	public bool Discovered { get; set; } 
	public string IconOutline { get; set; }
	public string IconFill { get; set; }
}
