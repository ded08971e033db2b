using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// The report database commands of the facade. Each pass's report is stored in one report
    /// database file at a time, by default "Reports.crd" beside the program.
    /// </summary>
    public partial class FacadeTestPlanControl
    {
        private const string DatabaseFilter = "Report databases (*.crd)|*.crd|All files (*.*)|*.*";

        private string reportDatabaseFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReportDatabase.DefaultFileName);
        /// <summary>
        /// Opened when first needed, so the default file is only created once it is used.
        /// </summary>
        private ReportDatabase reportDatabase;
        private ReportOptions reportOptions = new ReportOptions
        {
            ReportFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")
        };
        /// <summary>
        /// The report of the last pass run since the program started.
        /// </summary>
        private Report latestReport;

        /// <summary>
        /// Raised when another report database file becomes the current one.
        /// </summary>
        public event EventHandler UpdateDatabaseFile;

        public string ReportDatabaseFileName
        {
            get { return this.reportDatabaseFileName; }
        }

        public ReportOptions ReportOptions
        {
            get { return this.reportOptions; }
        }

        /// <summary>
        /// The current report database, opened with every plug-in's object types registered.
        /// </summary>
        private ReportDatabase ReportDatabase
        {
            get
            {
                if (this.reportDatabase == null)
                {
                    this.reportDatabase = ReportDatabase.Create(this.reportDatabaseFileName, this.ObjectTypes());
                }

                return this.reportDatabase;
            }
        }

        /// <summary>
        /// Makes a new, empty report database file the current one.
        /// </summary>
        public void NewDatabase()
        {
            if (!this.saveFileDialog.SaveFileDialog(Path.GetDirectoryName(this.reportDatabaseFileName), "New Report Database",
                DatabaseFilter, ReportDatabase.FileExtension, ReportDatabase.DefaultFileName))
            {
                return;
            }

            // The dialog has asked the user before an existing file is replaced.
            string fileName = this.saveFileDialog.FileName;
            try
            {
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("New Report Database", ex.Message, MessageBoxIcon.Error);
                return;
            }

            this.SetDatabase(fileName);
        }

        /// <summary>
        /// Makes an existing report database file the current one.
        /// </summary>
        public void OpenDatabase()
        {
            OpenFileDialogSettings settings = new OpenFileDialogSettings
            {
                InitialDirectory = Path.GetDirectoryName(this.reportDatabaseFileName),
                Title = "Open Report Database",
                Filter = DatabaseFilter,
                DefaultExt = ReportDatabase.FileExtension
            };
            if (this.openFileDialog.OpenFileDialog(settings))
            {
                this.SetDatabase(this.openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Copies every report of the current database into another file, which becomes the
        /// current one.
        /// </summary>
        public void SaveDatabaseAs()
        {
            if (!this.saveFileDialog.SaveFileDialog(Path.GetDirectoryName(this.reportDatabaseFileName), "Save Report Database As",
                DatabaseFilter, ReportDatabase.FileExtension, Path.GetFileName(this.reportDatabaseFileName)))
            {
                return;
            }

            try
            {
                ReportDatabase.SaveReports(this.ReportDatabase, new Collection<string>(this.ReportDatabase.ListItems().Keys.ToList()),
                    this.saveFileDialog.FileName, this.ObjectTypes());
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Save Report Database As", ex.Message, MessageBoxIcon.Error);
                return;
            }

            this.SetDatabase(this.saveFileDialog.FileName);
        }

        /// <summary>
        /// Shows whether the latest run passed or failed.
        /// </summary>
        public void ShowPassFailDialog(IWin32Window owner)
        {
            if (this.latestReport != null)
            {
                using (PassFailForm passFailForm = new PassFailForm())
                {
                    passFailForm.ShowPassFailDialog(this.latestReport, owner);
                }
            }
        }

        /// <summary>
        /// Stores a pass's closed report in the current database; it becomes the latest report.
        /// </summary>
        internal void StoreReport(Report report)
        {
            this.latestReport = report;
            try
            {
                this.ReportDatabase.Store(report);
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Store Report", string.Format(CultureInfo.CurrentCulture, "The report could not be stored in '{0}': {1}",
                    this.reportDatabaseFileName, ex.Message), MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the latest report, or the newest of the database when no run was made yet.
        /// </summary>
        internal void ViewLatestReport()
        {
            Report report = this.latestReport;
            if (report == null)
            {
                string newest = this.ReportDatabase.ListItems().OrderBy(item => item.Value.Date).Select(item => item.Key).LastOrDefault();
                report = (newest != null) ? this.ReportDatabase.Item(newest) : null;
            }

            if (report == null)
            {
                this.mainForm.ShowMessage("View Latest Report", "There is no report yet.", MessageBoxIcon.Information);
                return;
            }

            using (ReportViewerForm reportViewerForm = new ReportViewerForm(this.reportOptions))
            {
                reportViewerForm.DisplayReport(report);
            }
        }

        /// <summary>
        /// Shows the reports of the current database.
        /// </summary>
        internal void ViewReportDatabase()
        {
            try
            {
                Directory.CreateDirectory(this.reportOptions.ReportFolder);
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Reports", string.Format(CultureInfo.CurrentCulture, "The report folder '{0}' could not be made: {1}",
                    this.reportOptions.ReportFolder, ex.Message), MessageBoxIcon.Warning);
            }

            using (ReportDatabaseViewerForm reportDatabaseViewerForm = new ReportDatabaseViewerForm(this.ObjectTypes()))
            {
                reportDatabaseViewerForm.ShowDialog(this.ReportDatabase, this.reportOptions);
            }
        }

        /// <summary>
        /// Edits the report options.
        /// </summary>
        internal void ViewReportOptions()
        {
            using (ReportOptionsForm reportOptionsForm = new ReportOptionsForm())
            {
                this.reportOptions = reportOptionsForm.ShowDialog(this.reportOptions);
            }
        }

        /// <summary>
        /// Opens the report database file and makes it the current one; a file that cannot be
        /// read as a report database is shown to the user and leaves the current one in place.
        /// </summary>
        private void SetDatabase(string fileName)
        {
            ReportDatabase newDatabase;
            try
            {
                newDatabase = ReportDatabase.Create(fileName, this.ObjectTypes());
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Open Report Database", string.Format(CultureInfo.CurrentCulture, "The report database '{0}' could not be opened: {1}", fileName, ex.Message), MessageBoxIcon.Error);
                return;
            }

            if (this.reportDatabase != null)
            {
                this.reportDatabase.Close();
            }

            this.reportDatabase = newDatabase;
            this.reportDatabaseFileName = newDatabase.FileName;

            EventHandler handler = this.UpdateDatabaseFile;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
