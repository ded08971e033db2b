using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using System.Linq;

namespace Rendalor.SELNOVAN.CombiTest.PlugInSys
{
    /// <summary>
    /// Base for builders that turn capabilities into test node trees. The shared
    /// selectedTaskFactory is passed to each new node's task factory, so the order in which nodes
    /// are created matters.
    /// </summary>
    public abstract class CreateTestNodeTree
    {
        //the selected test node at top level for branch.
        //the child of this calls should not access this!
        //as will effect the others after it!
        private TaskFactory selectedTaskFactory;

        protected TaskFactory SelectedTaskFactory
        {
            get { return this.selectedTaskFactory; }
            set { this.selectedTaskFactory = value; }
        }

        /// <summary>
        /// Create the test node child tree for the selected capability
        /// </summary>
        /// <param name="parentTree">The tree for the parent for the child to be added to</param>
        /// <param name="capability">The selected capability</param>
        protected void CreateChildTree(Node parentTree, Capability capability, bool createTaskFactory)
        {
            if (capability.AutoCreateChildren)
            {
                // Children are visited in reverse, on the assumption that AddTestNodeChild inserts
                // at the front, so they end up in declared order. Recursion continues only while
                // AutoCreateChildren is set.
                foreach (var child in capability.Capabilities.Values.Reverse())
                {
                    Node childElement = this.CreateTestNodeFromCapability(child, createTaskFactory);
                    parentTree.AddTestNodeChild(childElement);
                    this.CreateChildTree(childElement, child, createTaskFactory);
                }
            }
        }

        /// <summary>
        /// Create the test node parent tree for the selected capability.
        /// Gets parent capability and goes up until no parents. Creates test
        /// tree up until this point, with the assumption the parents are Required
        /// otherwise we wouldn't have gone down this route.
        /// </summary>
        /// <param name="capability">The selected capability</param>
        protected Node CreateParentTree(Capability capability, bool createTaskFactory)
        {
            // Builds the chain from the root down and returns the deepest node. The caller must
            // attach its node to the returned node, not to the root.
            Node node;

            if (capability.Parent != null)
            {
                Node parent = this.CreateParentTree(capability.Parent, createTaskFactory);
                node = this.CreateTestNodeFromCapability(capability, createTaskFactory);
                parent.AddTestNodeChild(node);
            }
            else
            {
                node = this.CreateTestNodeFromCapability(capability, createTaskFactory);
            }

            return node;
        }

        protected Node CreatePartialParentTree(Capability capability, string stopAtParent, bool createTaskFactory)
        {
            Node node;

            // Recursion stops at the ancestor named stopAtParent, which itself gets a node as the
            // top of the partial chain. The comparison is by Name only.
            if (capability.Parent != null && capability.Parent.Name != stopAtParent)
            {
                Node parent = this.CreatePartialParentTree(capability.Parent, stopAtParent, createTaskFactory);
                // Each level's factory is built from its parent's task. Because this field is
                // changed, callers must reset it before building sibling branches.
                this.selectedTaskFactory = parent.Task;
                node = this.CreateTestNodeFromCapability(capability, createTaskFactory);
                parent.AddTestNodeChild(node);
            }
            else
            {
                node = this.CreateTestNodeFromCapability(capability, createTaskFactory);
            }

            return node;
        }

        protected Node CreateTestNodeFromCapability(Capability cap, bool createTaskFactory)
        {
            Node node = null;

            bool floating = false;

            if (cap.IsInstrument)
            {
                // The cast trusts IsInstrument. If it is set on a capability that is not an
                // Instrument, instrument is null and the next line throws.
                var instrument = cap as Instrument;
                floating = instrument.Floating;
            }
            
            if (createTaskFactory)
            {
                node = new Node(
                    CreateTaskFactory(cap, this.selectedTaskFactory), cap.EnabledDefault, 
                    cap.Name, cap.IsInstrument, floating, cap.DontAllowFloatingInstrument);
            }
            else
            {
                node = new Node(cap.Name, cap.EnabledDefault, cap.IsInstrument, floating, cap.DontAllowFloatingInstrument);
            }

            node.Locked = cap.Locked;
            node.SingleInstanceOnly = cap.SingleInstanceOnly;
            
            return node;
        }

        private static TaskFactory CreateTaskFactory(Capability cap, TaskFactory taskFactory)
        {
            var factoryController = new TaskFactoryControl(cap.TaskFactoryType);
            return factoryController.CreateInstance(cap.PathName, cap.Instrument, taskFactory);
        }
    }
}
