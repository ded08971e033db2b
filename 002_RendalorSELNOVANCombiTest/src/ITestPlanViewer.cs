using System;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Specifies the behavior required of an object that allows tree-like viewing.
    /// A Viewer enables the user to manipulate a Node structure in such
    /// away that each Node's expansion/contraction state can be toggled.
    /// </summary>
    public interface ITestPlanViewer
    {
        event EventHandler OpenTestPlanConfiguration;
        event EventHandler OpenTestPlanProperties;
        /// <summary>
        /// Raised to run only the selected branch.
        /// </summary>
        event EventHandler RunToBranch;

        Plan TestPlan { get; set; }
        /// <summary>
        /// Returns the Test Plan Name without the leading * character if present
        /// </summary>
        string TestPlanName { get; }
        Node SelectTestNode { get; set; }
        bool Enabled { get; set; }

        bool TestNodeIsExpanded(BaseNode node);
        void Clear();
        void RedrawTestPlan();
        /// <summary>
        /// Adds the new node under the selected node.
        /// </summary>
        void AddTestNode(Node selectedTestNode, Node newTestNode);

        void UpdateTestNodeStatus(NodeExecution testNodeExecution);
        /// <summary>
        /// Updates progress bar and time lable.
        /// </summary>
        /// <param name="infoBlock">A struct which contains progress%, status, and elapsed time.</param>
        void UpdateProgress(InfoBlock infoBlock);
        /// <summary>
        /// Shows the loop counter against the loop settings.
        /// </summary>
        void UpdateLoopCounter(LoopSettings loopSettings, int loopCounter);
        void ClearProgress();
    }
}
