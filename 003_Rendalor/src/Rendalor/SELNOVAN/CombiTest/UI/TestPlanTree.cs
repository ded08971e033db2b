namespace Rendalor.SELNOVAN.CombiTest.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Rendalor.SELNOVAN.CombiTest.Log;
    using Rendalor.SELNOVAN.CombiTest.PlugIn;
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
    using Rendalor.SELNOVAN.CombiTest.PlugInSys;
    using Rendalor.SELNOVAN.CombiTest.Task;
    using Rendalor.SELNOVAN.CombiTest.TestNode;
    using Rendalor.SELNOVAN.CombiTest.TestPlan;
    using Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers;
    using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

    /// <summary>
    /// TestPlanTree control.
    /// </summary>
    public partial class TestPlanTree : UserControl
    {
        /// <summary>
        /// Passed colour.
        /// </summary>
        private static readonly Color PassedColour = Color.Green;

        /// <summary>
        /// Failed colour.
        /// </summary>
        private static readonly Color FailedColour = Color.Red;

        /// <summary>
        /// Completed colour.
        /// </summary>
        private static readonly Color CompletedColour = Color.Blue;

        /// <summary>
        /// The width of a space within the current font.
        /// </summary>
        private static int textSpaceWidth;

        /// <summary>
        /// The synchronization context used to access the tree from a specific thread.
        /// </summary>
        private SynchronizationContext userInterfaceContext;

        /// <summary>
        /// Logger.
        /// </summary>
        private IBaseLogger logger;

        /// <summary>
        /// Messaging object
        /// </summary>
        private UserMessages userMsgs;

        /// <summary>
        /// Internal variable to remember left mouse button down status
        /// </summary>
        private bool leftMouseButtonDoubleClick = false;

        /// <summary>
        /// Internal variable to remember the first mouse button down UTC time for use in determining if the left button was double clicked
        /// </summary>
        private long firstMouseDownTime = 0;

        /// <summary>
        /// Test plan items.
        /// </summary>
        private Plan testPlan;

        /// <summary>
        /// Drag and drop: The previous tree node that was involved in the drag and drop.
        /// It is stored so that it can be highlighted as not being used for a drag and
        /// drop opperation.
        /// </summary>
        private TreeNode previousTreeNode;

        /// <summary>
        /// Remembers which tree node was selected before the drag and drop occurred.
        /// Used when dragging within the tree.
        /// </summary>
        private TreeNode savedSelectedTreeNode;

        /// <summary>
        /// Drag and drop: Track the top tree node during the drag and drop.
        /// </summary>
        private TreeNode topNode;

        /// <summary>
        /// Drag and drop: The dragged test node.
        /// </summary>
        private Node draggedTestNode;

        /// <summary>
        /// Capability only used when the test node being dragged is a capability.
        /// </summary>
        private Capability draggedCapability;

        /// <summary>
        /// Capability only used when the test node being dragged is a capability.
        /// </summary>
        private Capability draggedParentCapability;

        /// <summary>
        /// Drag and drop: The selected drop test node.
        /// </summary>
        private Node selectedDropTestNode;

        /// <summary>
        /// Drag and drop: The type of object being dragged.
        /// </summary>
        private DraggedObjectType draggedType;

        /// <summary>
        /// Drag and drop: The insert location of the item.
        /// </summary>
        private InsertNodeLocation insertLocation;

        /// <summary>
        /// Font supplier for tree nodes
        /// </summary>
        private FontSupplier fontSupplier;

        /// <summary>
        /// Used to indicate if the currently selected test node is undergoing a tree reordering sort (sorting, moving, testing).
        /// </summary>
        private bool isTestPlanUnderSort;

        /// <summary>
        /// Used to short-circuit test plan refreshing when updating multiple child nodes.
        /// </summary>
        private bool multipleCheckBoxUpdates;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestPlanTree" /> class.
        /// </summary>
        /// <param name="testPlan">Test plan instance.</param>
        public TestPlanTree(Plan testPlan)
        {
            // Captured on the constructing thread, which must be the UI thread. UpdateNodeStatus
            // and EnsureVisible later marshal to this context, and if the context is null those
            // calls fail.
            userInterfaceContext = SynchronizationContext.Current;

            this.testPlan = testPlan;
            InitializeComponent();
            // The field is static, so the last constructed instance sets it for all instances. It
            // is measured with the control font after InitializeComponent has assigned that font,
            // so it must stay after that call. The padding divides by this value, so it must be
            // non-zero.
            textSpaceWidth = TextRenderer.MeasureText(" ", Font).Width;

            // Initialize font supply
            fontSupplier = new FontSupplier(Font);

            // Initialize user messaging
            userMsgs = new UserMessages("TreeMsgs.xml", UIHelpers.MsgBoxOptions(this));

            // Initialize Logging
            logger = new ApplicationEventLogger("TestPlanTreeUI", "CombiTest", false);

            // The menu text starts out matching the plan's lock state.
            if (this.testPlan.Locked)
            {
                this.lockToolStripMenuItem.Text = "Unlock Test Plan";
            }
            else
            {
                this.lockToolStripMenuItem.Text = "Lock Test Plan";
            }
        }

        /// <summary>
        /// Event raised to indicate that the Test Plan's configuration is to be opened.
        /// </summary>
        public event EventHandler OpenTestPlanConfiguration;

        /// <summary>
        /// Event raised to indicate that the Test Plan's properties are to be opened.
        /// </summary>
        public event EventHandler OpenTestPlanProperties;

        /// <summary>
        /// Event raised to indicate that the user requested running to branch.
        /// </summary>
        public event EventHandler RunToBranch;

        #region Properties

        /// <summary>
        /// Gets the TestPlan.
        /// </summary>
        /// <value>The TestPlan.</value>
        public Plan TestPlan => testPlan;

        /// <summary>
        /// Gets the selected test node.
        /// </summary>
        /// <value>The selected test node.</value>
        public Node SelectedTestNode { get { return tree.SelectedNode == null ? null : (Node)tree.SelectedNode.Tag; } }
        #endregion Properties

        #region Methods
        #region Public Methods
        /// <summary>
        /// Refresh the view of the Test Plan
        /// </summary>
        public override void Refresh()
        {
            // The refresh runs before statuses are cleared, so tree node 0 exists when
            // ClearNodeStatus needs it.
            RefreshTestPlan();
            ClearNodeStatus(tree.Nodes[0]);
        }

        /// <summary>
        /// Selects the test node.
        /// </summary>
        /// <param name="node">The test node.</param>
        /// <returns>The associated TreeNode</returns>
        public TreeNode SelectTestNode(BaseNode node)
        {
            TreeNode foundTreeNode = FindTreeNode(node);
            tree.SelectedNode = foundTreeNode;
            // FindTreeNode can return null, so this line requires the node to be present in the
            // tree.
            foundTreeNode.EnsureVisible();
            return foundTreeNode;
        }

        /// <summary>
        /// Find a tree node.
        /// </summary>
        /// <param name="testNode">The test node to find.</param>
        /// <returns>The tree node found, or null</returns>
        public TreeNode FindTreeNode(BaseNode testNode)
        {
            TreeNode result = null;

            // A null test node gives a null result instead of an exception. Callers such as
            // SelectTestNode must handle null themselves.
            if (testNode is not null)
            {
                var nodeId = testNode.NodeIdentifier.ToString();

                if ((tree.Nodes is not null) && (tree.Nodes.Count > 0))
                {
                    // Nodes[key] searches only the top level by Name. Deeper nodes are found by
                    // the recursive search below.
                    result = tree.Nodes[nodeId];

                    if (result is null)
                    {
                        foreach (TreeNode treeNode in tree.Nodes)
                        {
                            result = FindTestNode(treeNode, nodeId);
                            if (result is not null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the test node.
        /// </summary>
        /// <param name="selectedTestNode">The selected test node.</param>
        /// <param name="newTestNode">The new test node.</param>
        public void AddTestNode(Node selectedTestNode, Node newTestNode)
        {
            TreeNode selectedTreeNode = FindTreeNode(selectedTestNode);

            if (selectedTreeNode is not null)
            {
                TreeNode newTreeNode = CreateTreeFromTestNode(newTestNode);
                InsertTestNodeInCorrectLocation(selectedTestNode, newTestNode, selectedTreeNode, newTreeNode);

                // Always expand the tree
                newTreeNode.ExpandAll();

                RefreshTestPlan();
            }
        }

        /// <summary>
        /// Updates the node status.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="status">The status of the node.</param>
        /// <param name="result">The result of the node.</param>
        public void UpdateNodeStatus(TreeNode treeNode, StatusType status, ResultType result)
        {
            // Send is synchronous, so the caller blocks until the UI thread has applied the
            // status. A worker thread can therefore rely on the node being updated when this
            // returns.
            userInterfaceContext.Send(state => UpdateNodeStatusOnUIThread(treeNode, status, result), null);
        }

        /// <summary>
        /// Ensures the tree node is visible.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        public void EnsureVisible(TreeNode treeNode)
        {
            // Same marshalling as UpdateNodeStatus. TreeNode members must only be touched on the
            // UI thread.
            userInterfaceContext.Send(state => treeNode.EnsureVisible(), null);
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Inserts the test node in correct location.
        /// </summary>
        /// <param name="selectedTestNode">The selected test node.</param>
        /// <param name="newTestNode">The new test node.</param>
        /// <param name="selectedTreeNode">The selected tree node.</param>
        /// <param name="newTreeNode">The new tree node.</param>
        private static void InsertTestNodeInCorrectLocation(Node selectedTestNode, Node newTestNode, TreeNode selectedTreeNode, TreeNode newTreeNode)
        {
            // A null tree node means nothing is inserted, and there is no error.
            if (newTreeNode is not null)
            {
                // A null parent marks the root. When the new node's parent has the root's name,
                // the new node goes first under the root.
                if ((selectedTestNode.Parent is null) &&
                    (newTestNode.Parent.Name == selectedTestNode.Name))
                {
                    selectedTreeNode.Nodes.Insert(0, newTreeNode);
                }
                else if (selectedTestNode.Name == newTestNode.Parent.Name)
                {
                    selectedTreeNode.Nodes.Insert(0, newTreeNode);
                }
                else if (selectedTestNode.Parent.Name == newTestNode.Parent.Name)
                {
                    selectedTreeNode.Parent.Nodes.Insert(selectedTreeNode.Index + 1, newTreeNode);
                }
                else if (selectedTreeNode.Nodes.Count > 0)
                {
                    selectedTreeNode.Nodes.Insert(0, newTreeNode);
                }
                else
                {
                    // A leaf falls back to being followed by the new node in its parent's list.
                    // Because this uses Parent, the selected tree node must not be the root here.
                    selectedTreeNode.Parent.Nodes.Insert(selectedTreeNode.Index + 1, newTreeNode);
                }
            }
        }

        /// <summary>
        /// Configures the tree node to indicate that is not valid.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="testNode">The Test node.</param>
        private static void ConfigureInvalidTreeNode(TreeNode treeNode, Node testNode)
        {
            // This creates a new Font object on every call instead of taking one from the font
            // supplier.
            treeNode.NodeFont = new System.Drawing.Font("Tahoma", 9, FontStyle.Italic);
            treeNode.ForeColor = SystemColors.GrayText;
            treeNode.ToolTipText = "Invalid node: " + testNode.ValidationMessage;
        }

        /// <summary>
        /// Check if all sub nodes are locked.
        /// </summary>
        /// <param name="testNode">Test node that must not be locked.</param>
        /// <returns>True if no sub node is locked, False if at least one sub node is locked.</returns>
        private static bool CheckAllSubNodesAreNotLocked(Node testNode)
        {
            foreach (Node subNode in testNode.TestNodes)
            {
                if (subNode.Locked)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion Static Methods
        #region Private Methods
        /// <summary>
        /// Clears the node status.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        private void ClearNodeStatus(TreeNode treeNode)
        {
            UpdateNodeStatus(treeNode, StatusType.NotStarted, ResultType.NotExecuted);

            // Clear test case status
            foreach (TreeNode childTreeNode in treeNode.Nodes)
            {
                // Clearing is recursive, and each node causes one synchronous Send to the UI
                // context.
                ClearNodeStatus(childTreeNode);
            }
        }

        /// <summary>
        /// Updates the node status on UI thread.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="status">The status of the node.</param>
        /// <param name="result">The result of the node.</param>
        private void UpdateNodeStatusOnUIThread(TreeNode treeNode, StatusType status, ResultType result)
        {
            // Records the font before the switch so the padding can be undone only on a
            // bold-to-regular change. NodeFont must already be set on the node, which
            // CreateTreeNode and ConfigureTreeNodeFromTestNode ensure.
            var wasBold = treeNode.NodeFont.Bold;

            switch (status)
            {
                case StatusType.Started:
                    treeNode.NodeFont = fontSupplier.Bold;
                    treeNode.ForeColor = CompletedColour;
                    break;
                case StatusType.Completed:
                    treeNode.NodeFont = fontSupplier.Regular;

                    Color colour;
                    if (result == ResultType.Pass)
                    {
                        colour = PassedColour;
                        // Image indexes 0 and 1 are used for pass and fail. Other results keep
                        // whatever image was set before.
                        treeNode.ImageIndex = 0;
                    }
                    else if (result == ResultType.Fail)
                    {
                        colour = FailedColour;
                        treeNode.ImageIndex = 1;
                    }
                    else
                    {
                        colour = Color.Black;
                    }

                    treeNode.ForeColor = colour;
                    break;
                case StatusType.Failed:
                    treeNode.NodeFont = fontSupplier.Bold;
                    treeNode.ForeColor = FailedColour;
                    break;
                case StatusType.NotStarted:
                    treeNode.NodeFont = fontSupplier.Regular;

                    var tag = treeNode.Tag as Node;

                    // The Tag must be a Node here, and the locked grey takes priority over black.
                    if (tag.Locked)
                    {
                        treeNode.ForeColor = SystemColors.GrayText;
                    }
                    else
                    {
                        treeNode.ForeColor = Color.Black;
                    }

                    // An invalid node keeps the italic grey style and a tooltip even after its
                    // status is cleared.
                    if (!tag.Validated)
                    {
                        ConfigureInvalidTreeNode(treeNode, tag);
                    }
                    break;
                case StatusType.Paused:
                    treeNode.NodeFont = fontSupplier.Italic;
                    treeNode.ForeColor = Color.LightBlue;
                    break;
                case StatusType.Running:
                    treeNode.NodeFont = fontSupplier.Bold;
                    treeNode.ForeColor = CompletedColour;
                    break;
                case StatusType.Advanced:                   
                    treeNode.NodeFont = fontSupplier.Bold;
                    treeNode.ForeColor = Color.DarkBlue;
                    break;
            }

            if (treeNode.NodeFont.Bold)
            {
                if (treeNode.Tag is Node node)
                {
                    // Only the text width in the new font is measured. Bounds still reflect the
                    // previous layout, so a positive delta means the label would overflow.
                    var textRect = TextRenderer.MeasureText(treeNode.Text, treeNode.NodeFont);
                    var widthDelta = textRect.Width - treeNode.Bounds.Width;

                    if (widthDelta > 0)
                    {
                        // Bold text is wider than the regular text the node's bounds were sized
                        // for, so trailing spaces are added to widen the node and stop the label
                        // being clipped. For example, a 13 pixel shortfall with a 4 pixel space
                        // gives Ceiling(13 / 4) = 4 spaces. The text is rebuilt from
                        // node.ToString(), so padding from an earlier pass is replaced rather than
                        // added to.
                        int calcPaddingCount = (int) Math.Ceiling((decimal) widthDelta / textSpaceWidth);
                        treeNode.Text = node.ToString() + new string(' ', calcPaddingCount);
                    }
                }
            }
            else if (wasBold && !treeNode.NodeFont.Bold)
            {
                // Removes the padding added while the node was bold. It runs only when the font
                // changes from bold to non-bold, so text that was never padded is left alone.
                treeNode.Text = treeNode.Text.Trim();
            }
        }

        /// <summary>
        /// Refreshes the test plan.
        /// </summary>
        private void RefreshTestPlan()
        {
            if (tree.Nodes.Count > 0)
            {
                RefreshNode(testPlan, tree.Nodes[0]);
            }
            else
            {
                // With an empty tree, refreshing means building the whole tree from the plan.
                RedrawTree();
            }
        }

        /// <summary>
        /// Creates the tree node.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        /// <returns>A new tree node.</returns>
        private TreeNode CreateTreeNode(Node testNode)
        {
            // Create TreeNode and add to tree
            var treeNode = new TreeNode(testNode.ToString());
            treeNode.Checked = testNode.Enabled;

            // Configure the rest of the TreeNode
            ConfigureTreeNodeFromTestNode(treeNode, testNode);

            // Associate the TreeNode to the TestNode
            treeNode.Tag = testNode;

            if (testNode.Locked)
            {
                treeNode.ForeColor = Color.Gray;
            }

            return treeNode;
        }

        /// <summary>
        /// Configures the tree node from test node.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="testNode">The test node.</param>
        private void ConfigureTreeNodeFromTestNode(TreeNode treeNode, Node testNode)
        {
            // The node Name is the key that FindTreeNode and FindTestNode look up with Nodes[key].
            // It must stay the node identifier string.
            treeNode.Name = testNode.NodeIdentifier.ToString();

            if (isTestPlanUnderSort)
            {
                // Only under a sort is Checked set from Enabled. On an ordinary refresh the tree's
                // check state is left as the user set it.
                treeNode.Checked = testNode.Enabled;
            }

            if (testNode.Validated)
            {
                treeNode.NodeFont = new System.Drawing.Font("Tahoma", 9);

                Color colour;
                if (testNode.Locked)
                {
                    colour = SystemColors.GrayText;
                }
                else
                {
                    colour = Color.Black;
                }

                // A node already coloured by a run result keeps that colour across refreshes. Only
                // nodes without a result colour get the locked or normal colour.
                if (treeNode.ForeColor != PassedColour &&
                   treeNode.ForeColor != FailedColour &&
                   treeNode.ForeColor != CompletedColour)
                {
                    treeNode.ForeColor = colour;
                }

                treeNode.ToolTipText = string.Empty;
            }
            else
            {
                ConfigureInvalidTreeNode(treeNode, testNode);
            }

            treeNode.ContextMenuStrip = this.testNodeContextMenuStrip;
        }

        /// <summary>
        /// Redraws the tree.
        /// </summary>
        private void RedrawTree()
        {
            // Layout is suspended while the whole tree is rebuilt, so it is laid out once when it
            // resumes.
            SuspendLayout();
            tree.SuspendLayout();

            // Clear current tree and re-create
            tree.Nodes.Clear();
            tree.Nodes.Add(CreateTreeFromTestNode(testPlan));

            tree.ExpandAll();
            tree.ResumeLayout();
            ResumeLayout();
        }

        /// <summary>
        /// Creates the tree from test node.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        /// <returns>A new tree node.</returns>
        private TreeNode CreateTreeFromTestNode(Node testNode)
        {
            TreeNode treeNode = CreateTreeNode(testNode);

            if (testNode.TestNodes.Count > 0)
            {
                foreach (Node subTestNode in testNode.TestNodes)
                {
                    treeNode.Nodes.Add(CreateTreeFromTestNode(subTestNode));
                }
            }

            return treeNode;
        }

        /// <summary>
        /// Handles the Click event of the deleteToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedTestNode is null)
            {
                // Delete requires a selected node. Without one, this throws instead of doing
                // nothing.
                throw new InvalidOperationException("Selected Test Node object is null!");
            }

            DeleteSelectedTestNode();
        }

        /// <summary>
        /// Deletes the selected test node.
        /// </summary>
        private void DeleteSelectedTestNode()
        {
            // The node is removed from the model first and then from the view, before the refresh
            // brings the two back in step.
            testPlan.RemoveTestNode(SelectedTestNode);
            tree.SelectedNode.Remove();
            RefreshTestPlan();
        }

        /// <summary>
        /// Tree_s the node mouse click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
        private void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node is not null)
            {
                tree.SelectedNode = e.Node;
                ConfigureContextMenu();
            }
        }

        /// <summary>
        /// Based on the selected node create the context menu items.
        /// </summary>
        private void ConfigureContextMenu()
        {
            Node testNode = SelectedTestNode;

            // Dynamic items are removed first because each configure pass adds them again. Without
            // this they would pile up on every click.
            RemoveSortByMenu();
            RemoveRenumberMenu();

            if (!testNode.IsTestPlan())
            {
                RemoveTestPlanContextMenus();
            }

            // Configure the context menu items for either the selected task or test plan; not both at the same time
            if (testNode.TaskPresent && !testNode.IsTestPlan())
            {
                ConfigureTaskContextMenu(testNode);
            }
            else
            {
                if (testNode.IsTestPlan())
                {
                    ConfigureTestPlanContextMenu();
                }
                else
                {
                    ConfigureNonTaskContextMenu(testNode);
                }

                // Duplicate is offered only on task nodes, through ConfigureTaskContextMenu.
                duplicateToolStripMenuItem.Visible = false;
                ConfigureTaskSortMenu(testNode);
            }

            // Available reflects each item's own visibility setting even while the menu is closed,
            // unlike Visible.
            if (DeleteToolStripMenuItem.Available || configureToolStripMenuItem.Available || duplicateToolStripMenuItem.Available)
            {
                if (runBranchToolStripMenuItem.Available)
                {
                    runBranchToolStripSeparator.Visible = true;
                }
            }
            else
            {
                runBranchToolStripSeparator.Visible = false;
            }

            // Disable the Subtask selection if the test node it is associated with is locked or the test plan is locked
            RemoveSubTasksMenu();
            // The subtasks menu needs children, an unlocked plan and no locked direct child. Only
            // direct children are checked.
            if ((testNode.TestNodes.Count > 0) && !testPlan.Locked && CheckAllSubNodesAreNotLocked(testNode))
            {
                AddSubTasksMenu(testNode);
            }
        }

        /// <summary>
        /// Removes the Test Plan related Context menus.
        /// </summary>
        private void RemoveTestPlanContextMenus()
        {
            lockToolStripMenuItem.Visible = false;
            lockedToolStripSeparator.Visible = false;
            propertiesToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Configures the task sort menu.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void ConfigureTaskSortMenu(Node testNode)
        {
            var possibleSortTypes = new Dictionary<string, System.Collections.IComparer>();

            // Configure the sorting menu options based on the task types
            foreach (Node childNode in testNode.TestNodes)
            {
                if (childNode.TaskPresent && childNode.Task.CanSort)
                {
                    ISortable sortable = childNode.Task.CreateSortingObject();
                    if (sortable is not null)
                    {
                        foreach (KeyValuePair<string, IComparer> sort in sortable.SortTypes)
                        {
                            // The first task to offer a sort key supplies its comparer. Later
                            // duplicates of the same key are ignored.
                            if (!possibleSortTypes.ContainsKey(sort.Key))
                            {
                                possibleSortTypes.Add(sort.Key, sort.Value);
                            }
                        }
                    }
                }
            }

            if (possibleSortTypes.Count > 0)
            {
                AddSortByMenu(possibleSortTypes);
            }

            AddRenumberMenu();
        }

        /// <summary>
        /// Configures the non task context menu.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void ConfigureNonTaskContextMenu(Node testNode)
        {
            // Config the Delete and Breakpoint menu items
            if (testNode.Locked)
            {
                DeleteToolStripMenuItem.Visible = false;
                runBranchToolStripSeparator.Visible = false;
                runBranchToolStripMenuItem.Visible = false;
            }
            else
            {
                DeleteToolStripMenuItem.Visible = true;
                ConfigureRunToBranchMenuItem(testNode);
            }

            if (testNode.Task is not null)
            {
                configureToolStripMenuItem.Visible = testNode.Task.CanConfigure;
            }
            else
            {
                configureToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Configures the test plan context menu.
        /// </summary>
        private void ConfigureTestPlanContextMenu()
        {
            // Config Delete, Properties and Config menu items
            DeleteToolStripMenuItem.Visible = false;
            configureToolStripMenuItem.Visible = true;
            propertiesToolStripMenuItem.Visible = true;
            runBranchToolStripSeparator.Visible = false;
            runBranchToolStripMenuItem.Visible = false;
            lockedToolStripSeparator.Visible = true;
            lockToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Configures the context menu items for task test nodes.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void ConfigureTaskContextMenu(Node testNode)
        {
            // Config the Delete and Breakpoint menu items
            if (testNode.Locked || testPlan.Locked)
            {
                DeleteToolStripMenuItem.Visible = false;
            }
            else
            {
                DeleteToolStripMenuItem.Visible = true;
            }

            ConfigureRunToBranchMenuItem(testNode);

            // Config the Configuration menu item
            if (testNode.Task.CanConfigure && !testPlan.Locked)
            {
                configureToolStripMenuItem.Visible = true;
            }
            else
            {
                configureToolStripMenuItem.Visible = false;
            }

            // Config the "Sort By" menu item
            if (testNode.Task.CanSort)
            {
                ISortable sortable = testNode.Task.CreateSortingObject();
                if (sortable is not null)
                {
                    AddSortByMenu(sortable.SortTypes);
                }

                AddRenumberMenu();
            }

            if (testNode.Duplicatable)
            {
                duplicateToolStripMenuItem.Visible = true;
            }
            else
            {
                duplicateToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Configures the run to breakpoint menu item.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void ConfigureRunToBranchMenuItem(Node testNode)
        {
            runBranchToolStripSeparator.Visible = true;
            runBranchToolStripMenuItem.Visible = true;
            // The wording shows "group" for a node with children and "node" for a leaf.
            runBranchToolStripMenuItem.Text = string.Format("Run '{0}' {1} only", testNode.Name, testNode.TestNodes.Count > 0 ? "group" : "node");
        }

        /// <summary>
        /// Adds the subtasks menu.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void AddSubTasksMenu(Node testNode)
        {
            // A separator is added only when other items exist, so the submenu never starts with a
            // separator.
            if (testNodeContextMenuStrip.Items.Count > 0)
            {
                // Add a seperator between the subtask menu and other menu items if other menu items already exist.
                var subSeperator = new ToolStripSeparator();
                subSeperator.Name = "Subtasks Seperator";
                testNodeContextMenuStrip.Items.Add(subSeperator);
            }

            var subMenu = new ToolStripMenuItem("Subtasks...");
            subMenu.Name = "Subtasks...";
            subMenu.Tag = testNode;
            testNodeContextMenuStrip.Items.Add(subMenu);

            var subMenuItem = new ToolStripMenuItem("Enable All");
            subMenuItem.Name = "Enable All";
            subMenuItem.Tag = testNode;
            subMenuItem.Click += EnableAll_Clicked;
            subMenu.DropDownItems.Add(subMenuItem);

            subMenuItem = new ToolStripMenuItem("Disable All");
            subMenuItem.Name = "Disable All";
            subMenuItem.Tag = testNode;
            subMenuItem.Click += DisableAll_Clicked;
            subMenu.DropDownItems.Add(subMenuItem);

            subMenuItem = new ToolStripMenuItem("Delete All");
            subMenuItem.Name = "Delete All";
            subMenuItem.Tag = testNode;
            subMenuItem.Click += DeleteAll_Clicked;
            subMenu.DropDownItems.Add(subMenuItem);
        }

        /// <summary>
        /// Removes the subtasks menu.
        /// </summary>
        private void RemoveSubTasksMenu()
        {
            if (testNodeContextMenuStrip.Items.ContainsKey("Subtasks..."))
            {
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Subtasks..."]);
            }

            if (testNodeContextMenuStrip.Items.ContainsKey("Subtasks Seperator"))
            {
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Subtasks Seperator"]);
            }
        }

        /// <summary>
        /// Add the sorting to the Context Menu
        /// </summary>
        /// <param name="sortTypes">Sorting capabilities.</param>
        private void AddSortByMenu(Dictionary<string, IComparer> sortTypes)
        {
            var sortBy = new ToolStripMenuItem();
            sortBy.Name = "Sort by...";
            sortBy.Text = "Sort by...";

            // An empty set adds neither the item nor its separator, so RemoveSortByMenu finds
            // nothing to remove.
            if (sortTypes.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<string, IComparer> sortPair in sortTypes)
            {
                var sortOption = new ToolStripMenuItem(sortPair.Key);
                sortOption.Tag = sortPair.Value;
                sortOption.Click += SortBy_Clicked;
                sortBy.DropDownItems.Add(sortOption);
            }

            // Add a static Seperator
            var seperator = new ToolStripSeparator();
            seperator.Name = "Sort by seperator";

            // Add the sort menu options to the context menu strip
            testNodeContextMenuStrip.Items.Add(seperator);
            testNodeContextMenuStrip.Items.Add(sortBy);
        }

        /// <summary>
        /// Remove the sorting from the Context Menu
        /// </summary>
        private void RemoveSortByMenu()
        {
            if (testNodeContextMenuStrip.Items.ContainsKey("Sort by..."))
            {
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Sort by..."]);
                // The separator is removed by name together with its item. Both are always added
                // as a pair.
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Sort by seperator"]);
            }
        }

        /// <summary>
        /// Handle the Sort By Context Menu Option
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void SortBy_Clicked(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem is not null)
            {
                var comparer = menuItem.Tag as System.Collections.IComparer;
                if (comparer is not null)
                {
                    // Sort the nodes
                    isTestPlanUnderSort = true;
                    SelectedTestNode.Sort(comparer);
                    RefreshNode(SelectedTestNode);
                    // The flag is cleared only after the refresh. If Sort or RefreshNode throws,
                    // it stays set and AfterCheck keeps ignoring user checks.
                    isTestPlanUnderSort = false;
                }
            }
        }

        /// <summary>
        /// Adds the renumber to the Context Menu strip.
        /// </summary>
        private void AddRenumberMenu()
        {
            var renumberMenu = new ToolStripMenuItem();
            renumberMenu.Name = "Renumber";
            renumberMenu.Text = "Renumber";
            renumberMenu.Click += Renumber_Clicked;

            // Add a static Seperator
            var seperator = new ToolStripSeparator();
            seperator.Name = "Renumber seperator";

            // Add the renumber menu option to the context menu strip
            testNodeContextMenuStrip.Items.Add(seperator);
            testNodeContextMenuStrip.Items.Add(renumberMenu);
        }

        /// <summary>
        /// Removes the renumber from the Context Menu strip.
        /// </summary>
        private void RemoveRenumberMenu()
        {
            if (testNodeContextMenuStrip.Items.ContainsKey("Renumber"))
            {
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Renumber"]);
                testNodeContextMenuStrip.Items.Remove(testNodeContextMenuStrip.Items["Renumber seperator"]);
            }
        }

        /// <summary>
        /// Handles what happens when the Renumber option is clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Renumber_Clicked(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem is not null)
            {
                // Renumber the nodes
                isTestPlanUnderSort = true;
                // Uses the same flag as sorting, because renumbering also refreshes positions and
                // check states.
                SelectedTestNode.Renumber();
                RefreshNode(SelectedTestNode);
                isTestPlanUnderSort = false;
            }
        }

        /// <summary>
        /// Handles the Clicked event of the EnableAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void EnableAll_Clicked(object sender, EventArgs e)
        {
            EnableAll(sender, true);
        }

        /// <summary>
        /// Handles the Clicked event of the DisableAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DisableAll_Clicked(object sender, EventArgs e)
        {
            EnableAll(sender, false);
        }

        /// <summary>
        /// Enable or Disable all the selected nodes
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="status">if set to <c>true</c> enable else disable.</param>
        private void EnableAll(object sender, bool status)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem is not null)
            {
                this.UpdateMultipleChildCheckBoxes(this.tree.SelectedNode, status);
                RefreshTestPlan();
            }
        }

        /// <summary>
        /// This is used to efficiently re-draw the tree after a multiple update of the check boxes.
        /// </summary>
        /// <param name="parentTreeNode">The tree node whose children's check box values will be altered.</param>
        /// <param name="status">The check box status.</param>
        private void UpdateMultipleChildCheckBoxes(TreeNode parentTreeNode, bool status)
        {
            // Suppresses the full refresh in AfterCheck for each child. The caller refreshes once
            // after all children are set.
            multipleCheckBoxUpdates = true;
            foreach (TreeNode childTreeNode in parentTreeNode.Nodes)
            {
                // Setting Checked still raises BeforeCheck, so locked children or a locked plan
                // cancel their change. AfterCheck then updates Enabled for each accepted child.
                childTreeNode.Checked = status;
            }
            multipleCheckBoxUpdates = false;
        }

        /// <summary>
        /// Handles the Clicked event of the DeleteAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DeleteAll_Clicked(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem is not null)
            {
                if (menuItem.Tag is Node)
                {
                    var testNode = (Node)menuItem.Tag;

                    // Remove the child test nodes
                    var nodeCount = testNode.TestNodes.Count;
                    // The count is read once because each removal shrinks TestNodes. Index 0 is
                    // always the next remaining child, so every original child is removed exactly
                    // once.
                    for (var i = 0; i < nodeCount; i++)
                    {
                        this.testPlan.RemoveTestNode(testNode.TestNodes[0]);
                    }

                    // Find the tree node and clear its child nodes
                    TreeNode treeNode = FindTreeNode(testNode);
                    if (treeNode is not null)
                    {
                        // The model children were removed above, so the matching tree children are
                        // cleared here to keep both in step without a full refresh.
                        treeNode.Nodes.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the configureToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ConfigureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DisplayConfiguration(this.SelectedTestNode);
        }

        /// <summary>
        /// Called when [show test plan properties].
        /// </summary>
        private void OnShowTestPlanProperties()
        {
            OpenTestPlanProperties?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [show test plan configuration].
        /// </summary>
        private void OnShowTestPlanConfiguration()
        {
            OpenTestPlanConfiguration?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the user has selected to run to breakpoint.
        /// </summary>
        private void OnRunToBranch()
        {
            RunToBranch?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the DragDrop event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        private void Tree_DragDrop(object sender, DragEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            try
            {
                // The scroll position is saved before the drop so it can be restored afterwards.
                // Removing and inserting nodes would otherwise scroll the view.
                this.topNode = this.tree.TopNode;

                DropTestNode(e);

                this.ClearDragDropHighLight();

                this.tree.TopNode = this.topNode;
                this.topNode.EnsureVisible();
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ex.Message);

                while (ex.InnerException is not null)
                {
                    ex = ex.InnerException;
                    sb.AppendLine(ex.Message);
                }

                // Drop failures are logged with every inner exception message and are not
                // rethrown. The drop then ends silently, and the cursor is reset in finally.
                this.logger.Log(sb.ToString());
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Insert the dropped object and refresh the tree.
        /// </summary>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        private void DropTestNode(DragEventArgs e)
        {
            Node target = this.selectedDropTestNode;
            if (target is not null)
            {
                if (this.draggedType == DraggedObjectType.Capability)
                {
                    // Capability drops build a fresh test node tree for the target's task. The
                    // dragged test node is only known at this point.
                    CreateRequiredTestNodeTree testNodeCreator = new CreateRequiredTestNodeTree(target.Task);
                    this.draggedTestNode = testNodeCreator.CreateTree(this.draggedCapability, this.draggedParentCapability);
                }

                // The model is updated first. The tree is changed only when the plan accepts the
                // node, and a null result leaves the tree untouched.
                Node newTestNode = this.testPlan.AddTestNodeAtPosition(this.draggedTestNode, target, insertLocation);
                if (newTestNode is not null)
                {
                    TreeNode destinationTreeNode = this.FindTreeNode(target);
                    if (destinationTreeNode is not null)
                    {
                        this.tree.SelectedNode = destinationTreeNode;

                        TreeNode draggedTreeNode = null;
                        if (this.draggedType == DraggedObjectType.TreeNode)
                        {
                            draggedTreeNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                            // A TreeNode can belong to only one collection, so the dragged node is
                            // detached before it is inserted at its new position.
                            draggedTreeNode.Remove();
                        }
                        else if (this.draggedType == DraggedObjectType.Capability)
                        {
                            if (target.IsTestPlan())
                            {
                                // When dropping onto the plan itself, the node to show is taken as
                                // the first child of the new node's Matriarch. The display tree is
                                // built from that node rather than from the returned one.
                                newTestNode = newTestNode.Matriarch.TestNodes[0];
                                draggedTreeNode = CreateTreeFromTestNode(newTestNode);
                            }
                            else
                            {
                                draggedTreeNode = CreateTreeFromTestNode(newTestNode);
                            }
                        }

                        // For a tree node drag, newTestNode comes from the plan's
                        // AddTestNodeAtPosition, while the TreeNode inserted is the original
                        // dragged one.
                        InsertTestNodeInCorrectLocation(target, newTestNode, destinationTreeNode, draggedTreeNode);

                        if (this.draggedType == DraggedObjectType.TreeNode)
                        {
                            // Reselects the moved node. This depends on the inserted tree node
                            // still carrying the dragged test node's identifier as its Name.
                            this.SelectTestNode(this.draggedTestNode);
                            draggedTreeNode.ExpandAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the BeforeCheck event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewCancelEventArgs" /> instance containing the event data.</param>
        private void Tree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            var testNode = e.Node.Tag as Node;
            if (testNode is not null)
            {
                // Cancel changes to the Check Box if the test task is locked and/or the test plan is locked
                e.Cancel = testNode.Locked || this.testPlan.Locked;
            }
        }

        /// <summary>
        /// Handles the AfterCheck event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewEventArgs"/> instance containing the event data.</param>
        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Stops the normal Check Box updates for a sort (since it occurs internally and not manually by the user)
            if (!this.isTestPlanUnderSort)
            {
                var testNode = e.Node.Tag as Node;
                if (testNode is not null)
                {
                    if (!testNode.Locked)
                    {
                        // Enabled follows the check box only for unlocked nodes. This matches the
                        // cancel rule in BeforeCheck.
                        testNode.Enabled = e.Node.Checked;
                        if (!multipleCheckBoxUpdates)
                        {
                            RefreshTestPlan();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the DragEnter event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        private void Tree_DragEnter(object sender, DragEventArgs e)
        {
            // A locked plan refuses all drags into the tree.
            if (e.Data.GetDataPresent(typeof(TreeNode)) && !this.testPlan.Locked)
            {
                e.Effect = DragDropEffects.Move;
                var treeNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;

                // The tag decides the drag kind. Capability drags clear the dragged test node so
                // DropTestNode builds one.
                if (treeNode.Tag is Node)
                {
                    this.draggedTestNode = treeNode.Tag as Node;
                    this.draggedType = DraggedObjectType.TreeNode;
                    this.draggedCapability = null;
                    this.draggedParentCapability = null;
                }
                else if (treeNode.Tag is CapabilityTreeNode)
                {
                    this.draggedTestNode = null;
                    this.draggedType = DraggedObjectType.Capability;
                    var capTreeNode = treeNode.Tag as CapabilityTreeNode;
                    this.draggedCapability = capTreeNode.Capability as Capability;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handles the DragOver event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void Tree_DragOver(object sender, DragEventArgs e)
        {
            SuspendLayout();
            tree.SuspendLayout();

            // Get the tree node over the mouse
            Point point = tree.PointToClient(new Point(e.X, e.Y));
            TreeNode dropTreeNode = this.tree.GetNodeAt(point);

            // Drag will occur if inside the test tree or a capability is being moved.
            if ((dropTreeNode is not null) ||
                ((this.draggedTestNode is not null) && this.draggedTestNode.IsInstrument))
            {
                if (dropTreeNode is not null)
                {
                    // When the pointer is outside any node but an instrument node is dragged, the
                    // drop target from the previous DragOver is kept.
                    this.selectedDropTestNode = dropTreeNode.Tag as Node;
                }

                bool dropable = false;

                // Cannot drag item on itself
                if (this.draggedTestNode == this.selectedDropTestNode)
                {
                    dropable = false;
                }
                else if (this.draggedType == DraggedObjectType.Capability)
                {
                    // Cannot drag a separator
                    ITreeItem item = this.draggedCapability;
                    // Separator-only capabilities leave dropable false, so they can never be
                    // dropped.
                    if (!this.draggedCapability.SeparatorOnly)
                    {
                        // Both arguments are passed by ref, so CheckAddPossible may replace the
                        // item and the drop target. Later code uses the values as they are after
                        // this call.
                        this.insertLocation = this.TestPlan.CheckAddPossible(ref item, ref this.selectedDropTestNode, InsertionType.DropAndDrop);
                        if ((this.insertLocation == InsertNodeLocation.Before) || (this.insertLocation == InsertNodeLocation.After))
                        {
                            // The parent capability is looked up by the possibly replaced item's
                            // name. DropTestNode needs it to build the tree.
                            this.draggedParentCapability = this.draggedCapability.FindParent(item.Name);
                            dropable = true;
                        }
                        else
                        {
                            dropable = false;
                        }
                    }
                }
                else if (this.draggedType == DraggedObjectType.TreeNode)
                {
                    ITreeItem treeItem = this.draggedTestNode;
                    this.insertLocation = this.TestPlan.CheckAddPossible(ref treeItem, ref this.selectedDropTestNode, InsertionType.DropAndDrop);
                    if ((this.insertLocation == InsertNodeLocation.Before) || (this.insertLocation == InsertNodeLocation.After))
                    {
                        dropable = true;
                    }
                    else
                    {
                        dropable = false;
                    }
                }

                UpdateTreeNodeDragOverStyle(dropTreeNode, e, dropable);
            }
            else
            {
                // Not inside the tree area.
                this.ClearDragDropHighLight();
                e.Effect = DragDropEffects.None;
            }

            // Passing false skips an immediate layout, because DragOver fires repeatedly while the
            // mouse moves.
            tree.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Updates the tree node drag over style.
        /// </summary>
        /// <param name="dropTreeNode">The drop tree node.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        /// <param name="dropable">if set to <c>true</c> [insertable].</param>
        private void UpdateTreeNodeDragOverStyle(TreeNode dropTreeNode, DragEventArgs e, bool dropable)
        {
            if (dropTreeNode is not null)
            {
                if (!dropable)
                {
                    // Not over top of a node, reject drag
                    e.Effect = DragDropEffects.None;

                    if (this.previousTreeNode is not null)
                    {
                        this.previousTreeNode.BackColor = Color.White;
                    }
                }
                else
                {
                    // Accept drag, hightlight the node under the mouse
                    e.Effect = DragDropEffects.Move;

                    // The node is repainted only when the target changes, which avoids restyling
                    // on every DragOver.
                    if (this.previousTreeNode != dropTreeNode)
                    {
                        if (this.previousTreeNode is not null)
                        {
                            this.previousTreeNode.BackColor = Color.White;
                        }

                        dropTreeNode.BackColor = Color.LightBlue;
                    }
                }
            }
            else
            {
                if (!dropable)
                {
                    // Not over top of a node, reject drag
                    e.Effect = DragDropEffects.None;
                    if (this.previousTreeNode is not null)
                    {
                        this.previousTreeNode.BackColor = Color.White;
                    }
                }
                else
                {
                    ClearDragDropHighLight();
                    e.Effect = DragDropEffects.Move;
                }
            }

            // Stored even when null, so the next event knows no node is highlighted.
            this.previousTreeNode = dropTreeNode;
        }

        /// <summary>
        /// Clears the drag drop highlight.
        /// </summary>
        private void ClearDragDropHighLight()
        {
            if (this.previousTreeNode is not null)
            {
                this.previousTreeNode.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Finds the test node with the associated node identifier.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>The tree node containing the node id.</returns>
        private TreeNode FindTestNode(TreeNode treeNode, string nodeId)
        {
            // Look for the node identifier among the direct child nodes first
            var nodeTree = treeNode.Nodes[nodeId];

            if (nodeTree is null)
            {
                foreach (TreeNode childTreeNode in treeNode.Nodes)
                {
                    nodeTree = this.FindTestNode(childTreeNode, nodeId);
                    if (nodeTree is not null)
                    {
                        return nodeTree;
                    }
                }

                return null;
            }
            else
            {
                return nodeTree;
            }
        }

        /// <summary>
        /// Handles the ItemDrag event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemDragEventArgs" /> instance containing the event data.</param>
        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var treeNode = e.Item as TreeNode;

            if (treeNode is not null)
            {
                this.savedSelectedTreeNode = this.tree.SelectedNode;
                var testNode = treeNode.Tag as Node;

                // Locked nodes and the plan root never start a drag.
                if (testNode.Locked || testNode.IsTestPlan())
                {
                    return;
                }

                // DoDragDrop blocks until the drop ends. Any result other than Move means the drop
                // failed or was cancelled, so the previous selection is restored.
                var result = this.DoDragDrop(e.Item, DragDropEffects.Move);

                if (result != DragDropEffects.Move)
                {
                    this.tree.SelectedNode = this.savedSelectedTreeNode;
                }
            }
        }

        /// <summary>
        /// Handles the AfterSelect event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewEventArgs" /> instance containing the event data.</param>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Keeps the newly selected node scrolled into view. SelectedNode is non-null inside
            // AfterSelect.
            this.tree.SelectedNode.EnsureVisible();
        }

        /// <summary>
        /// Handles the NodeMouseDoubleClick event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeNodeMouseClickEventArgs" /> instance containing the event data.</param>
        private void Tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tree.SelectedNode = e.Node;

            Node testNode = e.Node.Tag as Node;
            CheckAndDisplayConfiguration(testNode);
        }

        /// <summary>
        /// Checks the state of the test node and configura it if necessary
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void CheckAndDisplayConfiguration(Node testNode)
        {
            // Open the Node configuration
            if (testNode is not null)
            {
                if (testNode.Task is not null)
                {
                    if (testNode.Task.CanConfigure)
                    {
                        DisplayConfiguration(testNode);
                    }
                }
                else if (testNode.IsTestPlan())
                {
                    DisplayConfiguration(testNode);
                }
            }
        }

        /// <summary>
        /// Display the configuration of the provided test node.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        private void DisplayConfiguration(Node testNode)
        {
            // Open the TestPlan configuration
            if (testNode.IsTestPlan())
            {
                OnShowTestPlanConfiguration();
            }
            else
            {
                // The tree is refreshed only when the edit reports a change.
                if (this.TestPlan.EditTestNode(testNode))
                {
                    RefreshTestPlan();
                }
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            var thisInstanceStartTicks = DateTime.Now.Ticks;

            // Check for double click
            if (thisInstanceStartTicks - this.firstMouseDownTime <= SystemInformation.DoubleClickTime * TimeSpan.TicksPerMillisecond)
            {
                this.leftMouseButtonDoubleClick = true;
            }
            else
            {
                this.leftMouseButtonDoubleClick = false;
            }

            // Takes a fresh reading rather than reusing thisInstanceStartTicks. Either value
            // serves as the start of the next double-click window.
            this.firstMouseDownTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Handles the BeforeCollapse event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewCancelEventArgs" /> instance containing the event data.</param>
        private void Tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // A double click opens the node's configuration. Cancelling the collapse keeps the
            // tree from also folding the branch that was double-clicked.
            if (this.leftMouseButtonDoubleClick && e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
            else
            {
                // Resetting to 0 puts the next press outside any double-click window. This means a
                // collapse or expand cannot be chained into a false double click.
                this.firstMouseDownTime = 0;
            }
        }

        /// <summary>
        /// Handles the BeforeExpand event of the tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewCancelEventArgs"/> instance containing the event data.</param>
        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Expansion is allowed even on a double click. Only collapse is suppressed, so a
            // double click never hides a branch.
            if (this.leftMouseButtonDoubleClick && e.Action == TreeViewAction.Expand)
            {
                // Do nothing, it is a double click and allow it to be expanded
            }
            else
            {
                // Same reset as in BeforeCollapse, ending the current double-click window.
                this.firstMouseDownTime = 0;
            }
        }

        /// <summary>
        /// Duplicates the tree node.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DuplicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Node testNode = null;
            var currentPlan = TestNodeExtensions.GetTestPlan(SelectedTestNode);

            // Duplicate the Test Node
            try
            {
                testNode = currentPlan.DuplicateTestNode(SelectedTestNode);
            }
            catch (MaximumNodesReachedException maxNodeException)
            {
                // Display a message about the maximum number of Node reached
                string nodeName = string.Empty;
                // The limit message names the parent group. When the parent is missing or is the
                // plan, it names the plan.
                if ((this.SelectedTestNode.Parent is not null) && !TestNodeExtensions.IsTestPlan(this.SelectedTestNode.Parent))
                {
                    nodeName = this.SelectedTestNode.Parent.Name;
                }
                else
                {
                    nodeName = "Test Plan";
                }

                this.userMsgs.DisplayMessageWithNewTitle(
                    "Maximum Number of Test Nodes",
                    "Maximum Number of Test Nodes Reached",
                    maxNodeException.MaximumNumberOfNodes.ToString(),
                    nodeName);

                return;
            }

            // Create and add the duplicated Node
            if (testNode is not null)
            {
                TreeNode newTreeNode = CreateTreeFromTestNode(testNode);

                // The duplicate is inserted right after the selected node, which needs that node
                // to have a parent tree node.
                tree.SelectedNode.Parent.Nodes.Insert(tree.SelectedNode.Index + 1, newTreeNode);
            }
            else
            {
                throw new InvalidOperationException("Unable to duplicate Test Node.");
            }
        }

        /// <summary>
        /// Refresh the node.
        /// </summary>
        /// <param name="testNode">The test plan node.</param>
        private void RefreshNode(Node testNode)
        {
            // Find the tree node, if search fails, refresh all.
            TreeNode treeNode = FindTreeNode(testNode);
            // Only a root node missing from the tree forces a full rebuild. A missing non-root
            // node is left unrefreshed.
            if ((treeNode is null) && (testNode.Parent is null))
            {
                // A top level node that is not in the tree yet, so redraw the whole tree.
                RedrawTree();
            }
            
            // After RedrawTree, treeNode is still the null found earlier, so the rebuilt tree is
            // not refreshed a second time.
            if (treeNode is not null)
            {
                RefreshNode(testNode, treeNode);
            }
        }

        /// <summary>
        /// Refreshes the node and its child nodes recursively
        /// </summary>
        /// <param name="testNode">The test node.</param>
        /// <param name="treeNode">The tree node.</param>
        private void RefreshNode(Node testNode, TreeNode treeNode)
        {
            // Rebinding the Tag is needed because positional refresh can pair this tree node with
            // a different test node than before.
            treeNode.Tag = testNode;

            ConfigureTreeNodeFromTestNode(treeNode, testNode);

            // Seet the display text if it has changed
            if (treeNode.Text != testNode.ToString())
            {
                treeNode.Text = testNode.ToString();
            }

            if (testNode.TestNodes is not null)
            {
                RefreshChildNodes(testNode, treeNode);
            }
        }

        /// <summary>
        /// Refreshes the child nodes recursively.
        /// </summary>
        /// <param name="testNode">The test node.</param>
        /// <param name="treeNode">The tree node.</param>
        private void RefreshChildNodes(Node testNode, TreeNode treeNode)
        {
            // Add or update child nodes 
            for (var i = 0; i < testNode.TestNodes.Count; i++)
            {
                // Children are matched to tree nodes by position, not by identifier. A missing
                // tree node is created at the end so that index i exists before it is refreshed.
                if (i >= treeNode.Nodes.Count)
                {
                    treeNode.Nodes.Add(CreateTreeFromTestNode(testNode.TestNodes[i]));
                }

                // Reassigns Tag and text at position i. After a sort or renumber the same tree
                // nodes are reused for the reordered test nodes.
                RefreshNode(testNode.TestNodes[i], treeNode.Nodes[i]);
            }

            // Remove any extra child nodes
            while (treeNode.Nodes.Count > testNode.TestNodes.Count)
            {
                // Removing at index Count until the lengths match drops surplus tree nodes from
                // the end. Each pass removes the first surplus node.
                treeNode.Nodes.RemoveAt(testNode.TestNodes.Count);
            }
        }

        /// <summary>
        /// Handles the properties to tool strip menu item click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PropertiesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.OnShowTestPlanProperties();
        }

        /// <summary>
        /// Handles the tree key being pressed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyPressEventArgs"/> instance containing the event data.</param>
        private void Tree_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter works like a double click, but it does not check CanConfigure.
            if (e.KeyChar == '\r')
            {
                this.DisplayConfiguration(this.SelectedTestNode);
            }
        }

        /// <summary>
        /// Handles the breakpoint process.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void RunBranchToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.OnRunToBranch();
        }

        /// <summary>
        /// Handles the click event for the lock test plan menu item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void LockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.testPlan.Locked)
            {
                this.UnlockTestPlan();
            }
            else
            {
                this.LockTestPlan();
            }
        }

        /// <summary>
        /// Unlocks the test plan
        /// </summary>
        private void UnlockTestPlan()
        {
            string unlockPassword = SimpleInputBox.ShowInputDialog("Test Plan Password", "Please enter the test plan unlock password", string.Empty);
            
            // An empty or whitespace password leaves the plan and the menu text unchanged, as does
            // cancelling the dialog.
            if (string.IsNullOrWhiteSpace(unlockPassword) is false)
            {
                if (!this.testPlan.Unlock(unlockPassword))
                {
                    // A wrong password leaves the plan locked and the menu text unchanged.
                    this.userMsgs.DisplayMessage("Unlock password is incorrect");
                }
                else
                {
                    this.lockToolStripMenuItem.Text = "Lock Test Plan";
                }
            }
        }

        /// <summary>
        /// Lock's the test plan
        /// </summary>
        private void LockTestPlan()
        {
            string lockPassword = SimpleInputBox.ShowInputDialog("Test Plan Password", "Please create an unlock password.", string.Empty);
            
            if (string.IsNullOrWhiteSpace(lockPassword) is false)
            {
                // The text is switched only after Lock succeeds without throwing.
                this.testPlan.Lock(lockPassword);
                this.lockToolStripMenuItem.Text = "Unlock Test plan";
            }
        }
        #endregion Private Methods
        #endregion Methods
    }
}
