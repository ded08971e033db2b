/*
 * Builds the test node tree for a capability being added under a selected node. Parent nodes are
 * built only for the ancestors between the capability and the selected node, and without task
 * factories. The capability's own node and all its auto-created children get task factories. The
 * SelectedTaskFactory field is set before nodes are created, because CreateTestNodeFromCapability
 * passes it on as the parent factory.
 */
using System;

using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.PlugInSys
{
    public class CreateFullTestNodeTreeWithRequiredParents : CreateTestNodeTree, ICreateTestNodeTree 
    {
        public Node CreateTestNodeTree(Capability capability, BaseNode selectedTestNode)
        {
            if (selectedTestNode == null)
            {
                throw new ArgumentNullException("selectedTestNode");
            }

            // Set before any node is created, since every task factory created later uses this
            // value as its parent factory.
            SelectedTaskFactory = selectedTestNode.Task;//this is to store retain this through for the children.
            Node parent = null;

            // If the direct parent has the selected node's name, the new node goes straight under
            // the selected node and no parent chain is built.
            if (capability.Parent != null && capability.Parent.Name != selectedTestNode.Name)
            {
                // Starting at the direct parent, this goes up until the next ancestor would have
                // the selected node's name, then builds the nodes from the top down. It returns
                // the direct parent's node.
                parent = this.CreatePartialParentTree(capability.Parent, selectedTestNode.Name, false);
                // The capability's own task factory then uses the direct parent node's Task as its
                // parent instead of the selected node's.
                this.SelectedTaskFactory = parent.Task;
            }

            var node = this.CreateTestNodeFromCapability(capability, true);
            if (parent != null)
            {
                parent.AddTestNodeChild(node);
            }
            CreateChildTree(node, capability, true);

            // Returns the capability's own node, not the top of any parent chain built above;
            // those ancestors are linked only through AddTestNodeChild.
            return node;
        }

        /// <summary>
        /// Unlike CreateTestNodeTree, this accepts a null selected node and builds every ancestor
        /// up to the root. It creates the capability's node before the parents, so that node's
        /// factory still takes the selected node's Task as its parent.
        /// </summary>
        public Node CreateTestNodeTreeOld(Capability capability, BaseNode selectedTestNode)
        {
            if (selectedTestNode != null)
            {
                this.SelectedTaskFactory = selectedTestNode.Task;
            }
			else
			{
				this.SelectedTaskFactory = null;
			}

            var node = this.CreateTestNodeFromCapability(capability, true);

            if (capability.Parent != null)
            {
                Node parent = this.CreateParentTree(capability.Parent, false);
                parent.AddTestNodeChild(node);
            }

            this.CreateChildTree(node, capability, true);

            return node;
        }
    }
}
