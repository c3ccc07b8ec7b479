/*
 * Shows and hides a spinning "dizzy" object on the brain through a four-step cycle: Off,
 * TurningOn, On and TurningOff. TurnOn and TurnOff each rebuild one shared tween and start or stop
 * the looping daze sound. Update must be called every frame. It applies the tween value as a
 * uniform scale and rotates the object about its up axis in every state except Off. The object is
 * activated in TurnOn and is only deactivated after the shrink tween has finished.
 */
using UnityEngine;

public class DizzyEffect
{
	public enum eState
	{
		Off,
		TurningOn,
		On,
		TurningOff
	}

	public Brain _brain;
	private eState _state;
	private float _angle;
	private	float	_rotateSpeed = 100f;
	private	Tween	_transTween = new Tween(0,0,0);
	
	public DizzyEffect (Brain brain)
	{
		_brain = brain;
		_state = eState.Off;
	}

	public void	TurnOn(float inTime)
	{
		SoundEffectManager.Instance.PlayLoop(eLoopingSound.BossDaze);
		// The tween starts at 0.001 rather than zero so the object never collapses to a zero
		// scale. For example, with inTime 0.5 the scale eases from 0.001 up to 1 over half a
		// second.
		_transTween.Construct(0.001f, 1f, inTime, Tween.EaseInSine);
		_brain.DizzyObject.SetActive(true);
		// The starting scale is applied immediately so the object does not appear at its old size
		// before the first Update.
		_brain.DizzyObject.transform.localScale = Vector3.one * _transTween.Value;
		_state = eState.TurningOn;
	}

	public void	TurnOff(float inTime)
	{
		SoundEffectManager.Instance.StopLoop(eLoopingSound.BossDaze);
		_transTween.Construct(1f, 0.001f, inTime, Tween.EaseOutSine);
		_state = eState.TurningOff;
	}
	
	public void	Update()
	{
		switch (_state)
		{
			case eState.Off:
				break;

					
			case eState.TurningOn: 
				_transTween.Update(Time.deltaTime);
				_brain.DizzyObject.transform.localScale = Vector3.one * _transTween.Value;
				
				if (_transTween.IsFinished())
				{
					_state = eState.On;
				}


				// The object turns 100 degrees per second. At a 0.02 s frame that is 2 degrees.
				// The modulo only matters for frames longer than 3.6 s.
				_angle = Time.deltaTime * _rotateSpeed % 360;
				_brain.DizzyObject.transform.Rotate (Vector3.up, _angle);

				break;

				
			case eState.On: 

				_angle = Time.deltaTime * _rotateSpeed % 360;
				_brain.DizzyObject.transform.Rotate (Vector3.up, _angle);
				break;

			

			case eState.TurningOff: 
				_transTween.Update(Time.deltaTime);
				_brain.DizzyObject.transform.localScale = Vector3.one * _transTween.Value;
				
				if (_transTween.IsFinished())
				{
					// The object is hidden and the state returns to Off only once the shrink ends.
					// Until then it keeps spinning while it shrinks.
					_brain.DizzyObject.SetActive(false);
					_state = eState.Off;
				}
			
				_angle = Time.deltaTime * _rotateSpeed % 360;
				_brain.DizzyObject.transform.Rotate (Vector3.up, _angle);
				break;

		}
	}

}
