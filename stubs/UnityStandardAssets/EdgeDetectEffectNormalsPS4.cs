// Stand-in for the edge-outline camera image effect EdgeDetectEffectNormalsPS4 (a variant of Unity Standard Assets'
// edge detection, which src/ uses from the global namespace): keeps its settings; nothing is drawn.
using UnityEngine;

public class EdgeDetectEffectNormalsPS4 : MonoBehaviour
{
	public float sensitivityDepth = 1f;
	public float sampleDist = 1f;
}
