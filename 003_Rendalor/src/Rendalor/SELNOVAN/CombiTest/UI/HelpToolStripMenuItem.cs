using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// The help drop down menu system.
	/// </summary>
	public class HelpToolStripMenuItem : ToolStripMenuItem, IHelpMenuLaunchManual
	{
		/// <summary>
		/// The manual that has been selected.
		/// </summary>
		private string manualSelected;

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="plugIns">The plug-ins to use.</param>
		public HelpToolStripMenuItem(ReadOnlyCollection<string> plugIns)
		{
			this.Text = "Plug-in Manuals";
			CreateMenus(plugIns);
		}

		#endregion

		#region Events
		
		/// <summary>
		/// Event to handle menu item click for help.
		/// </summary>
		public event EventHandler LaunchManual;

		#endregion

		#region Properties

		/// <summary>
		/// The manual that was selected.
		/// </summary>
		public string ManualSelected
		{
			get { return manualSelected; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Create the menus to display.
		/// </summary>
		/// <param name="plugIns">The plug-ins to use.</param>
		private void CreateMenus(ReadOnlyCollection<string> plugIns)
		{
			// One submenu item is made per plug-in string, in collection order. An empty
			// collection gives an empty drop-down, and duplicate strings give items reporting the
			// same ManualSelected.
			foreach (string plugIn in plugIns)
			{
				ToolStripMenuItem menu = new ToolStripMenuItem(plugIn);
				menu.Click += new EventHandler(HelpMenuItem_Click);
				this.DropDownItems.Add(menu);
			}
		}

		/// <summary>
		/// Capture help sub menu item being clicked.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void HelpMenuItem_Click(object sender, EventArgs e)
		{
			// The text is stored before the event is raised so handlers can read ManualSelected.
			// The sender is always an item made in CreateMenus.
			manualSelected = (sender as ToolStripMenuItem).Text;
			OnHelpMenuItemClick();
		}

		/// <summary>
		/// Raise help menu item being clicked.
		/// </summary>
		private void OnHelpMenuItemClick()
		{
			// Copying the handler to a local keeps an unsubscription between the check and the
			// call from nulling it.
			EventHandler handler = LaunchManual;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
