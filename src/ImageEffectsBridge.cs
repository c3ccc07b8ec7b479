/*
 * Caches the camera and switches on the edge-detection and ambient-occlusion components, which
 * must sit on the same object.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ImageEffectsBridge : MonoBehaviour
{
	private Camera _camera;

	private void Awake ()
	{
		_camera = GetComponent<Camera> ();
		GetComponent<EdgeDetectEffectNormalsPS4>().enabled = true;
		GetComponent<ScreenSpaceAmbientOcclusionPC>().enabled = true;
	}

	public void SetVignette (bool value)
	{
	}
}
