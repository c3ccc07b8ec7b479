/*
 * Flies one pooled resource from origin to destination along a three-point spline, driven by a
 * linear 0-1 tween over the given time. The owner calls Update each frame until IsFinished, then
 * calls OnDelete to switch the resource off.
 */
using UnityEngine;

public class ResourceChannel
{

	eResource _resource;

	private const float SplineMidYPoint = 3.5f;
	private const float SplineDownStep = -0.5f;
	private const float SplineSpreadStep = 0.5f;

	Tween _tween;
	Vector3 _destination;
	Vector3 _dir;
	float _distance;
	GameObject _gameObject;
	Spline _spline;

	float _originalScale = 1.0f;

	public ResourceChannel(eResource resourceType,Vector3 origin, Vector3 destination, float time, int index)
	{
		SimpleResource res = MainScript.Main.Pool.Resource(resourceType,origin);
		res.UseForThrowingInBin();
		_gameObject = res.gameObject;
		_tween = new Tween(0.0f,1.0f,time,Tween.Linear);
		_destination = destination;
		_dir = _destination-origin;
		_distance = _dir.magnitude;
		_dir.Normalize();
		_originalScale = _gameObject.transform.localScale.x;
		Vector3 originSpline = origin+_dir*_distance*0.33333f;
		Vector3 upperSplinePoint = originSpline+new Vector3(0,SplineMidYPoint,0);
		// The index spreads throws made together: down = ceil(index/2) gives 1, 1, 2, 2 for
		// indices 1-4. Each pair of throws therefore rises another 0.5 and steps 0.5 further
		// sideways, with odd and even indices on opposite sides.
		if (index>0)
		{
			Vector3 right = Vector3.Cross(_dir, Vector3.up);
			float down=Mathf.CeilToInt(index/2.0f);
			bool invert = index%2==0;
			if (invert)
			{
				right *= -1;
			}
			upperSplinePoint -= new Vector3(0, SplineDownStep*down, 0) + (right * (down * SplineSpreadStep));
		}
		// _dir is normalized here, so the first control point sits 0.75 units along the path, not
		// at a fraction of it.
		Vector3 spline1 = origin+_dir*0.75f;
		Vector3 spline2 = upperSplinePoint;
		Vector3 spline3 = destination;

		_spline = new Spline(new System.Collections.Generic.List<Vector3>(new Vector3[]{spline1,spline2,spline3}));

	}

	public bool IsFinished
	{
		get{return _tween.IsFinished();}
	}

	public void Update()
	{
		_tween.Update(Time.deltaTime);
		_gameObject.transform.position = _spline.GetPositionOnLine(_tween.Value);

		float toShrink = 1.25f;
		float toGrow = _distance-2.0f;
		float scale = _originalScale;
		// Progress is measured along the straight-line distance. Scale stays at its original value
		// from 1.25 units travelled until 2 units before the end, for example from 1.25 to 8 when
		// the distance is 10.
		float dist = _distance*_tween.Value;
		if (dist <= toShrink)
		{
			scale = U.LerpF(Mathf.Min(dist,toShrink),0.01f,toShrink,0.01f,_originalScale);
		}
		else if (dist >= toGrow)
		{
			scale = U.LerpF(Mathf.Max(dist,toGrow),toGrow,_distance,_originalScale,0.01f);
		}
		_gameObject.transform.localScale = new Vector3(scale,scale,scale);
	}

	public void OnDelete()
	{
		_gameObject.GetComponent<SimpleResource>().TurnOff();
	}



}
