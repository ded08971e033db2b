/*
 * Shows a report's pass or fail outcome in a dialog owned by a given window.
 */
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IPassFailDialog
    {
        bool ShowPassFailDialog(Report report, IWin32Window owner);
    }
}
