/*
 * Turns a CapabilityTreeNode into a test-node tree for the selected test node by taking its
 * Capability and handing it to a tree builder. Convert uses
 * CreateFullTestNodeTreeWithRequiredParents and ConvertFull uses CreateFullTestNodeTree. Both pass
 * the capability and selectedTestNode on unchanged, and both return null when the item or its
 * Capability has the wrong type.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// to convert to testnode
    /// </summary>
    public class CapabilityTreeNodeConverter : IObjectToTestNodeConverter
    {
        /// <summary>
        /// type name
        /// </summary>
        public string TypeName
        {
            // Returns the simple type name without its namespace, which is the string
            // CapabilityTreeNode.
            get { return typeof (CapabilityTreeNode).Name; }
        }

        /// <summary>
        /// convert
        /// </summary>
        /// <param name="item"></param>
        /// <param name="selectedTestNode"></param>
        /// <returns></returns>
        public Rendalor.SELNOVAN.CombiTest.TestNode.Node Convert(object item, Rendalor.SELNOVAN.CombiTest.TestNode.Node selectedTestNode)
        {
            Rendalor.SELNOVAN.CombiTest.TestNode.Node newNode = null;
            // The "as" cast yields null for a null item or any other type, so newNode stays null
            // instead of an exception being thrown.
            var treeNode = item as CapabilityTreeNode;
            if (treeNode != null)
            {
                // A Capability of another type also fails the cast, and the method returns null.
                var capability = treeNode.Capability as Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Capability;
                if (capability != null)
                {
                    // A fresh builder is made on every call, so no builder state carries over
                    // between conversions.
                    var createCaps = new Rendalor.SELNOVAN.CombiTest.PlugInSys.CreateFullTestNodeTreeWithRequiredParents();
                    newNode = createCaps.CreateTestNodeTree(capability, selectedTestNode);
                }
            }

            return newNode;
        }

        /// <summary>
        /// convert
        /// </summary>
        /// <param name="item"></param>
        /// <param name="selectedTestNode"></param>
        /// <returns></returns>
        public Rendalor.SELNOVAN.CombiTest.TestNode.Node ConvertFull(object item, Rendalor.SELNOVAN.CombiTest.TestNode.Node selectedTestNode)
        {
            Rendalor.SELNOVAN.CombiTest.TestNode.Node newNode = null;
            var treeNode = item as CapabilityTreeNode;
            if (treeNode != null)
            {
                var capability = treeNode.Capability as Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Capability;
                if (capability != null)
                {
                    // This differs from Convert only in which builder type builds the tree.
                    var createCaps = new Rendalor.SELNOVAN.CombiTest.PlugInSys.CreateFullTestNodeTree();
                    newNode = createCaps.CreateTestNodeTree(capability, selectedTestNode);
                }
            }

            return newNode;
        }
    }
}
