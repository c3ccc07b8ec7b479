// Stand-in for the ambient-occlusion image effect (UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusionPC):
// a camera component that can be switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenSpaceAmbientOcclusionPC : MonoBehaviour
	{
	}
}
