/*
 * Gathers the application's commands for test plans, plan catalogs and report databases behind one
 * surface. It exposes the current catalog and report database file names and the report options.
 * It raises events when either file changes and when a test plan starts, stops or finishes
 * running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IFacadeTestPlanControl
    {
        event EventHandler UpdateCatalogFile;
        event EventHandler UpdateDatabaseFile;

        event EventHandler StartedRunningTestPlan;
        event EventHandler TestPlanStoppedRunning;
        event EventHandler FinishedRunningTestPlan;

        string ReportDatabaseFileName { get; }
        string TestPlanCatalogFileName { get; }
        ReportOptions ReportOptions { get; }

        void NewTestPlan();
        bool SaveTestPlan();
        void SaveTestPlanAs();

        void NewCatalog();
        void OpenCatalog();
        void ViewCatalog();

        void NewDatabase();
        void OpenDatabase();
        void SaveDatabaseAs();

        bool CloseApplication();

        void ShowAbout();

        bool OpenTestPlanFromFile(string fileName);
        void ShowPassFailDialog(IWin32Window owner);
    }
}
