using System;
using System.Drawing;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Edits the report options: failures only, the pass/fail dialog after a run and the report
    /// folder.
    /// </summary>
    public class ReportOptionsForm : Form, IReportOptionsViewer
    {
        private readonly CheckBox failuresOnlyCheckBox;
        private readonly CheckBox passFailDialogCheckBox;
        private readonly TextBox reportFolderTextBox;

        public ReportOptionsForm()
        {
            Font = new Font("Tahoma", 8F);
            Text = "Report Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(424, 152);

            failuresOnlyCheckBox = new CheckBox { Text = "Report failures only", Location = new Point(12, 12), Size = new Size(400, 20) };
            passFailDialogCheckBox = new CheckBox { Text = "Show the pass/fail dialog after a run", Location = new Point(12, 38), Size = new Size(400, 20) };
            Label folderLabel = new Label { Text = "Report folder:", Location = new Point(12, 70), Size = new Size(400, 16) };
            reportFolderTextBox = new TextBox { Location = new Point(12, 88), Size = new Size(364, 20) };
            Button folderButton = new Button { Text = "...", Location = new Point(382, 86), Size = new Size(30, 23) };
            folderButton.Click += new EventHandler(FolderButton_Click);
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(256, 119), Size = new Size(75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(337, 119), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { failuresOnlyCheckBox, passFailDialogCheckBox, folderLabel, reportFolderTextBox, folderButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Returns new options on OK, the given ones on cancel.
        /// </summary>
        public ReportOptions ShowDialog(ReportOptions settings)
        {
            failuresOnlyCheckBox.Checked = settings.FailuresOnly;
            passFailDialogCheckBox.Checked = settings.ShowPassFailDialog;
            reportFolderTextBox.Text = settings.ReportFolder;

            if (ShowDialog() != DialogResult.OK)
            {
                return settings;
            }

            return new ReportOptions
            {
                FailuresOnly = failuresOnlyCheckBox.Checked,
                ShowPassFailDialog = passFailDialogCheckBox.Checked,
                ReportFolder = reportFolderTextBox.Text
            };
        }

        private void FolderButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Select the report folder";
                dialog.ShowNewFolderButton = true;
                dialog.SelectedPath = reportFolderTextBox.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    reportFolderTextBox.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
