/*
 * Builds, in code, a modal viewer for one report database, listing its reports oldest first by
 * name, date and result. ShowDialog stores the database and report options in fields, fills the
 * list and then shows the form. The button handlers run while the form is shown and read those
 * fields. They act on the names kept in the selected items' Tag values: opening each report in a
 * viewer, deleting after confirmation, copying them into a new database file, or handing them to
 * the export wizard. Every action button is enabled only while at least one report is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.ReportExport;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Lists the reports of a report database (name, date, result); the user opens or deletes
    /// the selected ones, saves them into a new database file or exports them through the wizard.
    /// </summary>
    public class ReportDatabaseViewerForm : Form, IReportDatabaseViewer
    {
        /// <summary>
        /// Passed unchanged to ReportDatabase.SaveReports when the selection is saved into a new
        /// file.
        /// </summary>
        private readonly Collection<Type> objectTypes;
        private readonly Label databaseLabel;
        private readonly ListView reportsListView;
        private readonly Button openButton;
        private readonly Button deleteButton;
        private readonly Button saveButton;
        private readonly Button exportButton;
        /// <summary>
        /// Both fields are set by ShowDialog before the list is filled. The event handlers rely on
        /// them being set by then.
        /// </summary>
        private IReportDatabase database;
        private ReportOptions reportOptions;

        /// <summary>
        /// The object types are the plug-ins' types held in the results, for a new database file.
        /// </summary>
        public ReportDatabaseViewerForm(Collection<Type> objectTypes)
        {
            this.objectTypes = objectTypes;

            Font = new Font("Tahoma", 8F);
            Text = "Report Database";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(584, 302);

            databaseLabel = new Label { Location = new Point(12, 12), Size = new Size(560, 16) };
            reportsListView = new ListView
            {
                Location = new Point(12, 34),
                Size = new Size(560, 226),
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = true,
                HideSelection = false,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            reportsListView.Columns.Add("Report", 270);
            reportsListView.Columns.Add("Date", 160);
            reportsListView.Columns.Add("Result", 100);
            reportsListView.SelectedIndexChanged += new EventHandler(ReportsListView_SelectedIndexChanged);
            reportsListView.DoubleClick += new EventHandler(OpenButton_Click);

            openButton = new Button { Text = "Open", Location = new Point(12, 269), Size = new Size(75, 23) };
            openButton.Click += new EventHandler(OpenButton_Click);
            deleteButton = new Button { Text = "Delete", Location = new Point(93, 269), Size = new Size(75, 23) };
            deleteButton.Click += new EventHandler(DeleteButton_Click);
            saveButton = new Button { Text = "Save As...", Location = new Point(200, 269), Size = new Size(85, 23) };
            saveButton.Click += new EventHandler(SaveButton_Click);
            exportButton = new Button { Text = "Export...", Location = new Point(291, 269), Size = new Size(85, 23) };
            exportButton.Click += new EventHandler(ExportButton_Click);
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(497, 269), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { databaseLabel, reportsListView, openButton, deleteButton, saveButton, exportButton, closeButton });
            CancelButton = closeButton;
        }

        public void ShowDialog(IReportDatabase database)
        {
            // With no options given, the report folder defaults to the directory that holds the
            // database file.
            ShowDialog(database, new ReportOptions { ReportFolder = Path.GetDirectoryName(database.FileName) });
        }

        public void ShowDialog(IReportDatabase database, ReportOptions reportOptions)
        {
            // Must be assigned before FillReports, which reads the database's file name and items.
            this.database = database;
            this.reportOptions = reportOptions;
            FillReports();
            ShowDialog();
        }

        private void FillReports()
        {
            // Clearing first lets FillReports run again after a delete without duplicating rows.
            reportsListView.Items.Clear();
            databaseLabel.Text = "Database: " + database.FileName;
            // Sorted by date, oldest first. OrderBy is stable, so reports with equal dates keep
            // the order in which ListItems returned them.
            foreach (KeyValuePair<string, ReportProperties> report in database.ListItems().OrderBy(item => item.Value.Date))
            {
                // The key is also stored in Tag, and SelectedReportNames reads it from there
                // rather than from the displayed text.
                ListViewItem item = new ListViewItem(report.Key) { Tag = report.Key };
                item.SubItems.Add(report.Value.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture));
                item.SubItems.Add(report.Value.Result.ToString());
                reportsListView.Items.Add(item);
            }
            // A refilled list has no selection, so this call leaves all four action buttons
            // disabled.
            UpdateButtons();
        }

        private Collection<string> SelectedReportNames
        {
            get
            {
                // Builds a new collection on every read. Later changes to the list, such as the
                // refill after a delete, do not alter a collection that was already taken.
                return new Collection<string>(reportsListView.SelectedItems.Cast<ListViewItem>().Select(item => (string)item.Tag).ToList());
            }
        }

        private void UpdateButtons()
        {
            // Open, Delete, Save As and Export all need at least one selected report.
            bool selected = reportsListView.SelectedItems.Count > 0;
            openButton.Enabled = selected;
            deleteButton.Enabled = selected;
            saveButton.Enabled = selected;
            exportButton.Enabled = selected;
        }

        private void ReportsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// A double-click on the list also lands here. Each selected name is looked up in turn, and
        /// a name for which Item returns null is skipped.
        /// </summary>
        private void OpenButton_Click(object sender, EventArgs e)
        {
            foreach (string name in SelectedReportNames)
            {
                Report report = database.Item(name);
                if (report != null)
                {
                    // One viewer per report, disposed as soon as DisplayReport returns.
                    using (ReportViewerForm viewer = new ReportViewerForm(reportOptions))
                    {
                        viewer.DisplayReport(report);
                    }
                }
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            Collection<string> names = SelectedReportNames;
            // Nothing happens when no report is selected, which can occur if the handler is
            // invoked without a selection.
            if (names.Count == 0)
            {
                return;
            }

            // For example, three selected reports give the question "Delete 3 report(s) from the
            // database?". Only Yes goes on.
            if (MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "Delete {0} report(s) from the database?", names.Count),
                    "Delete Reports", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (string name in names)
                {
                    database.Delete(name);
                }
                // The list is refilled once, after all the deletes have been done.
                FillReports();
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            Collection<string> names = SelectedReportNames;
            SaveFileDialogBox dialog = new SaveFileDialogBox();
            // The || short-circuits, so with no selection the file dialog is never shown. It
            // starts in the database's folder and is filtered to the report database extension.
            if (names.Count == 0 || !dialog.SaveFileDialog(Path.GetDirectoryName(database.FileName), "Save Reports As",
                    "Report databases (*." + ReportDatabase.FileExtension + ")|*." + ReportDatabase.FileExtension, ReportDatabase.FileExtension))
            {
                return;
            }

            try
            {
                // Any exception from the save is shown with its message, and the viewer stays
                // open.
                ReportDatabase.SaveReports(database, names, dialog.FileName, objectTypes);
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "{0} report(s) saved into {1}.", names.Count, dialog.FileName),
                    "Save Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Save Reports", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            Collection<string> names = SelectedReportNames;
            if (names.Count == 0)
            {
                return;
            }

            // The wizard exports the selected names from this database, using the report folder
            // from the current options.
            ReportExportHandler handler = new ReportExportHandler(database, names, reportOptions.ReportFolder);
            // The export copies the failures-only choice from the report options.
            handler.ExportFailedResultsOnly = reportOptions.FailuresOnly;
            try
            {
                using (ReportExportWizardForm wizard = new ReportExportWizardForm(handler, reportOptions))
                {
                    // A summary appears only when the wizard reports Complete; any other status
                    // closes it silently.
                    if (wizard.ShowWizard(this) == ReportExportStatus.Complete)
                    {
                        MessageBox.Show(this, handler.ExportProgressMessage, "Export Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (ReportExportWizardException ex)
            {
                // Only ReportExportWizardException is caught here; any other exception leaves this
                // handler.
                MessageBox.Show(this, ex.Message, "Export Reports", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
