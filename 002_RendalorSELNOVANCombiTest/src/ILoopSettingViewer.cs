using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Specifies the behavior required of an object that allows loop settings viewing.
    /// A LoopSetting Viewer enables the user to manipulate running loop settings.
    /// </summary>
    public interface ILoopSettingViewer
    {
        /// <summary>
        /// Returns the settings the user edited, starting from the given ones.
        /// </summary>
        LoopSettings ShowDialog(LoopSettings settings);
    }
}
