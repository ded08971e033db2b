/*
 * Shows a test plan catalog and tracks which catalog is selected and which plan was loaded from
 * it. It raises events asking for a new catalog to be created or an existing one opened.
 */
using System;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface ITestPlanCatalogViewer
    {
        event EventHandler CreateNewTestPlanCatalog;
        event EventHandler OpenTestPlanCatalog;

        ICatalog<Rendalor.SELNOVAN.CombiTest.TestPlan.Plan, Rendalor.SELNOVAN.CombiTest.TestPlan.Properties> SelectedCatalog { get; set;}
        
        Plan LoadedTestPlan { get; }
        bool ShowCatalog(ICatalog<Rendalor.SELNOVAN.CombiTest.TestPlan.Plan, Rendalor.SELNOVAN.CombiTest.TestPlan.Properties> catalog);
    }
}
