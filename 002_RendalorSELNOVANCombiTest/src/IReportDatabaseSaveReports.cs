/*
 * Saves a selection of reports from a report database under a new database file name and reports
 * success as a bool.
 */
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseSaveReports : IReportDatabaseHelper
    {
        bool SaveReports(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports, string newDatabaseFileName);
    }
}
