/*
 * Hosts one test plan in a user control: a tree of its nodes inside a group box, above a status
 * strip that shows task status, progress and a message. The constructor captures the
 * SynchronizationContext current at creation, and the Enabled setter, UpdateLoopCounter and
 * TaskStatus push their UI changes through it with Send, which blocks until the change is applied.
 * Assigning TestPlan rebuilds the tree. The old tree is unhooked and disposed, and three tree
 * events are wired again and re-raised as this control's own events, carrying the tree's sender.
 * TaskStatus, also declared here, maps a StatusType to an icon.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI.Properties;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    public partial class TestPlanSingleViewer : UserControl, ITestPlanViewer
    {
        public TestPlanSingleViewer(TestPlan.Plan testPlan)
        {
            // The context current at construction is the one every later Send targets, so the
            // control is expected to be created on the thread that owns its controls; if none is
            // current, the field stays null.
            userInterfaceContext = SynchronizationContext.Current;
            // InitializeComponent must run first, because InitializeStatusBar adds items to
            // progressStatusStrip and InitializeTestPlanTree adds the tree to testPlanGroupBox,
            // and both are created there.
            InitializeComponent();
            // Replaces the 11.25 pt font that InitializeComponent set on the control; the group
            // box was given its own font explicitly, so its title keeps the larger size.
            Font = new System.Drawing.Font("Tahoma", 8F);
            this.testPlan = testPlan;
            // The status items are created before the tree; OnResize checks them for null because
            // the resize caused by InitializeComponent happens before this line.
            InitializeStatusBar();
            InitializeTestPlanTree();
        }

        #region Events

        /// <summary>
        /// Handles event when opening a Test Plan configuration
        /// </summary>
        public event EventHandler OpenTestPlanConfiguration;

        /// <summary>
        /// Handles event when opening a Test Plan properties window
        /// </summary>
        public event EventHandler OpenTestPlanProperties;

        /// <summary>
        /// Handles event when running to a branch
        /// </summary>
        public event EventHandler RunToBranch;

        #endregion

        #region Public Properties

        /// <summary>
        /// The getter reads the tree on the calling thread, while the setter runs on the captured
        /// UI context and blocks until applied; only the tree is enabled or disabled, not the
        /// status strip.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return testPlanTree.Enabled;
            }

            set
            {
                userInterfaceContext.Send((e) => testPlanTree.Enabled = value, null);
            }
        }

        public TestPlan.Plan TestPlan
        {
            get
            {
                return testPlan;
            }
            // Every assignment builds a new tree, even when the same plan is assigned again, and
            // it resets the group box title.
            set
            {
                testPlan = value;
                InitializeTestPlanTree();
            }
        }

        /// <summary>
        /// Returns null while no plan is set, instead of throwing.
        /// </summary>
        public string TestPlanName
        {
            get
            {
                string name = null;

                if (testPlan != null)
                {
                    name = testPlan.Name;
                }

                return name;
            }
        }

        /// <summary>
        /// Reads and sets the selection through the tree; while the tree is null, the getter
        /// returns null and the setter does nothing.
        /// </summary>
        public TestNode.Node SelectTestNode
        {
            get
            {
                TestNode.Node selectedTestNode = null;

                //Verify if the reference is not null
                if (testPlanTree != null)
                {
                    //Get selected node
                    selectedTestNode = testPlanTree.SelectedTestNode;
                }

                return selectedTestNode;
            }

            set
            {
                //Verify if the reference is not null
                if (testPlanTree != null)
                {
                    //Set selected node to testplantree
                    testPlanTree.SelectTestNode(value);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Unlike UpdateTestNodeStatus, this does not check FindTreeNode's result for null, so the
        /// node is expected to be present in the tree.
        /// </summary>
        public bool TestNodeIsExpanded(BaseNode node)
        {
            return testPlanTree.FindTreeNode(node).IsExpanded;
        }

        /// <summary>
        /// Clears the active testplan, removing user controls
        /// </summary>
        public void Clear()
        {
            // Only detaches the tree from the group box; the field, the plan and the event wiring
            // remain, and the tree is disposed the next time TestPlan is assigned.
            if (testPlanTree != null)
            {
                testPlanGroupBox.Controls.Remove(testPlanTree);
            }
        }

        /// <summary>
        /// Redraws the modified test plans 
        /// </summary>
        public void RedrawTestPlan()
        {
            // This runs on the calling thread without the captured context; resetting the title
            // drops any loop text that UpdateLoopCounter put there.
            testPlanTree.Refresh();

            testPlanGroupBox.Text = TestPlanTitle;
        }

        public void AddTestNode(Node selectedTestNode, Node newTestNode)
        {
            testPlanTree.AddTestNode(selectedTestNode, newTestNode);
        }

        /// <summary>
        /// Removes the specified test plan by name
        /// </summary>
        /// <param name="testPlanName">Test plan name</param>
        public void Remove(string testPlanName)
        {
            // The name is compared ordinally and case-sensitively, and a plan must be set, because
            // testPlan.Name is read without a null check.
            if (testPlan.Name == testPlanName)
            {
                Clear();
            }
        }

        /// <summary>
        /// Does specified test plan exist by name
        /// </summary>
        /// <param name="testPlanName">Test plan name</param>
        public bool Contains(string testPlanName)
        {
            // The same ordinal comparison as Remove; this viewer holds only one plan, so the
            // answer depends on that one name alone.
            if (testPlan.Name == testPlanName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the testnode's execution status
        /// </summary>
        /// <param name="testNodeExecution">Test node execution</param>
        public void UpdateTestNodeStatus(NodeExecution testNodeExecution)
        {
            // A test node that has no tree node is ignored, so updates for nodes outside this plan
            // are dropped without error.
            TreeNode treeNode = testPlanTree.FindTreeNode(testNodeExecution.TestNode);

            if (treeNode != null)
            {
                testPlanTree.UpdateNodeStatus(treeNode, testNodeExecution.Status, testNodeExecution.Result);
                testPlanTree.EnsureVisible(treeNode);
            }
        }

        /// <summary>
        /// Updates the status, progress and message information
        /// </summary>
        /// <param name="infoBlock">Progress step and message information</param>
        public void UpdateProgress(InfoBlock infoBlock)
        {
            // The three status-strip items are set directly on the calling thread, without the
            // Send that UpdateLoopCounter uses.
            toolStripTaskStatus.Status = infoBlock.Status;
            toolStripTaskProgressBar.Progress = infoBlock.Progress;
            toolStripTaskMessageDisplay.Message = infoBlock.Message;
        }

        /// <summary>
        /// Clears the status, progress and message information
        /// </summary>
        public void ClearProgress()
        {
            // Resets to the idle values: no message, progress 0 and StatusType.Undefined.
            toolStripTaskMessageDisplay.Message = String.Empty;
            toolStripTaskProgressBar.Progress = 0;
            toolStripTaskStatus.Status = StatusType.Undefined;
        }

        /// <summary>
        /// Shows verbose loop information
        /// </summary>
        /// <param name="loopSettings">Added loop configuration</param>
        /// <param name="loopCounter">Loop counter</param>
        public void UpdateLoopCounter(LoopSettings loopSettings, int loopCounter)
        {
            string text;

            // For example, Fixed mode with LoopCount 5 and counter 2 gives "Test Plan (Loop 2/5)",
            // and Infinite with counter 3 gives "Test Plan (Loop 3)"; Disabled and any other mode
            // restore the plain title.
            switch (loopSettings.Mode)
            {
                case LoopMode.Infinite:
                    text = String.Format(CultureInfo.CurrentCulture, "Test Plan (Loop {0})", loopCounter);
                    break;
                case LoopMode.Fixed:
                    text = String.Format(CultureInfo.CurrentCulture, "Test Plan (Loop {0}/{1})", loopCounter, loopSettings.LoopCount);
                    break;
                case LoopMode.Disabled:
                default:
                    text = TestPlanTitle;
                    break;
            }

            // The text is built on the calling thread and captured by the lambda; Send blocks
            // until the UI thread has set the title.
            userInterfaceContext.Send(objState => testPlanGroupBox.Text = text, null);
        }
        #endregion

        /// <summary>
        /// Resize toolStripTaskProgressBar width to 40% of status strip width
        /// </summary>
        /// <param name="e">Event arguments</param>

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (toolStripTaskProgressBar != null)
            {
                // The bar width becomes 40% of the strip width, truncated to an integer; for
                // example, a 257-pixel strip gives 102 pixels.
                toolStripTaskProgressBar.Size = new System.Drawing.Size((int)(progressStatusStrip.Width * 0.4), toolStripTaskProgressBar.Height);
            }
        }

        protected void OnRunToBranch(object sender)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot cause a null invocation; the tree's sender is passed on rather
            // than this control.
            EventHandler runToBranch = RunToBranch;

            if (runToBranch != null)
            {
                runToBranch(sender, EventArgs.Empty);
            }
        }
        #region Private Methods

        /// <summary>
        /// Initializes Test Plan controls
        /// </summary>
        private void InitializeTestPlanTree()
        {
            // The old tree's handlers are removed before it is disposed, so it keeps no reference
            // to this control; removal with a new delegate works because delegates compare equal
            // by target and method.
            if (testPlanTree != null)
            {
                testPlanTree.OpenTestPlanConfiguration -= new EventHandler(TestPlanTree_OpenTestPlanConfiguration);
                testPlanTree.OpenTestPlanProperties -= new EventHandler(TestPlanTree_OpenTestPlanProperties);
                testPlanTree.RunToBranch -= new EventHandler(TestPlanTree_RunToBranch);
                testPlanGroupBox.Controls.Remove(testPlanTree);
                testPlanTree.Dispose();
            }

            // The new tree is built from the current plan, fills the group box and gets its
            // handlers only after it has been added.
            testPlanTree = new TestPlanTree(testPlan);
            testPlanTree.Dock = DockStyle.Fill;
            testPlanGroupBox.Controls.Add(testPlanTree);
            testPlanTree.Refresh();
            testPlanTree.OpenTestPlanConfiguration += new EventHandler(TestPlanTree_OpenTestPlanConfiguration);
            testPlanTree.OpenTestPlanProperties += new EventHandler(TestPlanTree_OpenTestPlanProperties);
            testPlanTree.RunToBranch += new EventHandler(TestPlanTree_RunToBranch);

            testPlanGroupBox.Text = TestPlanTitle;
        }

        /// <summary>
        /// Re-raises the tree's event as this control's RunToBranch event.
        /// </summary>
        void TestPlanTree_RunToBranch(object sender, EventArgs e)
        {
            OnRunToBranch(sender);
        }

        void TestPlanTree_OpenTestPlanProperties(object sender, EventArgs e)
        {
            OnOpenTestPlanProperties(sender);
        }

        void TestPlanTree_OpenTestPlanConfiguration(object sender, EventArgs e)
        {
            OnOpenTestPlanConfiguration(sender);
        }

        /// <summary>
        /// Uses the same local-copy pattern as OnRunToBranch, so the event is raised only when it
        /// has subscribers.
        /// </summary>
        private void OnOpenTestPlanProperties(object sender)
        {
            EventHandler openTestPlanProperties = OpenTestPlanProperties;

            if (openTestPlanProperties != null)
            {
                openTestPlanProperties(sender, EventArgs.Empty);
            }
        }

        private void OnOpenTestPlanConfiguration(Object sender)
        {
            EventHandler openTestPlanConfiguration = OpenTestPlanConfiguration;

            if (openTestPlanConfiguration != null)
            {
                openTestPlanConfiguration(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Initializes status bar Label controls
        /// </summary>
        private void InitializeStatusBar()
        {
            // The order of Items.Add sets the left-to-right order in the strip: status, progress
            // bar, then message. AutoSize lets the message item grow with its text.
            toolStripTaskStatus = new ToolStripTaskStatus();
            toolStripTaskProgressBar = new ToolStripTaskProgressBar();
            toolStripTaskMessageDisplay = new ToolStripTaskMessageDisplay();
            toolStripTaskMessageDisplay.AutoSize = true;
            progressStatusStrip.Items.Add(toolStripTaskStatus);
            progressStatusStrip.Items.Add(toolStripTaskProgressBar);
            progressStatusStrip.Items.Add(toolStripTaskMessageDisplay);
            toolStripTaskStatus.Visible = false;
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// The UI context captured by the constructor; every Send in this class goes through it.
        /// </summary>
        private SynchronizationContext userInterfaceContext;

        private TestPlan.Plan testPlan;


        #endregion
    }

    /// <summary>
    /// A 16-pixel icon control whose picture follows its Status, with the image changed on the UI
    /// context captured at construction.
    /// </summary>
    public class TaskStatus : UserControl, ITaskStatus
    {
        public TaskStatus()
        {
            InitializeComponent();
            userInterfaceContext = SynchronizationContext.Current;
        }

        public StatusType Status
        {
            get
            {
                return status;
            }
            // The value is stored before ChoosePicture runs, and the picture is switched
            // synchronously through Send, so the new icon is shown when the setter returns.
            set
            {
                status = value;

                ChoosePicture();
            }
        }

        #region Private Methods

        private void ChoosePicture()
        {
            // The lambda reads the status field when it runs on the UI thread; because Send
            // blocks, this is the value just set, unless another thread changes it at the same
            // time.
            userInterfaceContext.Send(state => ChoosePicture(status), null);
        }

        /// <summary>
        /// A value not listed leaves the current image unchanged; Undefined clears the image.
        /// </summary>
        private void ChoosePicture(StatusType statusType)
        {
            switch (statusType)
            {
                case StatusType.Undefined:
                    pictureBox.Image = null;
                    break;
                case StatusType.Playing:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.PlayHS;
                    break;
                case StatusType.Stopped:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.StopHS;
                    break;
                case StatusType.Paused:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.PauseHS;
                    break;
                case StatusType.Breakpoint:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.Flag_BlueHS;
                    break;
                case StatusType.Warning:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.WarningHS;
                    break;
                case StatusType.Error:
                    pictureBox.Image = Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.DeleteHS;
                    break;
            }
        }

        #endregion

        #region Private Variables

        SynchronizationContext userInterfaceContext;

        StatusType status;

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();

            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.ErrorImage = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.WarningHS;
            this.pictureBox.Image = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.StopHS;
            this.pictureBox.InitialImage = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.StopHS;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(16, 16);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

            this.Controls.Add(this.pictureBox);
            this.Name = "TaskStatus";
            this.Size = new System.Drawing.Size(16, 16);                        

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Components

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox pictureBox;

        #endregion

    }
}
