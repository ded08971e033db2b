using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.ReportExport;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Steps through the export wizard steps (format, location, content, finish), then runs the
    /// export through the export handler and shows the exported report when the user asked for it.
    /// A step that cannot show is configured and passed over.
    /// </summary>
    public class ReportExportWizardForm : Form
    {
        private readonly IReportExportHandler reportExportHandler;
        private readonly ReportOptions reportOptions;
        private readonly IReportExportWizardControl[] steps;
        private readonly ReportExportSettings reportExportSettings;
        private readonly Stack<int> shownSteps = new Stack<int>();
        private readonly Label titleLabel;
        private readonly Panel stepPanel;
        private readonly Label errorLabel;
        private readonly Label progressLabel;
        private readonly Button backButton;
        private readonly Button nextButton;
        private readonly Button finishButton;
        private readonly Button cancelButton;
        private ReportExportConfiguration configuration;
        private int currentStep;
        private bool exporting;
        private ReportExportStatus exportStatus = ReportExportStatus.Cancelled;
        private Exception failure;

        public ReportExportWizardForm(IReportExportHandler reportExportHandler, ReportOptions reportOptions)
        {
            this.reportExportHandler = reportExportHandler;
            this.reportOptions = reportOptions;

            Font = new Font("Tahoma", 8F);
            Text = "Export Reports";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(664, 472);

            titleLabel = new Label { Location = new Point(12, 12), Size = new Size(640, 20), Font = new Font("Tahoma", 9F, FontStyle.Bold) };
            stepPanel = new Panel { Location = new Point(12, 38), Size = new Size(640, 340) };
            errorLabel = new Label { Location = new Point(12, 384), Size = new Size(640, 20), ForeColor = Color.Red };
            progressLabel = new Label { Location = new Point(12, 406), Size = new Size(640, 20) };
            backButton = new Button { Text = "< Back", Location = new Point(334, 438), Size = new Size(75, 23) };
            backButton.Click += new EventHandler(BackButton_Click);
            nextButton = new Button { Text = "Next >", Location = new Point(415, 438), Size = new Size(75, 23) };
            nextButton.Click += new EventHandler(NextButton_Click);
            finishButton = new Button { Text = "Finish", Location = new Point(496, 438), Size = new Size(75, 23) };
            finishButton.Click += new EventHandler(FinishButton_Click);
            cancelButton = new Button { Text = "Cancel", Location = new Point(577, 438), Size = new Size(75, 23) };
            cancelButton.Click += new EventHandler(CancelButton_Click);

            Controls.AddRange(new Control[] { titleLabel, stepPanel, errorLabel, progressLabel, backButton, nextButton, finishButton, cancelButton });

            steps = new IReportExportWizardControl[]
            {
                new ReportExportFormatWizardStep(),
                new ReportExportLocationWizardStep(reportOptions.ReportFolder),
                new ReportExportContentWizardStep(),
                new ReportExportFinishWizardStep()
            };
            reportExportSettings = new ReportExportSettings(new ReportExportPropertiesConfiguration());
            reportExportHandler.ExportProgressUpdated += new EventHandler(ReportExportHandler_ExportProgressUpdated);
        }

        /// <summary>
        /// Shows the wizard and returns how the export ended.
        /// </summary>
        /// <exception cref="ReportExportWizardException">A step or the export failed.</exception>
        public ReportExportStatus ShowWizard(IWin32Window owner)
        {
            try
            {
                configuration = reportExportHandler.UpdateConfiguration(new ReportExportConfiguration());
                ShowStep(0, 1);
            }
            catch (Exception ex)
            {
                throw new ReportExportWizardException("The export wizard could not start: " + ex.Message, ex);
            }

            ShowDialog(owner);

            if (failure != null)
            {
                throw new ReportExportWizardException(failure.Message, failure);
            }
            return exportStatus;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                reportExportHandler.ExportProgressUpdated -= new EventHandler(ReportExportHandler_ExportProgressUpdated);
                foreach (IReportExportWizardControl step in steps)
                {
                    ((Control)step).Dispose();
                }
                reportExportSettings.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The export runs to its end (or its cancel) before the wizard closes.
            if (exporting)
            {
                reportExportHandler.CancelExport();
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Shows the first step from the index on, in the direction given, that can show.
        /// </summary>
        private void ShowStep(int index, int direction)
        {
            while (index >= 0 && index < steps.Length)
            {
                IReportExportWizardControl step = steps[index];
                if (step is ReportExportContentWizardStep && !configuration.ExportSettings.ContainsKey(reportExportSettings.Title))
                {
                    // The format step clears the settings pages when the format changes.
                    configuration.SetExportSettings(reportExportSettings);
                }
                step.Configuration = configuration;
                step.Configure();
                if (step.CanShow && step.Control != null)
                {
                    break;
                }
                // A step passed over still puts what it chose into the configuration.
                configuration = step.Configuration;
                index += direction;
            }

            if (index < 0 || index >= steps.Length)
            {
                throw new ReportExportWizardException("The export wizard has no step to show.");
            }

            currentStep = index;
            IReportExportWizardControl current = steps[currentStep];
            titleLabel.Text = current.Title;
            errorLabel.Text = string.Empty;
            stepPanel.Controls.Clear();
            stepPanel.BorderStyle = current.ShowContainingBorder ? BorderStyle.FixedSingle : BorderStyle.None;
            current.Control.Dock = DockStyle.Fill;
            stepPanel.Controls.Add(current.Control);
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool last = currentStep == steps.Length - 1;
            backButton.Enabled = !exporting && shownSteps.Count > 0 && steps[currentStep].CanMoveBack;
            nextButton.Enabled = !exporting && !last;
            finishButton.Enabled = !exporting && last;
        }

        /// <summary>
        /// Leaving a step forward needs its CanMoveNext; otherwise its LastError is shown.
        /// </summary>
        private bool LeaveStep()
        {
            IReportExportWizardControl current = steps[currentStep];
            if (!current.CanMoveNext)
            {
                errorLabel.Text = current.LastError;
                return false;
            }
            configuration = current.Configuration;
            return true;
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            Run(delegate
            {
                configuration = steps[currentStep].Configuration;
                ShowStep(shownSteps.Pop(), -1);
            });
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            Run(delegate
            {
                if (LeaveStep())
                {
                    shownSteps.Push(currentStep);
                    ShowStep(currentStep + 1, 1);
                }
            });
        }

        private void FinishButton_Click(object sender, EventArgs e)
        {
            Run(delegate
            {
                if (LeaveStep())
                {
                    StartExport();
                }
            });
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (exporting)
            {
                reportExportHandler.CancelExport();
            }
            else
            {
                exportStatus = ReportExportStatus.Cancelled;
                Close();
            }
        }

        /// <summary>
        /// The export runs off the UI thread; its progress messages are shown as they come.
        /// </summary>
        private void StartExport()
        {
            exporting = true;
            UpdateButtons();
            ReportExportConfiguration exportConfiguration = configuration;
            Thread exportThread = new Thread(delegate ()
            {
                ReportExportStatus status = ReportExportStatus.Failed;
                Exception error = null;
                try
                {
                    status = reportExportHandler.StartExport(exportConfiguration);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                BeginInvoke(new MethodInvoker(delegate { ExportFinished(status, error); }));
            });
            exportThread.IsBackground = true;
            exportThread.Start();
        }

        private void ExportFinished(ReportExportStatus status, Exception error)
        {
            exporting = false;
            exportStatus = status;
            if (status == ReportExportStatus.Failed)
            {
                failure = error ?? new ReportExportWizardException(reportExportHandler.ExportProgressMessage);
            }
            else if (status == ReportExportStatus.Complete && configuration.ExportShowReport && reportExportHandler.ExportedReport != null)
            {
                using (ReportViewerForm viewer = new ReportViewerForm(reportOptions))
                {
                    viewer.DisplayText("Exported Reports", reportExportHandler.ExportedReport.ToString());
                }
            }
            Close();
        }

        private void ReportExportHandler_ExportProgressUpdated(object sender, EventArgs e)
        {
            string message = reportExportHandler.ExportProgressMessage;
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate { progressLabel.Text = message; }));
            }
        }

        /// <summary>
        /// A step that fails ends the wizard; ShowWizard throws it.
        /// </summary>
        private void Run(MethodInvoker action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                failure = ex;
                exportStatus = ReportExportStatus.Failed;
                Close();
            }
        }
    }
}
