/*
 * Holds a fixed description of one entry in a capability tree: its display name, info text,
 * context menu, whether it can be selected, an attached capability object and whether it is only a
 * separator. It also holds a list of child entries that callers fill through Nodes.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest
{
    public class CapabilityTreeNode
    {
        private readonly string name;
        private readonly string infoText;
        private readonly ContextMenu contextMenu;
        private readonly bool selectable;
        private readonly object capability;
        private readonly bool separatorOnly;
        /// <summary>
        /// The constructor creates this list empty, and it is exposed only through the getter, so
        /// children are added to this one collection in place. The shown code never reassigns the
        /// field.
        /// </summary>
        private Collection<CapabilityTreeNode> nodes;

        public CapabilityTreeNode(string name, string infoText, ContextMenu contextMenu, bool selectable, object capability, 
                                  bool separatorOnly)
        {
            this.name = name;
            this.infoText = infoText;
            this.contextMenu = contextMenu;
            this.selectable = selectable;
            this.capability = capability;
            this.separatorOnly = separatorOnly;
            nodes = new Collection<CapabilityTreeNode>();
        }

        public string Name
        {
            get { return name; }
        }

        public string InfoText
        {
            get { return infoText; }
        }

        public ContextMenu ContextMenu
        {
            get { return contextMenu; }
        }

        public bool Selectable
        {
            get { return selectable; }
        }

        public object Capability
        {
            get { return capability; }
        }

        public bool SeparatorOnly
        {
            get { return separatorOnly; }
        }

        public Collection<CapabilityTreeNode> Nodes
        {
            get { return nodes; }
        }
    }
}
