using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.PlugInSys
{
    /// <summary>
    /// Specifies the behavior required of a tree constructing object that allows test node tree creation.
    /// </summary>

    internal interface ICreateTestNodeTree
    {
        /// <summary>
        /// Builds a node tree for a capability under the selected node.
        /// </summary>
        Node CreateTestNodeTree(Capability capability, BaseNode selectedTestNode);
    }
}
