/*
 * Implements the wizard page where the user picks how reports are exported and where they are
 * written. Configure reads the shared ReportExportConfiguration and finds the exporter whose
 * runtime type equals its ExportType. It fills the method combo box with the ExportMethod values
 * that exporter supports and preloads a path. The selected method, held in currentExportMethod,
 * decides which dialog the browse button opens and how ValidatePath checks the text; ValidatePath
 * backs CanMoveNext and fills LastError. The Configuration setter must run before Configure, and
 * reading Configuration copies the text box and the chosen method back into that same object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Rendalor.SELNOVAN.CombiTest.ReportExport;
using System.Linq;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    public class ReportExportLocationWizardStep : UserControl, IReportExportWizardControl
    {
        private ReportExportConfiguration reportExportConfiguration;

        /// <summary>
        /// Key of the matched exporter in ExportTypes, set by Configure. ValidatePath and the file
        /// dialog index ExportTypes with it, so both need Configure to have found a match first.
        /// </summary>
        private string exportTypeKey;
        /// <summary>
        /// Message from the latest failed ValidatePath call, exposed through LastError; a passing
        /// check leaves it unchanged.
        /// </summary>
        private string lastError;
        /// <summary>
        /// Method in effect for browsing and validation. Configure sets it, and so does the combo
        /// box handler, which maps the selected index through the list kept in the combo box's Tag.
        /// </summary>
        private ExportMethod currentExportMethod;
        /// <summary>
        /// Base folder used to build the default path when the configuration carries none.
        /// </summary>
        private string defaultReportFolder;

        private System.ComponentModel.IContainer components;
        private TextBox pathTextBox;
        private Button pathSelectButton;
        private ComboBox exportMethodComboBox;
        private ToolTip toolTip;

        public ReportExportLocationWizardStep(string defaultReportFolder)
        {
            this.InitializeComponent();

            this.defaultReportFolder = defaultReportFolder;
        }

        public string Title
        {
            get
            {
                return "Specify the location to which the reports are saved.";
            }
        }

        public bool CanMoveBack
        {
            get
            {
                return true;
            }
        }

        public bool CanMoveNext
        {
            get
            {
                // Each query re-runs the full validation, which checks the file system and
                // overwrites lastError on failure.
                return this.ValidatePath();
            }
        }

        public bool CanShow
        {
            get
            {
                return true;
            }
        }

        public string LastError
        {
            get
            {
                return this.lastError;
            }
        }

        public UserControl Control
        {
            get
            {
                return this;
            }
        }

        public ReportExportConfiguration Configuration
        {
            get
            {
                // The getter writes the user's current choices into the stored configuration
                // before returning it, so the caller gets that same object, now updated. It does
                // not validate those choices.
                this.reportExportConfiguration.ExportPath = this.pathTextBox.Text;
                this.reportExportConfiguration.ExportMethod = this.currentExportMethod;
                return this.reportExportConfiguration;
            }

            set
            {
                // Only stores the reference; the controls are not refreshed until Configure runs.
                this.reportExportConfiguration = value;
            }
        }

        public bool ShowContainingBorder
        {
            get { return true; }
        }

        public void Configure()
        {
            // The controls are reset first so a repeat call starts clean. When the configured
            // method is not supported, the path stays empty.
            this.exportMethodComboBox.Items.Clear();
            this.pathTextBox.Text = string.Empty;
            string reportFileName = string.Empty;

            foreach (KeyValuePair<string, ReportExporter> exportType in this.reportExportConfiguration.ExportTypes)
            {
                // Exporters are matched by exact runtime type, so a subclass of ExportType does
                // not match. With no match, the combo box stays empty and is hidden.
                if (exportType.Value.GetType() == this.reportExportConfiguration.ExportType)
                {
                    this.exportTypeKey = exportType.Key;
                    // This list matches the combo box items one to one, because the description
                    // strings cannot be turned back into enum values.
                    List<ExportMethod> exportMethods = new List<ExportMethod>();

                    foreach (var value in Enum.GetValues(typeof(ExportMethod)))
                    {
                        if (this.reportExportConfiguration.ExportTypes[exportType.Key].IsExportMethodSupported((ExportMethod)value))
                        {
                            this.exportMethodComboBox.Items.Add(
                                ReportExportLocationWizardStep.GetEnumDescription((Enum)value));
                            exportMethods.Add((ExportMethod)value);
                        }
                    }

                    // Tag must be set before SelectedIndex below, because the selection-change
                    // handler reads this list to set currentExportMethod.
                    this.exportMethodComboBox.Tag = exportMethods;

                    if (exportMethods.Contains(this.reportExportConfiguration.ExportMethod))
                    {
                        this.currentExportMethod = this.reportExportConfiguration.ExportMethod;
                        this.exportMethodComboBox.SelectedIndex = exportMethods.IndexOf(
                            this.reportExportConfiguration.ExportMethod);

                        // A path already in the configuration wins over any generated default.
                        if (!string.IsNullOrEmpty(this.reportExportConfiguration.ExportPath))
                        {
                            this.UpdatePathTextBoxControl(this.reportExportConfiguration.ExportPath);
                        }
                        else
                        {
                            switch (this.currentExportMethod)
                            {
                                case ExportMethod.SaveAsHeader:
                                    // Builds FormatName_timestamp followed by
                                    // DefaultFileExtension. In the current-culture timestamp, '/'
                                    // and ':' become '-' and spaces become '_', so a time such as
                                    // 9:05:07 becomes 9-05-07 and the name holds no slashes or
                                    // colons.
                                    reportFileName = string.Format(
                                        "{0}_{1}{2}",
                                        this.reportExportConfiguration.ExportTypes[exportType.Key].FormatName,
                                        DateTime.Now.ToString(CultureInfo.CurrentCulture).Replace('/', '-').Replace(':', '-').Replace(' ', '_'),
                                        this.reportExportConfiguration.ExportTypes[exportType.Key].DefaultFileExtension);

                                    this.UpdatePathTextBoxControl(
                                        Path.Combine(this.defaultReportFolder, reportFileName));
                                    break;
                                case ExportMethod.SeparateFiles:
                                    // Separate files only need a folder, so the default folder
                                    // itself is offered.
                                    this.UpdatePathTextBoxControl(this.defaultReportFolder);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Falls back to the first supported method and preloads no path.
                        this.currentExportMethod = exportMethods[0];
                        this.exportMethodComboBox.SelectedIndex = 0;
                    }
                }
            }

            // The method choice is shown only when more than one method is supported.
            if (this.exportMethodComboBox.Items.Count > 1)
            {
                this.exportMethodComboBox.Visible = true;
            }
            else
            {
                this.exportMethodComboBox.Visible = false;
            }
        }

        /// <summary>
        /// Looks up the enum member's field by its name and returns the text of its
        /// DescriptionAttribute. A member without one yields an empty string, which appears as a
        /// blank combo box entry.
        /// </summary>
        private static string GetEnumDescription(Enum value)
        {
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true when the text box holds a usable target for currentExportMethod; otherwise
        /// it sets lastError and returns false. A method matched by neither switch passes.
        /// </summary>
        private bool ValidatePath()
        {
            if (!string.IsNullOrEmpty(this.pathTextBox.Text))
            {
                switch (this.currentExportMethod)
                {
                    case ExportMethod.SaveAsHeader:
                        // For a single file, the whole path must contain no invalid path
                        // characters and its parent folder must already exist; the file itself
                        // need not exist.
                        if ((this.pathTextBox.Text.IndexOfAny(Path.GetInvalidPathChars()) < 0) &&
                            Directory.Exists(Path.GetDirectoryName(this.pathTextBox.Text)))
                        {
                            char[] invalidFileChars = Path.GetInvalidFileNameChars();

                            // The file-name part must use only legal characters and carry some
                            // extension before that extension is checked against the exporter's
                            // list.
                            if ((Path.GetFileName(this.pathTextBox.Text).IndexOfAny(invalidFileChars) >= 0) ||
                            (!Path.HasExtension(this.pathTextBox.Text)))
                            {
                                this.lastError = "Specify a valid file path to which the reports will be exported.";
                                return false;
                            }
                            else
                            {
                                bool isValidFileType = false;

                                foreach (KeyValuePair<string, string> pair in this.reportExportConfiguration.ExportTypes[this.exportTypeKey].FileTypes)
                                {
                                    // The comparison ignores case and includes the dot that
                                    // Path.GetExtension returns, so report.XML matches a FileTypes
                                    // value of .xml.
                                    if (string.Compare(
                                        Path.GetExtension(this.pathTextBox.Text), pair.Value, true) == 0)
                                    {
                                        isValidFileType = true;
                                        break;
                                    }
                                }

                                if (!isValidFileType)
                                {
                                    this.lastError = "Specify a valid file extension.";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            this.lastError = "Specify a valid file path to which the reports will be exported.";
                            return false;
                        }
                        break;
                    case ExportMethod.SeparateFiles:
                        // Separate files need an existing folder; a path that names a file fails
                        // here.
                        if (!Directory.Exists(this.pathTextBox.Text))
                        {
                            this.lastError = "Specify a valid folder path to which the reports will be exported.";
                            return false;
                        }
                        break;
                }
            }
            else
            {
                // An empty box fails with a message specific to the method.
                switch (this.currentExportMethod)
                {
                    case ExportMethod.SaveAsHeader:
                        this.lastError = "Specify a file path to which the reports will be exported.";
                        return false;
                    case ExportMethod.SeparateFiles:
                        this.lastError = "Specify a folder path to which the reports will be exported.";
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A method other than these two opens no dialog.
        /// </summary>
        private void PathSelectButton_Click(object sender, EventArgs e)
        {
            switch (this.currentExportMethod)
            {
                case ExportMethod.SaveAsHeader:
                    this.ShowFileBrowserDialog();
                    break;
                case ExportMethod.SeparateFiles:
                    this.ShowFolderBrowserDialog();
                    break;
            }
        }

        private void ShowFolderBrowserDialog()
        {
            using FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Select the output folder to export the reports into";
            folderBrowserDialog.ShowNewFolderButton = true;

            // The dialog opens at the current text, when there is any, so the user starts from the
            // existing choice.
            if (!string.IsNullOrEmpty(this.pathTextBox.Text))
            {
                folderBrowserDialog.SelectedPath = this.pathTextBox.Text;
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                this.UpdatePathTextBoxControl(folderBrowserDialog.SelectedPath);
            }
        }

        private void ShowFileBrowserDialog()
        {
            string dialogFileFilter = string.Empty;

            using OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select the output file to export the reports into";
            openFileDialog.AutoUpgradeEnabled = true;
            // CheckFileExists is off so the user can name a file that does not exist yet.
            openFileDialog.CheckFileExists = false;
            // Each FileTypes pair becomes a "Key files (*Value)|*Value" entry, and entries are
            // joined by '|'. For example, pairs (XML, .xml) and (CSV, .csv) give "XML files
            // (*.xml)|*.xml|CSV files (*.csv)|*.csv".
            foreach (KeyValuePair<string, string> pair in this.reportExportConfiguration.ExportTypes[this.exportTypeKey].FileTypes)
            {
                if (!string.IsNullOrEmpty(dialogFileFilter))
                {
                    dialogFileFilter = string.Format("{0}|", dialogFileFilter);
                }

                dialogFileFilter = string.Format(
                    CultureInfo.CurrentCulture, "{0}{1} files (*{2})|*{2}", dialogFileFilter, pair.Key, pair.Value);
            }

            openFileDialog.Filter = dialogFileFilter;
            openFileDialog.FilterIndex = 0;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.UpdatePathTextBoxControl(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Relies on Tag holding the list built by Configure, whose order matches the combo box
        /// items.
        /// </summary>
        private void ExportMethodComboBox_SelectedIndexChanged(object sender, EventArgs e) =>
                this.currentExportMethod = (this.exportMethodComboBox.Tag as List<ExportMethod>)[this.exportMethodComboBox.SelectedIndex];

        private void PathTextBox_MouseEnter(object sender, EventArgs e)
        {
            // Switching the tool tip off and on again at each pointer entry resets it, so the path
            // tip can appear again.
            this.toolTip.Active = false;
            this.toolTip.Active = true;
        }

        /// <summary>
        /// Paths set through here keep the tool tip equal to the box text. Text the user types does
        /// not update the tool tip.
        /// </summary>
        private void UpdatePathTextBoxControl(string path)
        {
            this.pathTextBox.Text = path;
            this.toolTip.SetToolTip(this.pathTextBox, path);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tool tip, so disposing it releases the tool tip as well.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires their events. The combo box uses DropDownList,
        /// so only listed methods can be picked and its index stays within the Tag list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.pathSelectButton = new System.Windows.Forms.Button();
            this.exportMethodComboBox = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new System.Drawing.Point(20, 90);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.Size = new System.Drawing.Size(407, 21);
            this.pathTextBox.TabIndex = 0;
            this.pathTextBox.MouseEnter += new System.EventHandler(this.PathTextBox_MouseEnter);
            // 
            // pathSelectButton
            // 
            this.pathSelectButton.Location = new System.Drawing.Point(440, 88);
            this.pathSelectButton.Name = "pathSelectButton";
            this.pathSelectButton.Size = new System.Drawing.Size(30, 25);
            this.pathSelectButton.TabIndex = 1;
            this.pathSelectButton.Text = "...";
            this.pathSelectButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pathSelectButton.UseVisualStyleBackColor = true;
            this.pathSelectButton.Click += new System.EventHandler(this.PathSelectButton_Click);
            // 
            // exportMethodComboBox
            // 
            this.exportMethodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.exportMethodComboBox.FormattingEnabled = true;
            this.exportMethodComboBox.Location = new System.Drawing.Point(20, 51);
            this.exportMethodComboBox.Name = "exportMethodComboBox";
            this.exportMethodComboBox.Size = new System.Drawing.Size(161, 21);
            this.exportMethodComboBox.TabIndex = 2;
            this.exportMethodComboBox.SelectedIndexChanged += new System.EventHandler(this.ExportMethodComboBox_SelectedIndexChanged);
            // 
            // ReportExportLocationWizardStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.exportMethodComboBox);
            this.Controls.Add(this.pathSelectButton);
            this.Controls.Add(this.pathTextBox);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ReportExportLocationWizardStep";
            this.Size = new System.Drawing.Size(500, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
