using System.Threading;
using System.Windows.Forms.Design;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// Task message ToolStripDisplay.
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
	public class ToolStripTaskMessageDisplay : System.Windows.Forms.ToolStripStatusLabel, ITaskMessage
	{
		/// <summary>
		/// User interface context.
		/// </summary>
		private SynchronizationContext userInterfaceContext;

		/// <summary>
		/// Message.
		/// </summary>
		private string message;
	
		/// <summary>
		/// Constructor
		/// </summary>
		public ToolStripTaskMessageDisplay()
		{
			// The context is captured at construction, so the label must be created on the UI
			// thread for Send to work.
			userInterfaceContext = SynchronizationContext.Current;
		}
	  
		/// <summary>
		/// Message property.
		/// </summary>
		public string Message
		{
			get
			{
				return this.Text;
			}
			set
			{
				// The value goes in a field for the delegate to read. Send blocks, so Text is
				// updated before the setter returns. The getter reads Text, not the field.
				message = value;
				SetText();
			}
		}

		/// <summary>
		/// Set the message text to the control.
		/// </summary>
		private void SetText()
		{
			userInterfaceContext.Send(delegate(object state) { this.Text = message; }, null);
		}
	}
}
