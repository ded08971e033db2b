using System;

using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

namespace Rendalor.SELNOVAN.CombiTest.PlugInSys
{
    public class CreateFullTestNodeTree : CreateTestNodeTree, ICreateTestNodeTree 
    {
        /// <summary>
        /// Builds the whole ancestor chain up to the selected node, including its task factories,
        /// then the capability and its children.
        /// </summary>
        public Node CreateTestNodeTree(Capability capability, BaseNode selectedTestNode)
        {
            if (selectedTestNode == null)
            {
                throw new ArgumentNullException("selectedTestNode");
            }

            SelectedTaskFactory = selectedTestNode.Task;//this is to store retain this through for the children.
            Node parent = null;

            //create with parents needed!!! all instruments parents...
            if (capability.Parent != null)
            {
                parent = this.CreatePartialParentTree(capability.Parent, selectedTestNode.Name, true);
                // The partial chain leaves SelectedTaskFactory pointing at the last ancestor.
                // Resetting it means the capability and its children chain from the selected
                // node's task instead.
                SelectedTaskFactory = selectedTestNode.Task;//point at the main node before getting on the children.
            }

            var node = this.CreateTestNodeFromCapability(capability, true);
            if (parent != null)
            {
                parent.AddTestNodeChild(node);
            }
            this.CreateChildTree(node, capability, true);

            return node;
        }     
    }
}
