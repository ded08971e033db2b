/*
 * Displays a single report to the user.
 */
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportViewer
    {
        void DisplayReport(Report report);
    }
}
