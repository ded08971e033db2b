/*
 * Turns a Capability into a test node tree for ObjectToTestNodeController, which finds this
 * converter by the TypeName it reports. Convert adds parent nodes only when the capability's
 * direct parent is not named like the selected node. ConvertFull always adds a node for the direct
 * parent and goes further up until it reaches an ancestor with the selected node's name. Both
 * return null for any item that is not a Capability.
 */
using System;

using Rendalor.SELNOVAN.CombiTest.PlugInSys;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

namespace Rendalor.SELNOVAN.CombiTest
{
    public class CapabilityConverter : IObjectToTestNodeConverter
    {
        public string TypeName
        {
            // The key is the simple name "Capability", so subclasses also reach this converter
            // through the controller's base-type walk.
            get { return typeof(Capability).Name; }
        }

        public Node Convert(object item, Node selectedTestNode)
        {
            Node node = null;

            var capability = item as Capability;
            if (capability != null)
            {
                var creator = new CreateFullTestNodeTreeWithRequiredParents();
                node = creator.CreateTestNodeTree(capability, selectedTestNode);
            }

            return node;
        }

        public Node ConvertFull(object item, Node selectedTestNode)
        {
            Node node = null;

            var capability = item as Capability;
            if (capability != null)
            {
                var creator = new CreateFullTestNodeTree();
                node = creator.CreateTestNodeTree(capability, selectedTestNode);
            }

            return node;
        }
    }
}
