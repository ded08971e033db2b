using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Specifies the behavior required of an object that allows configuration viewer.
    /// A ConfigViewer enables the user to manipulate a  Test Plan configuration
    /// </summary>
    public interface ITestPlanConfigViewer
    {
        /// <summary>
        /// Shows the configuration of one plan or of a multi-plan.
        /// </summary>
        void ShowConfiguration(Plan testPlan);
        void ShowConfiguration(MultiPlan multiPlan);
    }
}
