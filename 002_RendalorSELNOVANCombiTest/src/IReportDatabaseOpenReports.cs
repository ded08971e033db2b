/*
 * Opens selected reports from a report database, or displays one report already in hand, in both
 * cases optionally showing failures only.
 */
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseOpenReports : IReportDatabaseHelper
    {
        void OpenReports(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports, bool failuresOnly);
        void DisplayReport(Report report, bool failuresOnly);
    }
}
