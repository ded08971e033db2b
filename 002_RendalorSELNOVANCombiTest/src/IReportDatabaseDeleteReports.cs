/*
 * Deletes a given set of reports from a report database. Progress text, the completion event and
 * cancellation come from the shared helper contract.
 */
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseDeleteReports : IReportDatabaseHelper
    {
        void Delete(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports);
    }
}
