/*
 * Repeats a held button's action. A press fires it once at once. Holding fires it again every 0.2
 * seconds of real time until ten calls have been made, then on every frame. Releasing resets the
 * count and calls OnSet on the assigned player base.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class ButtonPress : MonoBehaviour
{
	float nextTime = 0;
	float intervalAction = 0.2f; // アクションインターバル
	int pressCount = 0; // ボタンの押下回数を保持しておく変数
	Action actionHoldPress = null;
	[SerializeField]
	private UserPlayerBase mPlayerBase = null;

	bool pressed = false;

	void Update()
	{
		// After ten calls the pacing switches from the interval to once per frame.
		if (pressCount < 10)
		{
			// 前回の継続押下から0.2秒以上経過している場合
			if (pressed && nextTime < Time.realtimeSinceStartup)
			{
				nextTime = Time.realtimeSinceStartup + intervalAction;

				if (actionHoldPress != null)
				{
					actionHoldPress();
					pressCount++;
				}
			}
		}
		else
		{
			if (pressed)
			{
				if (actionHoldPress != null)
				{
					actionHoldPress();
					pressCount++;
				}
			}
		}

	}

	void OnPress(bool pressed)
	{
		this.pressed = pressed;

		if (pressCount > 10)
			nextTime = 0;
		else
			nextTime = Time.realtimeSinceStartup + intervalAction;

		if (pressed)
		{
			if (actionHoldPress != null)
			{
				actionHoldPress();
				pressCount++;
			}
		}

		if (!pressed)
		{
			pressCount = 0;
			mPlayerBase.OnSet();
		}
	}

	// アクション
	public void SetActionHoldPress(Action action)
	{
		actionHoldPress = action;
	}
}
