using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    // Enumeration reprenting the dragged object types
    internal enum DraggedObjectType
    {
        /// <summary>
        /// Unknown is the first member, so it is the default value of this type.
        /// </summary>
        Unknown, TreeNode, Capability
    };
}
