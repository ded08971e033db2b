/*
 * Shows a report database in a dialog, optionally together with report options to apply.
 */
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseViewer
    {
        void ShowDialog(IReportDatabase database);
        void ShowDialog(IReportDatabase database, ReportOptions reportOptions);
    }
}
