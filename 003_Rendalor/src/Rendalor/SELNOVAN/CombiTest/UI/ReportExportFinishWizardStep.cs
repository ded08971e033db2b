using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.ReportExport;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// Finish control for export wizard.
	/// </summary>
	public class ReportExportFinishWizardStep : UserControl, IReportExportWizardControl
	{
		/// <summary>
		/// Designer components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Show report check box.
		/// </summary>
		private CheckBox checkBoxShowReport;

		/// <summary>
		/// Report configuration.
		/// </summary>
		private ReportExportConfiguration reportExportConfiguration;

		#region Initialization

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
			checkBoxShowReport = new CheckBox();
			this.SuspendLayout();

			checkBoxShowReport.AutoSize = true;
			checkBoxShowReport.Location = new Point(22, 92);
			checkBoxShowReport.Name = "checkBoxShowReport";
			checkBoxShowReport.Size = new Size(242, 17);
			checkBoxShowReport.TabIndex = 0;
			checkBoxShowReport.Text = "Show exported report when export completes.";
			checkBoxShowReport.UseVisualStyleBackColor = true;

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(checkBoxShowReport);
			this.Name = "ReportExportFinishWizardStep";
			this.Size = new Size(500, 200);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ReportExportFinishWizardStep()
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
			get { return "Click finish to begin exporting the reports."; }
		}

		/// <summary>
		/// Back button visible.
		/// </summary>
		public bool CanMoveBack
		{
			get { return true; }
		}
		
		/// <summary>
		/// Next button visible.
		/// </summary>
		public bool CanMoveNext
		{
			get { return true; }
		}

		/// <summary>
		/// Whether step can be shown.
		/// </summary>
		public bool CanShow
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
			get { return this; }
		}

		/// <summary>
		/// Report export configuration.
		/// </summary>
		public ReportExportConfiguration Configuration
		{
			get
			{
				// Every read writes the checkbox state back into the configuration before
				// returning that same instance. Configuration must be set before it is read.
				reportExportConfiguration.ExportShowReport = checkBoxShowReport.Checked;
				return reportExportConfiguration;
			}
			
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
			// The border is shown only when the checkbox is visible, that is, when the chosen
			// export type can display its exported report.
			get { return checkBoxShowReport.Visible; }
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Configure.
		/// </summary>
		public void Configure()
		{
			// Reset first. If no export type matches, the checkbox stays hidden and unchecked, so
			// the next Configuration read stores ExportShowReport as false.
			checkBoxShowReport.Visible = false;
			checkBoxShowReport.Checked = false;

			foreach (var exportType in reportExportConfiguration.ExportTypes)
			{
				// The match is on exact runtime type, so subclasses of ExportType do not match. If
				// several entries match, the last one wins.
				if (exportType.Value.GetType() == reportExportConfiguration.ExportType)
				{
					checkBoxShowReport.Visible = reportExportConfiguration.ExportTypes[exportType.Key].CanDisplayExportedReport;
					// A stored show-report preference is kept only when the type can display the
					// report.
					checkBoxShowReport.Checked = reportExportConfiguration.ExportShowReport && checkBoxShowReport.Visible;
				}
			}
		}

		#endregion

	}
}
