using UnityEngine;

/// <summary>
/// Makes a HUD icon jump in size and bounce back, when something arrives at it.
/// </summary>
public class SpriteBounce : MonoBehaviour
{
	public float BounceScale = 1.3f;
	public float BounceTime = 0.4f;

	private Vector3 _baseScale;
	private Tween _tween;

	void Awake()
	{
		_baseScale = transform.localScale;
	}

	public void Trigger()
	{
		_tween = new Tween(BounceScale, 1, BounceTime, Tween.BounceEaseOut);
	}

	void Update()
	{
		if (_tween == null)
		{
			return;
		}

		_tween.Update(Time.deltaTime);
		transform.localScale = _baseScale * _tween.Value;
		if (_tween.IsFinished())
		{
			_tween = null;
		}
	}
}
