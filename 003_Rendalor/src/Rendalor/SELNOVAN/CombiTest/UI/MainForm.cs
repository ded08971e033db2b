using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Execution.Exceptions;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// The main window: joins the capability tree, the test plan viewer, the tool strips and the
    /// diagnostics box to one test plan and the run controller that runs it. The catalog, report
    /// and help parts are joined in through the partial methods.
    /// </summary>
    public partial class MainForm : Form
    {
        internal TestPlanControlToolStrip testPlanControlToolStrip;
        internal RunControlToolStrip runControlToolStrip;
        internal ReportControlToolStrip reportControlToolStrip;
        internal ToolStripMenuItem fileMenu;
        internal ToolStripMenuItem helpMenu;
        internal TestPlanSingleViewer testPlanViewer;
        internal RunController runController;
        internal ReadOnlyCollection<Instrument> instruments;
        internal IUserInteraction userInteraction;

        private MenuStrip menuStrip;
        private TechCapabilityTree techCapabilityTree;
        private TextBoxTaskDiagnosticsDisplay diagnosticsDisplay;
        private SynchronizationContext userInterfaceContext;
        /// <summary>
        /// The runner of the current run (null between runs) and the report of its current pass.
        /// </summary>
        private ITestPlanRunner runner;
        private Report report;

        /// <summary>
        /// Creates the main window with an empty plan named "Test Plan". Must run on the UI
        /// thread: the controls keep the synchronization context current when they are built.
        /// </summary>
        /// <param name="instruments">The loaded plug-in instruments</param>
        /// <param name="capabilityTree">The capability tree built from them</param>
        public MainForm(ReadOnlyCollection<Instrument> instruments, ReadOnlyCollection<CapabilityTreeNode> capabilityTree)
        {
            this.instruments = instruments;
            this.userInterfaceContext = SynchronizationContext.Current;
            this.InitializeComponent(capabilityTree);
            this.userInteraction = new UserInteraction(this);
            this.SetTestPlan(this.testPlanViewer.TestPlan);

            this.InitializeCatalog();
            this.InitializeReports();
        }

        /// <summary>
        /// The catalog file named on the command line, opened once the window is shown.
        /// </summary>
        public string StartupFileName { get; set; }

        /// <summary>
        /// The test plan shown and run.
        /// </summary>
        internal Plan TestPlan
        {
            get { return this.testPlanViewer.TestPlan; }
        }

        /// <summary>
        /// Shows another test plan, with a new run controller that keeps the loop settings. The
        /// plan already shown is not drawn again.
        /// </summary>
        /// <param name="plan">The test plan</param>
        internal void SetTestPlan(Plan plan)
        {
            LoopSettings loopSettings = new LoopSettings();
            if (this.runController != null)
            {
                loopSettings = this.runController.LoopConfiguration;
                this.runController.LoopCounterChanged -= this.RunController_LoopCounterChanged;
                this.runController.TestPlanComplete -= this.RunController_TestPlanComplete;
                this.runController.Finished -= this.RunController_Finished;
                this.runController.Dispose();
            }

            if (this.testPlanViewer.TestPlan != plan)
            {
                this.testPlanViewer.TestPlan = plan;
            }

            this.runController = new RunController(plan);
            this.runController.LoopConfiguration = loopSettings;
            this.runController.LoopCounterChanged += this.RunController_LoopCounterChanged;
            this.runController.TestPlanComplete += this.RunController_TestPlanComplete;
            this.runController.Finished += this.RunController_Finished;
        }

        /// <summary>
        /// Adds a capability to the test plan, below the selected node where it fits there, else
        /// below the node of its parent capability. Each missing ancestor is created first, each
        /// from its direct parent node, so every task factory is joined to its parent's.
        /// </summary>
        /// <param name="capability">The capability</param>
        internal void AddToTestPlan(Capability capability)
        {
            Plan plan = this.TestPlan;
            Node target = this.testPlanViewer.SelectTestNode ?? plan;
            ITreeItem item = capability;
            InsertNodeLocation location = plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop);
            if (location == InsertNodeLocation.NotPossible && target != plan)
            {
                target = plan;
                item = capability;
                location = plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop);
            }

            // CheckAddPossible leaves in item the topmost capability still missing and in target
            // the node it goes below (Before) or after (After).
            while (location != InsertNodeLocation.NotPossible)
            {
                Capability missing = (Capability)item;
                Node parent = (location == InsertNodeLocation.Before) ? target : target.Parent;
                Node newNode = ObjectToTestNodeController.Convert(missing, parent);

                // Below a parent the node goes last, so the nodes run in the order they were added.
                Node previous = (location == InsertNodeLocation.After) ? target : LastChild(parent);
                Node placed = (previous != null)
                    ? plan.AddTestNodeAtPosition(newNode, previous, InsertNodeLocation.After)
                    : plan.AddTestNodeAtPosition(newNode, parent, InsertNodeLocation.Before);
                if (placed == null)
                {
                    return;
                }

                this.testPlanViewer.AddTestNode(previous ?? parent, newNode);
                this.testPlanViewer.SelectTestNode = newNode;
                if (missing == capability)
                {
                    return;
                }

                target = newNode;
                item = capability;
                location = plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!string.IsNullOrEmpty(this.StartupFileName))
            {
                this.OpenStartupFile(this.StartupFileName);
            }
        }

        partial void InitializeCatalog();

        partial void InitializeReports();

        partial void OpenStartupFile(string fileName);

        /// <summary>
        /// Called on the UI thread at the end of each pass of a run, with the pass's closed report.
        /// </summary>
        partial void OnTestPlanPassComplete(Report report);

        /// <summary>
        /// Called on the UI thread after a run has ended and the plan is finalized, with the report
        /// of its last pass.
        /// </summary>
        partial void OnRunFinished(Report report);

        private static Node LastChild(Node node)
        {
            return (node.TestNodes.Count > 0) ? node.TestNodes[node.TestNodes.Count - 1] : null;
        }

        private void InitializeComponent(ReadOnlyCollection<CapabilityTreeNode> capabilityTree)
        {
            this.menuStrip = new MenuStrip();
            this.fileMenu = new ToolStripMenuItem("&File");
            this.helpMenu = new ToolStripMenuItem("&Help");
            this.fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (sender, e) => this.Close()));
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.helpMenu });

            this.testPlanControlToolStrip = new TestPlanControlToolStrip();
            this.runControlToolStrip = new RunControlToolStrip();
            this.reportControlToolStrip = new ReportControlToolStrip();
            FlowLayoutPanel toolStripPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
            toolStripPanel.Controls.AddRange(new Control[] { this.testPlanControlToolStrip, this.runControlToolStrip, this.reportControlToolStrip });

            this.techCapabilityTree = new TechCapabilityTree(capabilityTree) { Dock = DockStyle.Fill };
            this.testPlanViewer = new TestPlanSingleViewer(new Plan("Test Plan")) { Dock = DockStyle.Fill };
            this.diagnosticsDisplay = new TextBoxTaskDiagnosticsDisplay { Dock = DockStyle.Fill };

            SplitContainer planSplitContainer = new SplitContainer { Size = new Size(740, 620), Orientation = Orientation.Horizontal, SplitterDistance = 420, Dock = DockStyle.Fill };
            planSplitContainer.Panel1.Controls.Add(this.testPlanViewer);
            planSplitContainer.Panel2.Controls.Add(this.diagnosticsDisplay);
            SplitContainer mainSplitContainer = new SplitContainer { Size = new Size(1000, 620), SplitterDistance = 250, FixedPanel = FixedPanel.Panel1, Dock = DockStyle.Fill };
            mainSplitContainer.Panel1.Controls.Add(this.techCapabilityTree);
            mainSplitContainer.Panel2.Controls.Add(planSplitContainer);

            this.Text = "CombiTest";
            this.Font = new Font("Tahoma", 8.25F);
            this.ClientSize = new Size(1000, 680);
            this.MainMenuStrip = this.menuStrip;
            // Docking goes from the last control added to the first.
            this.Controls.Add(mainSplitContainer);
            this.Controls.Add(toolStripPanel);
            this.Controls.Add(this.menuStrip);

            this.techCapabilityTree.AddObjectToTestPlan += this.TechCapabilityTree_AddObjectToTestPlan;
            this.testPlanViewer.OpenTestPlanConfiguration += this.TestPlanViewer_OpenTestPlanConfiguration;
            this.testPlanViewer.RunToBranch += this.TestPlanViewer_RunToBranch;
            this.runControlToolStrip.PlayButtonPressed += this.RunControlToolStrip_PlayButtonPressed;
            this.runControlToolStrip.PauseButtonPressed += this.RunControlToolStrip_PauseButtonPressed;
            this.runControlToolStrip.StopButtonPressed += this.RunControlToolStrip_StopButtonPressed;
            this.runControlToolStrip.AbortButtonPressed += this.RunControlToolStrip_AbortButtonPressed;
            this.runControlToolStrip.ViewLoopConfiguration += this.RunControlToolStrip_ViewLoopConfiguration;
        }

        #region Running

        /// <summary>
        /// Runs the test plan, or only the branch of the given node; a run that cannot start shows
        /// why.
        /// </summary>
        /// <param name="selectedNode">The node of the branch, or null for the whole plan</param>
        private void RunTestPlan(Node selectedNode)
        {
            // The controller refuses only a running plan, not a paused one.
            if (this.runner != null)
            {
                this.ShowMessage("Run Test Plan", "The test plan is already running. Stop or abort it first.", MessageBoxIcon.Warning);
                return;
            }

            this.testPlanViewer.RedrawTestPlan();
            this.testPlanViewer.ClearProgress();
            this.diagnosticsDisplay.ClearText();

            Report newReport = new Report(this.TestPlan);
            ITestPlanRunner newRunner;
            try
            {
                newRunner = this.runController.CreateRunner(selectedNode, newReport);
            }
            catch (RunBaseException ex)
            {
                this.ShowMessage("Run Test Plan", ex.Message, MessageBoxIcon.Warning);
                return;
            }

            this.report = newReport;
            this.runner = newRunner;
            this.runner.TestNodeStatusChanged += this.Runner_TestNodeStatusChanged;
            this.runner.TaskInfoUpdated += this.Runner_TaskInfoUpdated;
            this.runner.TaskDiagnosticsUpdated += this.Runner_TaskDiagnosticsUpdated;
            this.runner.TestNodeError += this.Runner_TestNodeError;
            this.SetRunning(true);
            this.runner.Run(this.runController.LoopCounter);
        }

        /// <summary>
        /// The plan viewer is left enabled: under Mono a change of Enabled refreshes the plan tree,
        /// which clears the node colours the run leaves.
        /// </summary>
        private void SetRunning(bool running)
        {
            this.runControlToolStrip.RunButtonState(!running);
            this.runControlToolStrip.PauseButtonState(running);
            this.runControlToolStrip.StopButtonState(running);
            this.runControlToolStrip.AbortButtonState(running);
            this.runControlToolStrip.LoopConfigureButtonState(!running);
            this.testPlanControlToolStrip.PanelState(!running);
            this.techCapabilityTree.Enabled = !running;
        }

        internal void ShowMessage(string title, string text, MessageBoxIcon icon)
        {
            this.userInteraction.DisplayMessage(new UserMessage { Title = title, Text = text, Icon = icon });
        }

        private void Runner_TestNodeStatusChanged(object sender, EventArgs e)
        {
            this.testPlanViewer.UpdateTestNodeStatus((NodeExecution)sender);
        }

        private void Runner_TaskInfoUpdated(object sender, InfoEventArgs e)
        {
            this.testPlanViewer.UpdateProgress(e.TaskInfoBlock);
        }

        private void Runner_TaskDiagnosticsUpdated(object sender, DiagnosticsEventArgs e)
        {
            this.diagnosticsDisplay.NewMessage(e.DiagnosticsMessage);
        }

        /// <summary>
        /// The run controller aborts the run on a task error; the error is shown without holding
        /// up the runner's thread.
        /// </summary>
        private void Runner_TestNodeError(object sender, ErrorEventArgs e)
        {
            string text = (e.Exception != null) ? e.Exception.Message : "Unknown error";
            this.userInterfaceContext.Post(state => this.ShowMessage("Test Plan Error", text, MessageBoxIcon.Error), null);
        }

        /// <summary>
        /// The counter goes past 1 only when the controller starts another pass of a loop, just
        /// before it runs it: that pass gets a new report.
        /// </summary>
        private void RunController_LoopCounterChanged(object sender, EventArgs e)
        {
            if (this.runController.LoopCounter > 1)
            {
                this.report = new Report(this.TestPlan);
                this.runController.SetReport(this.report);
            }

            this.testPlanViewer.UpdateLoopCounter(this.runController.LoopConfiguration, this.runController.LoopCounter);
        }

        /// <summary>
        /// Closes the report of the pass that ended. The runner takes its result from the report it
        /// is given, which the controller then checks for abort on failure, so the pass's report is
        /// given back to it.
        /// </summary>
        private void RunController_TestPlanComplete(object sender, EventArgs e)
        {
            Report passReport = this.report;
            passReport.Close(this.runController.Status);
            this.runController.SetReport(passReport);
            this.userInterfaceContext.Send(state => this.OnTestPlanPassComplete(passReport), null);
        }

        /// <summary>
        /// Raised on the runner's thread; the plan is finalized on the UI thread.
        /// </summary>
        private void RunController_Finished(object sender, EventArgs e)
        {
            ITestPlanRunner finishedRunner = this.runner;
            Report lastReport = this.report;
            this.userInterfaceContext.Post(state => this.RunFinished(finishedRunner, lastReport), null);
        }

        private void RunFinished(ITestPlanRunner finishedRunner, Report lastReport)
        {
            finishedRunner.TestNodeStatusChanged -= this.Runner_TestNodeStatusChanged;
            finishedRunner.TaskInfoUpdated -= this.Runner_TaskInfoUpdated;
            finishedRunner.TaskDiagnosticsUpdated -= this.Runner_TaskDiagnosticsUpdated;
            finishedRunner.TestNodeError -= this.Runner_TestNodeError;
            this.runner = null;

            this.runController.FinalizeTestPlan();
            // However the run ended, its runners let go of the plan's tasks, so the plan can be
            // saved; the run controller keeps this runner and disposes it again itself.
            finishedRunner.Dispose();
            this.SetRunning(false);
            this.testPlanViewer.UpdateProgress(new InfoBlock(lastReport.Status, 100,
                string.Format(CultureInfo.CurrentCulture, "Test plan {0}, result: {1}", lastReport.Status, lastReport.Result)));
            this.OnRunFinished(lastReport);
        }

        #endregion

        #region Event handlers

        private void TechCapabilityTree_AddObjectToTestPlan(object sender, AddObjectToTestPlanEventArgs e)
        {
            Capability capability = e.Item as Capability;
            if (capability == null || e.Cancel)
            {
                return;
            }

            try
            {
                this.AddToTestPlan(capability);
            }
            catch (Exception ex)
            {
                this.ShowMessage("Add to Test Plan", ex.Message, MessageBoxIcon.Error);
            }
        }

        private void TestPlanViewer_OpenTestPlanConfiguration(object sender, EventArgs e)
        {
            using (PlanConfigurationForm configurationForm = new PlanConfigurationForm())
            {
                configurationForm.ShowConfiguration(this.TestPlan);
            }
        }

        private void TestPlanViewer_RunToBranch(object sender, EventArgs e)
        {
            this.RunTestPlan(this.testPlanViewer.SelectTestNode);
        }

        private void RunControlToolStrip_PlayButtonPressed(object sender, EventArgs e)
        {
            this.RunTestPlan(null);
        }

        /// <summary>
        /// The pause button pauses a running plan and resumes a paused one.
        /// </summary>
        private void RunControlToolStrip_PauseButtonPressed(object sender, EventArgs e)
        {
            if (this.runController.Status == StatusType.Paused)
            {
                this.runController.Resume();
            }
            else
            {
                this.runController.Pause();
            }
        }

        private void RunControlToolStrip_StopButtonPressed(object sender, EventArgs e)
        {
            this.runController.StopLoop();
            this.runControlToolStrip.StopButtonState(false);
        }

        private void RunControlToolStrip_AbortButtonPressed(object sender, EventArgs e)
        {
            this.runController.Abort();
            this.runControlToolStrip.StopButtonState(false);
            this.runControlToolStrip.AbortButtonState(false);
        }

        private void RunControlToolStrip_ViewLoopConfiguration(object sender, EventArgs e)
        {
            using (LoopSettingsForm loopSettingsForm = new LoopSettingsForm())
            {
                this.runController.LoopConfiguration = loopSettingsForm.ShowDialog(this.runController.LoopConfiguration);
            }

            this.runControlToolStrip.UpdateLoopCounterButton(this.runController.LoopConfiguration);
        }

        #endregion
    }
}
