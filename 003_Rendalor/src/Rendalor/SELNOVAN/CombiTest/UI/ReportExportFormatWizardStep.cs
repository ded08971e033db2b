/*
 * A wizard step that lets the user pick a report export format from the configuration's
 * ExportTypes and, for formats that allow it, open that format's own settings. Configure must run
 * after Configuration is set. It fills the list with each exporter's FormatName, selects the one
 * matching the current ExportType or else the first entry, and stores that entry's key in
 * selectedExporter. Selection changes map the shown name back to a key, then refresh the
 * description label and the Configure button. Reading Configuration writes the chosen exporter
 * type back into the configuration object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.ReportExport;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    public class ReportExportFormatWizardStep : UserControl, IReportExportWizardControl
    {
        private IContainer components = null;
        private ComboBox comboBox;
        private Label label;
        private Button configureButton;
        private ReportExportConfiguration reportExportConfiguration;
        /// <summary>
        /// Set by Configure; true only when the user has something to act on: a list with more than
        /// one format, or a format that can be configured.
        /// </summary>
        private bool canShow;
        /// <summary>
        /// Key into ExportTypes for the current choice; unset until Configure runs, and every
        /// lookup here depends on it.
        /// </summary>
        private string selectedExporter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.label = new System.Windows.Forms.Label();
            this.configureButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new System.Drawing.Point(20, 85);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(156, 21);
            this.comboBox.TabIndex = 0;
            this.comboBox.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label
            // 
            this.label.Location = new System.Drawing.Point(20, 163);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(453, 43);
            this.label.TabIndex = 1;
            // 
            // configureButton
            // 
            this.configureButton.Location = new System.Drawing.Point(20, 122);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(122, 23);
            this.configureButton.TabIndex = 2;
            this.configureButton.Text = "Configure...";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // ReportExportFormatWizardStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.configureButton);
            this.Controls.Add(this.label);
            this.Controls.Add(this.comboBox);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ReportExportFormatWizardStep";
            this.Size = new System.Drawing.Size(500, 225);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        public ReportExportFormatWizardStep()
        {
            InitializeComponent();
        }

        #region IReportExportWizardControl Implementation
        public string Title
        {
            get { return "Select the report format."; }
        }

        public bool CanMoveBack
        {
            get { return true; }
        }

        public bool CanMoveNext
        {
            get { return true; }
        }

        public bool CanShow
        {
            get { return canShow; }
        }

        public string LastError
        {
            get { return String.Empty; }
        }

        public UserControl Control
        {
            get { return this; }
        }

        public ReportExportConfiguration Configuration
        {
            get
            {
                Type currentExporterType = reportExportConfiguration.ExportTypes[selectedExporter].GetType();
                // Choosing a different exporter type clears the path and settings, since they
                // belonged to the previous format. Keeping the same type keeps what was already
                // entered.
                if ((reportExportConfiguration.ExportType == null) || (reportExportConfiguration.ExportType != currentExporterType))
                {
                    reportExportConfiguration.ExportType = currentExporterType;
                    reportExportConfiguration.ExportPath = String.Empty;
                    reportExportConfiguration.SetExportSettings(null);
                    //set the report visibility to the current export type dafault setting
                    reportExportConfiguration.ExportShowReport = reportExportConfiguration.ExportTypes[selectedExporter].DefaultDisplayExportedReport;
                }
                return reportExportConfiguration;
            }

            set
            {
                reportExportConfiguration = value;
            }
        }

        public bool ShowContainingBorder
        {
            get { return true; }
        }

        public void Configure()
        {
            canShow = false;
            // Clearing first stops repeated Configure calls from adding the same names twice.
            comboBox.Items.Clear();
            comboBox.Enabled = true;
            configureButton.Enabled = false;

            // Get the first key to use in case there is no export type currently selected.
            string firstKey = String.Empty;

            foreach (var item in reportExportConfiguration.ExportTypes)
            {
                comboBox.Items.Add(item.Value.FormatName);
                // Keeps only the key of the first enumerated entry, for use when no type is set
                // yet.
                if (String.IsNullOrEmpty(firstKey))
                {
                    firstKey = item.Key;
                }
            }

            if (reportExportConfiguration.ExportType != null)
            {
                // If several entries share the matching type, the last one wins. If none matches,
                // selectedExporter keeps its earlier value.
                foreach (var type in reportExportConfiguration.ExportTypes)
                {
                    if (reportExportConfiguration.ExportType == type.Value.GetType())
                    {
                        comboBox.SelectedItem = type.Value.FormatName;
                        selectedExporter = type.Key;
                    }
                }
            }
            else
            {
                // Changing the selection raises SelectedIndexChanged, whose handler already
                // resolves the key by name; the next line sets it explicitly as well.
                comboBox.SelectedIndex = 0;
                selectedExporter = firstKey;
            }

            // For example, a single format disables the list. If that format also cannot be
            // configured, canShow stays false.
            if (comboBox.Items.Count <= 1)
            {
                comboBox.Enabled = false;
            }

            ConfigureLabel();
            ConfigureButton();

            if (comboBox.Enabled || configureButton.Enabled)
            {
                canShow = true;
            }
        }
        #endregion

        private void ConfigureLabel()
        {
            label.Text = reportExportConfiguration.ExportTypes[selectedExporter].FormatDescription;
        }

        private void UpdateSelectedExportType()
        {
            foreach (var item in reportExportConfiguration.ExportTypes)
            {
                // Exact string match on the shown name; if two formats share a name, the last one
                // enumerated is chosen.
                if (comboBox.SelectedItem.ToString().Equals(item.Value.FormatName))
                {
                    selectedExporter = item.Key;
                }
            }
        }

        private void ConfigureButton()
        {
            configureButton.Enabled = reportExportConfiguration.ExportTypes[selectedExporter].CanConfigure;
        }

#region Events

        /// <summary>
        /// Order matters: the key must be updated before the label and button read ExportTypes with
        /// it.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelectedExportType();
            ConfigureLabel();
            ConfigureButton();
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            // Hands the exporter its own Configuration object to edit in its dialog.
            reportExportConfiguration.ExportTypes[selectedExporter].ShowConfiguration(reportExportConfiguration.ExportTypes[selectedExporter].Configuration);
        }

#endregion
    }
}
