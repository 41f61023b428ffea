/*
 * Shows a one-button dialog with the message followed by a before >> after line; the button closes
 * the dialog, then runs the optional callback.
 */
using System;

namespace Popups
{
	public static class GeneralPopup
	{
		public static void ValueBeforeAfter<T>(string message, T before, T after, Action onOkButton = null)
		{
			
			var str = string.Format("{0} >> {1}", before, after);
			
			var dialog = SimpleDialogManager.Instance;
			

			dialog.PopUp(DialogParam.BUTTON_NUM.ONE, message + "\n\n" + str, () =>
			{
				dialog.Exit();

				if (onOkButton != null)
					onOkButton();
			});

		}
	}
}
