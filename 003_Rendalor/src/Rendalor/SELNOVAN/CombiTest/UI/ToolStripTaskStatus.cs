using System.Windows.Forms;
using System.Windows.Forms.Design;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// A ToolStripItem that allows the status to be seen by the user through the use
	/// of images shown on a datagridview control.
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
	public class ToolStripTaskStatus : ToolStripControlHost, ITaskStatus
	{
		/// <summary>
		/// Task status.
		/// </summary>
		private TaskStatus taskStatus;

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public ToolStripTaskStatus()
			: base(new TaskStatus())
		{
			// The base constructor hosts the new TaskStatus. It is cast back here to keep a typed
			// reference, and the cast never yields null.
			taskStatus = this.Control as TaskStatus;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Task Status property.
		/// </summary>
		public StatusType Status
		{
			get
			{
				// This only passes the value to the hosted control. It does no marshalling to the
				// UI thread.
				return taskStatus.Status;
			}

			set
			{
				taskStatus.Status = value;
			}
		}

		#endregion
	}
}
