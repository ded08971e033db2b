/*
 * Sends the report tool strip commands and the report database commands to the facade created in
 * InitializeCatalog. The database commands are placed as File menu items just above Exit. It also
 * handles the two partial hooks: each closed pass report goes to the facade for storing, and at
 * the end of a run the pass/fail dialog is shown if the report options ask for it.
 */
using System;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Joins the report tool strip and the report database items of the File menu to the facade,
    /// and stores each pass's report.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>
        /// This needs InitializeCatalog to have run first, because every handler uses its facade.
        /// </summary>
        partial void InitializeReports()
        {
            this.reportControlToolStrip.ViewReportDatabase += this.ReportControlToolStrip_ViewReportDatabase;
            this.reportControlToolStrip.ViewLatestReport += this.ReportControlToolStrip_ViewLatestReport;
            this.reportControlToolStrip.ViewReportOptions += this.ReportControlToolStrip_ViewReportOptions;

            // The report database items go before Exit, the last item of the menu.
            ToolStripItem[] databaseMenuItems = new ToolStripItem[]
            {
                new ToolStripMenuItem("New &Report Database...", null, this.NewDatabase_Click),
                new ToolStripMenuItem("Open R&eport Database...", null, this.OpenDatabase_Click),
                new ToolStripMenuItem("Save Report &Database As...", null, this.SaveDatabaseAs_Click),
                new ToolStripSeparator()
            };
            // This relies on Exit being the last File item. With the nine items from
            // InitializeCatalog, Exit is at index 8, so the database items take indices 8 to 11
            // and Exit moves to 12.
            int exitIndex = this.fileMenu.DropDownItems.Count - 1;
            for (int i = 0; i < databaseMenuItems.Length; i++)
            {
                this.fileMenu.DropDownItems.Insert(exitIndex + i, databaseMenuItems[i]);
            }
        }

        /// <summary>
        /// This runs once per pass, so a looped run stores one report for each pass.
        /// </summary>
        partial void OnTestPlanPassComplete(Report report)
        {
            this.facadeTestPlanControl.StoreReport(report);
        }

        /// <summary>
        /// The report itself is not used here. The facade's ReportOptions alone decides whether the
        /// pass/fail dialog appears, with this form as its owner.
        /// </summary>
        partial void OnRunFinished(Report report)
        {
            if (this.facadeTestPlanControl.ReportOptions.ShowPassFailDialog)
            {
                this.facadeTestPlanControl.ShowPassFailDialog(this);
            }
        }

        /// <summary>
        /// These handlers pass the request straight to the facade, which shows whatever dialogs the
        /// command needs.
        /// </summary>
        private void ReportControlToolStrip_ViewReportDatabase(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ViewReportDatabase();
        }

        private void ReportControlToolStrip_ViewLatestReport(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ViewLatestReport();
        }

        private void ReportControlToolStrip_ViewReportOptions(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ViewReportOptions();
        }

        private void NewDatabase_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.NewDatabase();
        }

        private void OpenDatabase_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.OpenDatabase();
        }

        private void SaveDatabaseAs_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.SaveDatabaseAs();
        }
    }
}
