using System;

using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    /// <summary>
    /// Finalizes every enabled node's task in a plan tree, depth first, parent before children.
    /// </summary>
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
            bool flag = this.FinalizeTestNode(this.testPlan);
            OnComplete();
            return flag;
        }

        protected virtual void OnComplete()
        {
            Complete(this, EventArgs.Empty);
        }

        private bool FinalizeTestNode(Rendalor.SELNOVAN.CombiTest.TestNode.Node testNode)
        {
            bool flag = true;

            //end the task
            if (testNode.Enabled)
            {
                var finalize = new FinalizeElement(testNode.Task);
                // Execute runs before the && so that a failure earlier in the tree never skips
                // finalizing this node.
                flag = finalize.Execute() && flag;
            }

            //finish the tasks of the children.
            foreach (Node childTestNode in testNode.TestNodes)
            {
                flag = this.FinalizeTestNode(childTestNode) && flag;
            }
            return flag;
        }
    }
}
