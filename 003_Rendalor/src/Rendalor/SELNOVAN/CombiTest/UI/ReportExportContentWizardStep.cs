using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.ReportExport;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// Settings control for options wizard.
	/// </summary>
	public class ReportExportContentWizardStep : UserControl, IReportExportWizardControl
	{
		/// <summary>
		/// Report configuration.
		/// </summary>
		private ReportExportConfiguration reportExportConfiguration;

		/// <summary>
		/// Can show this wizard.
		/// </summary>
		private bool canShow;

		/// <summary>
		/// Designer components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Tab control holding the export settings pages.
		/// </summary>
		private TabControl tabControl;

		#region Initialization
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public ReportExportContentWizardStep()
		{
			InitializeComponent();
		}

		#endregion

		#region IReportExportWizardControl Properties

		/// <summary>
		/// Title.
		/// </summary>
		public string Title
		{
			get { return "Define the content of the reports."; }
		}
		
		/// <summary>
		/// Back button visible.
		/// </summary>
		public bool CanMoveBack
		{
			get { return true; }
		}

		/// <summary>
		/// Whether step can be shown.
		/// </summary>
		public bool CanShow
		{
			get { return canShow; }
		}

		/// <summary>
		/// Next button visible.
		/// </summary>
		public bool CanMoveNext
		{
			get { return true; }
		}

		/// <summary>
		/// Last error.
		/// </summary>
		public string LastError
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// User Control for the step.
		/// </summary>
		public UserControl Control
		{
			get 
			{ 
				// Until Configure adds at least one tab, including before the first Configure,
				// there is no control to show and null is returned.
				if (tabControl.TabPages.Count == 0)
				{
					return null;
				}

				return this; 
			}
		}

		/// <summary>
		/// Report export configuration.
		/// </summary>
		public ReportExportConfiguration Configuration
		{
			get { return reportExportConfiguration; }

			set
			{
				reportExportConfiguration = value;
			}
		}

		/// <summary>
		/// Whether the wizard shows a containing box around the display area.
		/// </summary>
		public bool ShowContainingBorder
		{
			get { return false; }
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Configure.
		/// </summary>
		public void Configure()
		{
			// Pages from an earlier Configure are removed, so running it again does not duplicate
			// tabs.
			tabControl.TabPages.Clear();
			canShow = false;

			foreach (var exportSetting in reportExportConfiguration.ExportSettings)
			{
				// Entries with a null setting or a null UserControl get no tab.
				if (exportSetting.Value != null)
				{
					if (exportSetting.Value.UserControl != null)
					{
						TabPage tabPage = new TabPage(exportSetting.Value.Title);
						// Fill makes the settings control take the whole tab page. Adding it to
						// the new page moves it off any page it was on before.
						exportSetting.Value.UserControl.Dock = DockStyle.Fill;
						tabPage.Controls.Add(exportSetting.Value.UserControl);
						tabControl.TabPages.Add(tabPage);
					}
				}
			}

			// The step can be shown only with at least one tab. Selecting the first tab makes the
			// step open on it.
			if (tabControl.TabPages.Count != 0)
			{
				tabControl.SelectTab(0);
				canShow = true;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">True if managed then dispose else only framework.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize components.
		/// </summary>
		private void InitializeComponent()
		{
			tabControl = new TabControl();
			this.SuspendLayout();

			tabControl.Dock = DockStyle.Fill;
			tabControl.Location = new Point(0, 0);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new Size(640, 340);
			tabControl.TabIndex = 0;

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(tabControl);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ReportExportContentWizardStep";
			this.Size = new Size(640, 340);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
