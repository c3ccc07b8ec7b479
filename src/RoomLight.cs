/*
 * Fades the light up at nightfall and down at daybreak, and switches it off once both its
 * intensity and its target are zero.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class RoomLight : MonoBehaviour
{
	public MeshFilter Mesh;
	
	Light _light;
	
	float _intensityTarget;
	
	public bool NightOnly = true;
	
	
	public void Awake()
	{
		_light = GetComponent<Light>();
	}
	
	void Update()
	{
		if (_light.intensity == 0 && _intensityTarget == 0)
		{
			if (_light.enabled)
				_light.enabled = false;
		}
		else if(_intensityTarget > 0 && !_light.enabled)
			_light.enabled = true;
		
		
		// Lerp by deltaTime closes roughly that fraction of the remaining gap each frame, for
		// example about a sixtieth at 60 fps.
		if (NightOnly && _light.intensity != _intensityTarget)
			_light.intensity = Mathf.Lerp(_light.intensity, _intensityTarget, Time.deltaTime);
		
	}

	internal void OnDayBreak()
	{
		if (NightOnly)
		_intensityTarget = 0;
	}

	internal void OnNightfall()
	{
		if(NightOnly)
		_intensityTarget = 1;
	}
}
