// Stand-in for TouchBendingPlayerListener, the actor part of a bought Unity grass-bending asset: grass
// is not simulated, so being told that the actor moved changes nothing.
using UnityEngine;

public class TouchBendingPlayerListener : MonoBehaviour
{
	public void CallAfterMoved()
	{
	}
}
