/*
 * Panel that raises new, save, properties, clear and catalog requests for the test plan, and is
 * enabled or disabled as a whole.
 */
using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface ITestPlanControlPanel
    {
        event EventHandler NewTestPlan;
        event EventHandler SaveTestPlan;
        event EventHandler ViewTestPlanProperties;
        event EventHandler ClearTestPlan;
        event EventHandler ViewTestPlanCatalog;

        void PanelState(bool state);
    }
}
