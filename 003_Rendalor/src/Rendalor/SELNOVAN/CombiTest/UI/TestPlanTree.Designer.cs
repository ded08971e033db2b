namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// TestPlanTree control layout.
    /// </summary>
    public partial class TestPlanTree
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The test plan tree view.
        /// </summary>
        private System.Windows.Forms.TreeView tree;

        /// <summary>
        /// Context menu of the test nodes.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip testNodeContextMenuStrip;

        /// <summary>
        /// Delete menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;

        /// <summary>
        /// Configuration menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;

        /// <summary>
        /// Duplicate menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem duplicateToolStripMenuItem;

        /// <summary>
        /// Properties menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;

        /// <summary>
        /// Separator before the run to branch menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator runBranchToolStripSeparator;

        /// <summary>
        /// Run to branch menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem runBranchToolStripMenuItem;

        /// <summary>
        /// Lock or unlock menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem lockToolStripMenuItem;

        /// <summary>
        /// Separator after the lock menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator lockedToolStripSeparator;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                fontSupplier.Dispose();
                ((System.IDisposable)logger).Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tree = new System.Windows.Forms.TreeView();
            this.testNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runBranchToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.runBranchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lockedToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.lockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testNodeContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // tree
            //
            this.tree.AllowDrop = true;
            this.tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tree.CheckBoxes = true;
            this.tree.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree.HideSelection = false;
            this.tree.Location = new System.Drawing.Point(0, 0);
            this.tree.Name = "tree";
            this.tree.ShowNodeToolTips = true;
            this.tree.Size = new System.Drawing.Size(475, 387);
            this.tree.TabIndex = 0;
            this.tree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Tree_NodeMouseDoubleClick);
            this.tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.Tree_AfterCheck);
            this.tree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeExpand);
            this.tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeCollapse);
            this.tree.DragDrop += new System.Windows.Forms.DragEventHandler(this.Tree_DragDrop);
            this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Tree_AfterSelect);
            this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseDown);
            this.tree.DragEnter += new System.Windows.Forms.DragEventHandler(this.Tree_DragEnter);
            this.tree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Tree_KeyPress);
            this.tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Tree_NodeMouseClick);
            this.tree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tree_BeforeCheck);
            this.tree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.Tree_ItemDrag);
            this.tree.DragOver += new System.Windows.Forms.DragEventHandler(this.Tree_DragOver);
            //
            // testNodeContextMenuStrip
            //
            this.testNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.lockToolStripMenuItem,
                this.lockedToolStripSeparator,
                this.propertiesToolStripMenuItem,
                this.configureToolStripMenuItem,
                this.duplicateToolStripMenuItem,
                this.DeleteToolStripMenuItem,
                this.runBranchToolStripSeparator,
                this.runBranchToolStripMenuItem
            });
            this.testNodeContextMenuStrip.Name = "DeleteContextMenuStrip";
            this.testNodeContextMenuStrip.Size = new System.Drawing.Size(163, 170);
            //
            // propertiesToolStripMenuItem
            //
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.propertiesToolStripMenuItem.Text = "Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            //
            // configureToolStripMenuItem
            //
            this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
            this.configureToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.configureToolStripMenuItem.Text = "Configuration...";
            this.configureToolStripMenuItem.Click += new System.EventHandler(this.ConfigureToolStripMenuItem_Click);
            //
            // duplicateToolStripMenuItem
            //
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            this.duplicateToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.duplicateToolStripMenuItem.Text = "Duplicate";
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.DuplicateToolStripMenuItem_Click);
            //
            // DeleteToolStripMenuItem
            //
            this.DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            this.DeleteToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.DeleteToolStripMenuItem.Text = "Delete";
            this.DeleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
            //
            // runBranchToolStripSeparator
            //
            this.runBranchToolStripSeparator.Name = "runBranchToolStripSeparator";
            this.runBranchToolStripSeparator.Size = new System.Drawing.Size(159, 6);
            //
            // runBranchToolStripMenuItem
            //
            this.runBranchToolStripMenuItem.Name = "runBranchToolStripMenuItem";
            this.runBranchToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.runBranchToolStripMenuItem.Text = "Run to Branch";
            this.runBranchToolStripMenuItem.Click += new System.EventHandler(this.RunBranchToolStripMenuItem_Click);
            //
            // lockedToolStripSeparator
            //
            this.lockedToolStripSeparator.Name = "lockedToolStripSeparator";
            this.lockedToolStripSeparator.Size = new System.Drawing.Size(159, 6);
            //
            // lockToolStripMenuItem
            //
            this.lockToolStripMenuItem.Name = "lockToolStripMenuItem";
            this.lockToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.lockToolStripMenuItem.Text = "Lock Test Plan";
            this.lockToolStripMenuItem.Click += new System.EventHandler(this.LockToolStripMenuItem_Click);
            //
            // TestPlanTree
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tree);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TestPlanTree";
            this.Size = new System.Drawing.Size(476, 388);
            this.testNodeContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
