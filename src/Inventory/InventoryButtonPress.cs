/*
 * Turns a held UI press into repeated calls of a hold action. The action runs once on press, then
 * once every 0.2 seconds of real time until ten calls have run, then once per frame until release.
 * On release, the release action runs and the count resets.
 */
using UnityEngine;

namespace Inventory
{
	[RequireComponent(typeof(UIButton))]
	public class InventoryButtonPress : MonoBehaviour
	{
		private float NextTime = 0.0f;
		private float IntervalAction = 0.2f;//1秒に5回
		private int PressCount = 0;
		private System.Action ActionHoldPress = null;
		private System.Action ActionReleased = null;
		private bool Pressed = false;

		private void Update()
		{
			// Below ten calls, repeats wait for NextTime. From the tenth call on, the hold action
			// fires every frame, so the repeats speed up after about 1.8 seconds of holding.
			if( 10 > PressCount )
			{
				if (true == Pressed &&
				   NextTime < Time.realtimeSinceStartup)
				{
					NextTime = Time.realtimeSinceStartup + IntervalAction;
					if (null != ActionHoldPress)
					{
						ActionHoldPress();
						PressCount++;
					}
				}
			}
			else
			{
				if (true == Pressed)
				{
					if (null != ActionHoldPress)
					{
						ActionHoldPress();
						PressCount++;
					}
				}
			}
		}

		private void OnPress(bool _pressed)
		{
			Pressed = _pressed;
			if( 10 < PressCount )
			{
				NextTime = 0;
			}
			else
			{
				NextTime = Time.realtimeSinceStartup + IntervalAction;
			}

			if( true == Pressed )
			{
				if( null != ActionHoldPress )
				{
					ActionHoldPress();
					PressCount++;
				}
			}
			if( false == Pressed )
			{
				ActionReleased();
				PressCount = 0;
			}
		}

		public void SetActionHoldPress(System.Action _action)
		{
			ActionHoldPress = _action;
		}

		public void SetActionReleased(System.Action _action)
		{
			ActionReleased = _action;
		}
	}
}
