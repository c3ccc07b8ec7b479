// Stand-in for the camera anti-aliasing image effect (UnityStandardAssets.ImageEffects.AntialiasingPC): keeps its
// method; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class AntialiasingPC : MonoBehaviour
	{
		public AAMode mode = AAMode.FXAA2;
	}
}
