/*
 * Describes a viewer that can be enabled or disabled and raises an event asking to add an object
 * to the test plan.
 */
using System;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface ICapabilityTreeViewer
    {
        bool Enabled { get; set; }

        event EventHandler<AddObjectToTestPlanEventArgs> AddObjectToTestPlan;
    }
}
