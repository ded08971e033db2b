using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Log;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
	/// <summary>
	/// Display the tree of capabilities
	/// </summary>
	public class TechCapabilityTree : UserControl, ICapabilityTreeViewer
	{
		private IContainer components; // a list of components to dispose when the class is disposed
		private TreeView tree;
        private SynchronizationContext userInterfaceContext;
        private bool leftMouseButtonDoubleClick = false;
        private long firstMouseDownTime = 0;
        private ReadOnlyCollection<CapabilityTreeNode> capabilityTree;
        private IBaseLogger logger;
        private EventHandler<AddObjectToTestPlanEventArgs> AddObjectToTestPlanEvent;

        /// <summary>
        /// Dispose of the instance of this class
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The logger is cast to IDisposable so it must implement that interface.
            if (disposing)
            {
                ((IDisposable)this.logger).Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is called from the constructor to initialize the layout of the TechCapabilityTree
        /// interface.  It defines all the attributes of the tree control.
        /// </summary>
        private void InitializeComponent()
        {
            this.tree = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.AllowDrop = true;
            this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree.Location = new System.Drawing.Point(0, 0);
            this.tree.Name = "tree";
            this.tree.ShowNodeToolTips = true;
            this.tree.Size = new System.Drawing.Size(150, 150);
            this.tree.TabIndex = 0;
            this.tree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeExpand);
            this.tree.DoubleClick += new System.EventHandler(this.Tree_DoubleClick);
            this.tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeCollapse);
            this.tree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseUp);
            this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseDown);
            this.tree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.Tree_ItemDrag);
            // 
            // TechCapabilityTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tree);
            this.Name = "TechCapabilityTree";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Initializes the interface for the TechCapabilityTree, it first initializes components and then
        /// creates the logger and draws the tree of the given capabilities.
        /// </summary>
        public TechCapabilityTree( ReadOnlyCollection<CapabilityTreeNode> capabilityTree )
        {
            this.InitializeComponent();
            // Captures the UI context of the constructing thread; Enabled relies on it to marshal
            // calls from other threads.
            this.userInterfaceContext = SynchronizationContext.Current;
            this.Font = new Font("Tahoma", 9);

            this.capabilityTree = capabilityTree;
            this.logger = new ApplicationEventLogger("TechCapabilityTreeUI", "CombiTest", false);
            this.DrawEntireTree();            
        }

        /// <summary>
        /// Subscriptions are updated with a lock-free compare-and-swap loop so add and remove may
        /// be called from any thread.
        /// </summary>
        public event EventHandler<AddObjectToTestPlanEventArgs> AddObjectToTestPlan
        {
            add
            {
                EventHandler<AddObjectToTestPlanEventArgs> priorHandler = this.AddObjectToTestPlanEvent;
                EventHandler<AddObjectToTestPlanEventArgs> computedHandler;

                do
                {
                    computedHandler = priorHandler;
                    EventHandler<AddObjectToTestPlanEventArgs> newHandler = (EventHandler<AddObjectToTestPlanEventArgs>)
                                                           Delegate.Combine(computedHandler, value);

                    // Publishes the combined delegate only if the field still holds the value read
                    // before; if another thread changed it meanwhile, the loop retries with the
                    // newer value so no subscription is lost.
                    priorHandler = Interlocked.CompareExchange<EventHandler<AddObjectToTestPlanEventArgs>>(
                                                                   ref this.AddObjectToTestPlanEvent, newHandler, computedHandler);

                } while (priorHandler != computedHandler);
            }

            remove
            {
                EventHandler<AddObjectToTestPlanEventArgs> priorHandler = this.AddObjectToTestPlanEvent;
                EventHandler<AddObjectToTestPlanEventArgs> computedHandler;

                do
                {
                    computedHandler = priorHandler;
                    EventHandler<AddObjectToTestPlanEventArgs> newHandler =
                        (EventHandler<AddObjectToTestPlanEventArgs>)Delegate.Remove(computedHandler, value);

                    // Same retry rule as add: removing a handler that is not present leaves the
                    // list unchanged and the swap still succeeds.
                    priorHandler = Interlocked.CompareExchange<EventHandler<AddObjectToTestPlanEventArgs>>(
                                                               ref this.AddObjectToTestPlanEvent, newHandler, computedHandler);

                } while (priorHandler != computedHandler);
            }
        }

        public bool Enabled
        {
            get { return base.Enabled; }
            // Send runs the assignment synchronously on the UI thread captured in the constructor,
            // so a worker thread can set this; a control built off a UI thread has no context here
            // and this would fail.
            set { this.userInterfaceContext.Send(val => base.Enabled = value, null); }
        }

        public void DrawEntireTree()
        {
            // Rebuilds from scratch, so calling this again replaces all nodes rather than
            // appending.
            this.tree.Nodes.Clear();
            
            foreach (CapabilityTreeNode node in capabilityTree)
            {
                AddInstrumentToTree( node );
            }
        }

        /// <summary>
        /// Create a tree node to display an object
        /// </summary>
        /// <param name="capability">object to display</param>
        /// <returns>a new display node for this object</returns>
        private static TreeNode CreateTreeNode(CapabilityTreeNode capability )
        {
            TreeNode newNode = new TreeNode( capability.Name);
            newNode.Tag = capability;

            if ( null != capability.InfoText )
            {
                newNode.ToolTipText = capability.InfoText;
            }
            newNode.ContextMenu = capability.ContextMenu;
            // Non-selectable capabilities stay in the tree but are drawn grey; double click skips
            // them.
            if ( !capability.Selectable )
            {
                newNode.ForeColor = System.Drawing.SystemColors.GrayText;
            }
            return newNode;
        }

        /// <summary>
        /// Add an instruments and its capabilities to the tree.
        /// </summary>
        /// <param name="node">capability tree root node with all the capabilities of the instruments</param>
        private void AddInstrumentToTree(CapabilityTreeNode node)
        {
            // Root instrument nodes keep the default colour and no tooltip, unlike capability
            // nodes made by CreateTreeNode.
            TreeNode instrumentNode = new TreeNode( node.Name );
            instrumentNode.Tag = node;
            instrumentNode.ContextMenu = node.ContextMenu;

            AddCapabilitiesToTree(instrumentNode, node);

            tree.Nodes.Add(instrumentNode);
        }

        /// <summary>
        /// Add the capabilities of an instrument to the node for the instrument
        /// </summary>
        /// <param name="capNode">parent node to add the capabilites to</param>
        /// <param name="capRoot">capability tree node</param>
        private void AddCapabilitiesToTree(TreeNode capNode, CapabilityTreeNode capRoot)
        {
            foreach (CapabilityTreeNode node in capRoot.Nodes)
            {
                TreeNode itemNode = CreateTreeNode( node );
                capNode.Nodes.Add(itemNode);

                // Recurses depth first, so the display tree mirrors the capability tree at any
                // depth.
                if (node.Nodes.Count > 0)
                {
                    AddCapabilitiesToTree(itemNode, node);
                }
            }
        }

        /// <summary>
        /// Double clicking a capability adds the capability to the test plan.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tree_DoubleClick(object sender, EventArgs e)
        {
            // Nothing is added when no node is selected, the tag is not a capability node, or the
            // node is greyed out or only a separator.
            CapabilityTreeNode node = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as CapabilityTreeNode;
            if (node != null && node.Selectable && !node.SeparatorOnly)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    this.OnAddObjectToTestPlan(node.Capability);
                }
                catch (System.Exception ex)
                {
                    // Collects the message of every nested exception, outermost first, so the log
                    // shows the full cause chain; the error is logged, not rethrown.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(ex.Message);
                    while (ex.InnerException != null)
                    {
                        sb.AppendLine(ex.InnerException.Message);
                        ex = ex.InnerException;
                    }

                    this.logger.Log(sb.ToString());
                }
                finally
                {
                    // Restores the cursor even when a handler throws.
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Event to send when a capability is to be added to the test plan
        /// </summary>
        /// <param name="item">item selected</param>
        private void OnAddObjectToTestPlan(object item)
        {
            // Copies the delegate first so a concurrent unsubscribe cannot null it between the
            // check and the call.
            EventHandler<AddObjectToTestPlanEventArgs> handler = this.AddObjectToTestPlanEvent;
            if (null != handler)
            {
                handler(this, new AddObjectToTestPlanEventArgs(item));
            }
        }

        /// <summary>
        /// Handle the mouse down event on the tree control, use it to record the time to 
        /// determine if a single mouse click or double click occurred.
        /// </summary>
        /// <param name="sender">unused parameter</param>
        /// <param name="e">Mouse event data</param>
        private void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            // Ticks are 100 ns units, so the double-click time in milliseconds is scaled by 10000;
            // with a 500 ms setting, presses up to 5,000,000 ticks apart count as a double click.
            if ( (DateTime.Now.Ticks - this.firstMouseDownTime) <= (SystemInformation.DoubleClickTime * TimeSpan.TicksPerMillisecond) )
            {
                this.leftMouseButtonDoubleClick = true;
            }
            else
            {
                this.leftMouseButtonDoubleClick = false;
            }

            // Each press becomes the reference for the next one, so three quick presses give two
            // double-click flags.
            this.firstMouseDownTime = DateTime.Now.Ticks;
            // Selects the node under the pointer on press so the double-click handler and context
            // menu act on it; clicks on empty space clear the selection.
            tree.SelectedNode = tree.GetNodeAt(e.X, e.Y);
        }

        /// <summary>
        /// Handler for tree collapse events, if this is a double click event we want
        /// to do nothing and cancel the event so it doesn't cause the tree to collapse.
        /// </summary>
        /// <param name="sender">Tree view that sent event</param>
        /// <param name="e">Information about the event</param>
        private void Tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // A double click on a node would toggle it; only a user collapse during a double click
            // is cancelled, and the expand handler lets expansion through, so double-clicking adds
            // to the plan without folding the tree.
            if (this.leftMouseButtonDoubleClick && e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
            else
            {
                // Any other collapse resets the press time so the next press is never read as the
                // second half of a double click.
                this.firstMouseDownTime = 0;
            }
        }

        /// <summary>
        /// Handler for tree expand events, if this is a double click event we want
        /// to do nothing and not prevent the event from propagating so that the 
        /// tree expands.
        /// </summary>
        /// <param name="sender">Tree view that sent event</param>
        /// <param name="e">Information about the event</param>
        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // allow expansion
            if (this.leftMouseButtonDoubleClick && e.Action == TreeViewAction.Expand)
            {
            }
            else
            {
                // Same reset as on collapse, so a following click starts a fresh timing.
                this.firstMouseDownTime = 0;
            }
        }

        /// <summary>
        /// Drag an item from the tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged TreeNode itself is the drag data; drop targets must accept a Move of a
            // TreeNode.
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        /// <summary>
        /// Mouse up event occurred on the tree
        /// </summary>
        /// <param name="sender">Tree component</param>
        /// <param name="e">Mouse event data</param>
        private void Tree_MouseUp(object sender, MouseEventArgs e)
        {
            tree.SelectedNode = tree.GetNodeAt(e.X, e.Y);
        }
    }
}
