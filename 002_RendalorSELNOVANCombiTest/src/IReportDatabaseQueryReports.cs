/*
 * Runs a report query against a report database as a cancellable helper operation.
 */
using Rendalor.SELNOVAN.CombiTest.Database;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseQueryReports : IReportDatabaseHelper
    {
        void Query(IReportDatabase database, ReportQuery queryCommand);
    }
}
