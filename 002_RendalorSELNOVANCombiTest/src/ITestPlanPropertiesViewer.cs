using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Specifies the behavior required of an object that allows properties viewing.
    /// A Properties Viewer enables the user to manipulate Test Plan properties.
    /// </summary>
    public interface ITestPlanPropertiesViewer
    {
        /// <summary>
        /// Returns whether the user accepted the changes.
        /// </summary>
        bool ShowProperties(IProperties properties);
    }
}
