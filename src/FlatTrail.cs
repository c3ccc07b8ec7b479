using UnityEngine;

/// <summary>
/// A flat strip laid on the ground between StartPos and EndPos (both in this object's local
/// space), drawn with the Strip quad. Recreate re-lays it after the ends move.
/// </summary>
public class FlatTrail : MonoBehaviour
{
	public GameObject Strip;
	public float Width = 1f;
	public Vector2 TextureRatio = Vector2.one;

	public Vector3 StartPos { get; set; }
	public Vector3 EndPos { get; set; }

	public void Recreate()
	{
		Vector3 start = transform.TransformPoint(StartPos);
		Vector3 end = transform.TransformPoint(EndPos);
		U.StretchQuad(Strip, Strip.GetComponent<Renderer>().material, TextureRatio, start, end, Width);
	}
}
