/*
 * Declares two option sets: camera movement kinds and fade directions toward zero or one.
 */
using UnityEngine;

namespace CutSceneOps
{
	public enum eCamMoveType
	{
		Move,
		Target,
		MoveAndLook,
	}

	public enum eFadeType
	{
		ToZero,
		ToOne,
	}
}
