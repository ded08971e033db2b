using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// A class to handle common UI tasks in one location rather than many
	/// </summary>
	public static class UIHelpers
	{
		/// <summary>
		/// Depending on the RTL or LTR interface, we need different options for the message boxes.
		/// </summary>
		/// <param name="control">- control used to determine the languages direction (LTR|RTL)</param>
		/// <returns>Message box options to display messages in text direction correct for the UI.</returns>
		public static MessageBoxOptions MsgBoxOptions(Control control)
		{
			// Only an explicit Yes switches to right-aligned, right-to-left reading; Inherit is
			// treated as left-to-right.
			if (control.RightToLeft == RightToLeft.Yes)
			{
				return MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
			}

			// Zero means no options, giving normal left-to-right message boxes.
			return 0;
		}
	}
}
