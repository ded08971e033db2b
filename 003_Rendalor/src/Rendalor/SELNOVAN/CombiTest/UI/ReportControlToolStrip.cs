using System.Windows.Forms;
using System;
using System.Drawing;
using System.Threading;
using Rendalor.SELNOVAN.CombiTest.UI.Properties;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// Report buttons to load report databases and view reports.
	/// </summary>
	public class ReportControlToolStrip : ToolStrip, IReportControlPanel
	{
		/// <summary>
		/// User interface context.
		/// </summary>
		private SynchronizationContext userInterfaceContext;

		/// <summary>
		/// View last report database button.
		/// </summary>
		private ToolStripButton viewLastReportToolStripButton;

		/// <summary>
		/// View report database button.
		/// </summary>
		private ToolStripButton viewReportDatabaseToolStripButton;

		/// <summary>
		/// View report options button.
		/// </summary>
		private ToolStripButton viewReportOptionsButton;

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public ReportControlToolStrip()
		{
			// The context is captured at construction, so the strip must be created on the UI
			// thread. Otherwise Current may be null and PanelState would fail.
			userInterfaceContext = SynchronizationContext.Current;
			InitializeComponents();
		}

		#endregion

		#region Events

		/// <summary>
		/// View report database event.
		/// </summary>
		public event EventHandler ViewReportDatabase;

		/// <summary>
		/// View latest report event.
		/// </summary>
		public event EventHandler ViewLatestReport;

		/// <summary>
		/// View report options event.
		/// </summary>
		public event EventHandler ViewReportOptions;

		#endregion

		#region Public Methods

		/// <summary>
		/// Set panel state.
		/// </summary>
		/// <param name="state">Panel state.</param>
		public void PanelState(bool state)
		{
			// Send blocks the caller until the UI thread has applied Enabled. A worker thread can
			// call this and know the state is set when it returns.
			userInterfaceContext.Send((e) => this.Enabled = state, null);
		}

		/// <summary>
		/// Raises the view report database event.
		/// </summary>
		protected void OnViewReportDatabase()
		{
			// Subscribers run synchronously on the thread that raised the click, which is the UI
			// thread.
			OnButtonPressed(ViewReportDatabase);
		}

		/// <summary>
		/// Raises the view latest report event.
		/// </summary>
		protected void OnViewLastReport()
		{
			OnButtonPressed(ViewLatestReport);
		}

		/// <summary>
		/// Raises the view report options event.
		/// </summary>
		protected void OnViewReportOptions()
		{
			OnButtonPressed(ViewReportOptions);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Initialize componenents.
		/// </summary>
		private void InitializeComponents()
		{
			viewReportDatabaseToolStripButton = new ToolStripButton();
			viewLastReportToolStripButton = new ToolStripButton();
			viewReportOptionsButton = new ToolStripButton();

			this.Dock = DockStyle.None;
			this.Font = new Font("Tahoma", 8.25F);
			// The order here sets the left-to-right order of the buttons: Reports, View Latest
			// Report, Options.
			this.Items.AddRange(new ToolStripItem[] { viewReportDatabaseToolStripButton, viewLastReportToolStripButton, viewReportOptionsButton });
			this.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.Location = new Point(234, 59);
			this.Name = "reportToolStrip";
			this.Size = new Size(497, 34);
			this.TabIndex = 5;
			this.Text = "toolStrip1";
			
			viewReportDatabaseToolStripButton.Image = Resources.Book_StackOfReportsHS;
			viewReportDatabaseToolStripButton.ImageTransparentColor = Color.Magenta;
			viewReportDatabaseToolStripButton.Name = "viewReportDatabaseToolStripButton";
			viewReportDatabaseToolStripButton.Size = new Size(65, 22);
			viewReportDatabaseToolStripButton.Text = "Reports";
			// Click handlers are attached only here. InitializeComponents must run once, or each
			// click would raise its event more than once.
			viewReportDatabaseToolStripButton.Click += new EventHandler(ViewReportDatabaseToolStripButton_Click);
			
			viewLastReportToolStripButton.Image = Resources.book_reportHS;
			viewLastReportToolStripButton.ImageTransparentColor = Color.Magenta;
			viewLastReportToolStripButton.Name = "viewLastReportToolStripButton";
			viewLastReportToolStripButton.Size = new Size(118, 22);
			viewLastReportToolStripButton.Text = "View Latest Report";
			viewLastReportToolStripButton.ToolTipText = "View latest report";
			viewLastReportToolStripButton.Click += new EventHandler(ViewLastReportToolStripButton_Click);

			viewReportOptionsButton.ImageTransparentColor = Color.Magenta;
			viewReportOptionsButton.Name = "viewReportOptionsToolStripButton";
			viewReportOptionsButton.Size = new Size(118, 22);
			viewReportOptionsButton.Text = "Options";
			viewReportOptionsButton.ToolTipText = "View report options";
			viewReportOptionsButton.Click += new EventHandler(ViewReportOptionsToolStripButton_Click);
		}

		/// <summary>
		/// Event invoke.
		/// </summary>
		/// <param name="eventHandler">Event handler.</param>
		private void OnButtonPressed(EventHandler eventHandler)
		{
			// With no subscribers, a click does nothing.
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// View latest report.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void ViewLastReportToolStripButton_Click(object sender, EventArgs e)
		{
			OnViewLastReport();
		}

		/// <summary>
		/// View report database.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void ViewReportDatabaseToolStripButton_Click(object sender, EventArgs e)
		{
			OnViewReportDatabase();
		}

		/// <summary>
		/// View report options.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void ViewReportOptionsToolStripButton_Click(object sender, EventArgs e)
		{
			OnViewReportOptions();
		}

		#endregion
	}
}
