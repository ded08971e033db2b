/*
 * Finalizes a test plan by walking its node tree depth-first: each enabled node's task is
 * finalized with a FinalizeElement, then all its children are visited. The success flags are
 * combined so that one failure makes Execute return false, but every remaining node is still
 * visited. Complete is raised after the walk whether it succeeded or not.
 */
using System;

using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public class TestPlanFinalize
    {
        private Plan testPlan;

        public TestPlanFinalize(Plan testPlan)
        {
            this.testPlan = testPlan;
        }

        public event EventHandler Complete = delegate { };

        public bool Execute()
        {
            bool success = this.FinalizeTestNode(this.testPlan);
            // Raised even when some node failed to finalize; the return value carries the outcome.
            OnComplete();
            return success;
        }

        protected virtual void OnComplete()
        {
            Complete(this, EventArgs.Empty);
        }

        private bool FinalizeTestNode(Rendalor.SELNOVAN.CombiTest.TestNode.Node testNode)
        {
            bool success = true;

            //end the task
            if (testNode.Enabled)
            {
                var finalize = new FinalizeElement(testNode.Task);
                // Execute is evaluated before success, so a node is still finalized after an
                // earlier failure. For example, false from the first node then true from the
                // second still gives false.
                success = finalize.Execute() && success;
            }

            //finish the tasks of the children.
            foreach (Node childTestNode in testNode.TestNodes)
            {
                // The recursive call likewise comes first, so every child subtree is walked no
                // matter what happened before.
                success = this.FinalizeTestNode(childTestNode) && success;
            }
            return success;
        }
    }
}
