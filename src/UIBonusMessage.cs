/*
 * Shows bonus messages one at a time in a slide-in panel and queues any that arrive while it is on
 * screen. _seconds is -1 when idle and otherwise counts down the display time. After sliding off,
 * _moveOffTimeOut holds further work for one second. Pause freezes all timing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBonusMessage : MonoBehaviour
{
	public UISlideIn SlideIn;
	public dfLabel Title;
	public dfLabel Desc;

	private float _moveOffTimeOut;
	private List<Tuple<string, string>> _noticeStack = new List<Tuple<string, string>>();
	public float DisplayDuration = 3.0f;

	private float _seconds = -1.0f;

	public bool Pause
	{
		get;
		set;
	}

	public bool IsOn
	{
		get
		{
			return _seconds != -1.0f;
		}
	}

	/// <summary>
	/// A message is shown at once only if the panel is off screen or inactive. Otherwise it joins
	/// the end of the queue.
	/// </summary>
	public void TriggerBonusMessage(string title, string desc)
	{
		if (SlideIn.IsOffScreen || SlideIn.gameObject.activeSelf == false)
		{
			Title.Text = title;
			Desc.Text = desc;
			_seconds = DisplayDuration;

			SlideIn.MoveOnScreen();
		}
		else
		{
			_noticeStack.Add(new Tuple<string, string>(title, desc));
		}
	}

	public void ManualUpdate()
	{
		if (Pause)
		{
			return;
		}

		// -1 marks "no wait pending". While the slide-off wait is above 0, nothing else happens
		// this frame.
		if (_moveOffTimeOut > 0.0f && _moveOffTimeOut != -1.0f)
		{
			// Wait until the move off tween finishes before doing anything else
			_moveOffTimeOut -= Time.deltaTime;
			return;
		}
		_moveOffTimeOut = -1.0f;

		// When idle, the oldest queued message is taken first. If the panel is still not off
		// screen, TriggerBonusMessage puts it back at the end of the queue.
		if (_seconds == -1.0f)
		{
			if (_noticeStack.Count > 0)
			{
				var first = _noticeStack[0];
				string title = first.Item1;
				string desc = first.Item2;

				_noticeStack.RemoveAt(0);

				TriggerBonusMessage(title, desc);
			}

			return;
		}

		_seconds -= Time.deltaTime;

		// When time runs out, the panel slides off and a one-second wait starts before the next
		// queued message.
		if (_seconds < 0.0)
		{
			_moveOffTimeOut = 1.0f;
			_seconds = -1.0f;

			SlideIn.MoveOffScreen();
			return;
		}
	}
}
