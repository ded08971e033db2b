/*
 * Builds a Node tree from a Capability hierarchy. CreateTree first recurses up through the
 * parents, then links each level under the one above it and expands the children of each level.
 * Every node's TaskFactory comes from TaskFactoryControl and is given the selectedTaskFactory
 * field. CreateTree overwrites that field with each parent node's Task, so the factory handed on
 * depends on how far the walk has gone.
 */
using System.Linq;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.PlugInSys
{
    /// <summary>
    /// Base class for testnode creation
    /// </summary>
    public class CreateRequiredTestNodeTree
    {
        /// <summary>
        /// This is shared, mutable state that CreateTree reassigns, so results depend on earlier
        /// calls on the same instance.
        /// </summary>
        private TaskFactory selectedTaskFactory;

        /// <summary>
        /// Creates the testnode.
        /// </summary>
        /// <param name="selectedTaskFactory">The selected task factory.</param>
        public CreateRequiredTestNodeTree(TaskFactory selectedTaskFactory)
        {
            this.selectedTaskFactory = selectedTaskFactory;
        }

        /// <summary>
        /// Creates the tree.
        /// </summary>
        /// <param name="capability">The capability.</param>
        /// <param name="toParentCapability">The selected capability</param>
        /// <returns>return TestNode</returns>
        public Node CreateTree(Capability capability, Capability toParentCapability)
        {
            Node node;
            // Recursion stops at a root capability or when the names match. For example, with C
            // under B under A and toParentCapability A, A's node is built first, then B's under
            // it, then C's under B's.
            if (capability.Parent != null && capability.Name != toParentCapability.Name)
            {
                Node parentNode = CreateTree(capability.Parent, toParentCapability);
                // The node for this level is created against its parent node's task.
                selectedTaskFactory = parentNode.Task;
                node = CreateTestNodeFromCapability(capability);
                parentNode.AddTestNodeChild(node);
            }
            else
            {
                node = CreateTestNodeFromCapability(capability);
            }
            // Child expansion runs at every level of the upward walk, not only for the requested
            // capability.
            CreateChildTree(capability, node);
            return node;
        }

        protected void CreateChildTree(Capability capabilityParent, Node parentTree)
        {
            if (capabilityParent.AutoCreateChildren)
            {
                // Sub-capabilities are visited in the reverse of the order Values enumerates them,
                // and each is expanded recursively.
                foreach (Capability capability in capabilityParent.Capabilities.Values.Reverse())
                {
                    Node node = CreateTestNodeFromCapability(capability);
                    parentTree.AddTestNodeChild(node);
                    CreateChildTree(capability, node);
                }
            }
        }

        protected Node CreateTestNodeFromCapability(Capability cap)
        {
            Node node = null;

            bool floating = false;
            // Floating is read only for instrument capabilities; all others stay not floating.
            if (cap.IsInstrument)
            {
                var instrument = cap as Instrument;
                floating = instrument.Floating;
            }

            TaskFactory task = CreateTaskFactory(cap, selectedTaskFactory);

            // Locked and SingleInstanceOnly are set after construction through the initializer.
            node = new Node(task, cap.EnabledDefault, cap.Name,
                            cap.IsInstrument, floating, cap.DontAllowFloatingInstrument)
                       {
                           Locked = cap.Locked,
                           SingleInstanceOnly = cap.SingleInstanceOnly
                       };

            return node;
        }

        private static TaskFactory CreateTaskFactory(Capability cap, TaskFactory taskFactory)
        {
            // CreateInstance is given the capability's path name, its instrument and the current
            // task factory.
            var taskFactoryControl = new TaskFactoryControl(cap.TaskFactoryType);
            return taskFactoryControl.CreateInstance(cap.PathName, cap.Instrument, taskFactory);
        }
    }
}
