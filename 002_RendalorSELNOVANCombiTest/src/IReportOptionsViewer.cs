/*
 * Shows report options in a dialog and returns the resulting options.
 */
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportOptionsViewer
    {
        ReportOptions ShowDialog(ReportOptions settings);
    }
}
