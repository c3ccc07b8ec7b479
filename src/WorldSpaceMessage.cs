using UnityEngine;

/// <summary>
/// A prompt in the world that grows in over appearTime seconds on TurnOn and shrinks away on
/// TurnOff. Its owner calls Update every frame.
/// </summary>
public class WorldSpaceMessage
{
	private GameObject _prompt;
	private float _appearTime;
	private Vector3 _scale;
	private Tween _tween = new Tween(0, 0, 0);
	private bool _on;

	public WorldSpaceMessage(GameObject prompt, float appearTime)
	{
		_prompt = prompt;
		_appearTime = appearTime;
		_scale = prompt.transform.localScale;
		_prompt.SetActive(false);
	}

	public void TurnOn()
	{
		_on = true;
		_prompt.SetActive(true);
		_tween = new Tween(_tween.Value, 1, _appearTime * (1 - _tween.Value), Tween.EaseOutCirc);
	}

	public void TurnOff()
	{
		_on = false;
		_tween = new Tween(_tween.Value, 0, _appearTime * _tween.Value, Tween.EaseInCirc);
	}

	public void Update()
	{
		if (!_prompt.activeSelf)
		{
			return;
		}

		_tween.Update(Time.deltaTime);
		_prompt.transform.localScale = _scale * _tween.Value;
		if (!_on && _tween.IsFinished())
		{
			_prompt.SetActive(false);
		}
	}
}
