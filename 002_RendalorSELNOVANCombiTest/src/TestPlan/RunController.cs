/*
 * Controls running a test plan, or one branch of it, and repeating it in loops. CreateRunner
 * builds the plan to run: either the whole plan or a new plan holding copies of the selected node,
 * its enabled children and its ancestors. It checks that every enabled node is validated, resets
 * the loop counter to one and returns a NodeExecution with its events hooked. When a pass ends,
 * RunFinished decides whether to run again or raise Finished. Stop and abort events end the run
 * without any loop check. StopLoop and Abort set a user-stop flag that blocks further loops, and
 * they resume a paused runner.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Execution.Exceptions;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public class RunController : IRunController
    {
        /// <summary>
        /// Plan given at construction. CreateTestPlanRunner either runs it directly or copies its
        /// name, run settings and filter level into a branch plan.
        /// </summary>
        private Plan testPlan;
        /// <summary>
        /// Latest runner made by CreateRunner. It is replaced on each new run and is null before
        /// the first run and after disposal.
        /// </summary>
        private ITestPlanRunner runner;
        /// <summary>
        /// One-based number of the current pass. It is set to 1 when a runner is created and raised
        /// by one before each repeat.
        /// </summary>
        private int loopCounter;
        /// <summary>
        /// Set by StopLoop and Abort, and cleared at the start of CreateRunner. While it is set, a
        /// finished pass does not loop and node errors do not trigger an abort.
        /// </summary>
        private bool stopRequestedByUser;
        private LoopSettings loopConfiguration;
        #region Events
        /// <summary>
        /// Is fired when the loop counter on the test plan is increased
        /// </summary>
        public event EventHandler LoopCounterChanged;
        /// <summary>
        /// Is fired when test plan is finalized.
        /// </summary>
        public event EventHandler FinalizeComplete;
        /// <summary>
        /// Is fired when test plan is completed.
        /// </summary>
        public event EventHandler Finished;
        /// <summary>
        /// Is fired when test plan sequencing is complete.
        /// </summary>
        public event EventHandler TestPlanComplete;
        #endregion

        #region Properties

        /// <summary>
        /// Decoupled access to the testPlan the runController manages
        /// </summary>
        public Plan TestPlan
        {
            get { return testPlan; }
        }

        /// <summary>
        /// Indicates if the stop was issued by the user
        /// </summary>
        public bool StopRequestedByUser
        {
            get { return stopRequestedByUser; }
        }

        /// <summary>
        /// Settings that control the looping of the test plan
        /// </summary>
        public LoopSettings LoopConfiguration
        {
            get { return loopConfiguration; }
            set { loopConfiguration = value; }
        }

        /// <summary>
        /// The current runner
        /// </summary>
        public ITestPlanRunner Runner
        {
            // Not part of IRunController; this is the latest runner, which may already have
            // finished.
            get { return runner; }
        }

        /// <summary>
        /// Keeps track of the how many times the test plan has run
        /// </summary>
        public int LoopCounter
        {
            get { return loopCounter; }
            private set
            {
                loopCounter = value;
                // Every assignment raises LoopCounterChanged, including the reset to 1 when a
                // runner is created.
                OnLoopCounterChanged();
            }
        }

        /// <summary>
        /// The status of the currently running test plan
        /// </summary>
        public StatusType Status
        {
            get
            {
                // Before any runner exists, NotRunning is reported instead of reading from a null
                // runner.
                if (runner != null)
                    return runner.Status;
                return StatusType.NotRunning;
            }
        }

        /// <summary>
        /// The result of the current runner
        /// </summary>
        public ResultType Result
        {
            // Reads from the current runner, so CreateRunner must have succeeded first.
            get { return runner.Result; }
        }

        /// <summary>
        /// Indicates if looping is complete
        /// </summary>
        public bool LoopComplete
        {
            // True only in LoopCounter mode once the counter equals the configured count. With
            // LoopCount 3, passes 1 and 2 give false and pass 3 gives true, so RunFinished ends
            // after the third pass. In any other mode this stays false.
            get { return (loopConfiguration.Mode == LoopMode.LoopCounter) && (loopCounter == LoopConfiguration.LoopCount); }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testPlan"></param>
        public RunController(Plan testPlan)
        {
            // A default LoopSettings is created below, so loopConfiguration is not null for
            // LoopComplete and RunFinished until a caller replaces it.
            this.testPlan = testPlan;
            //make a default loop configuration
            this.loopConfiguration = new LoopSettings();
        }

        /// <summary>
        /// Forwards to the current runner, so CreateRunner must have succeeded first.
        /// </summary>
        public void SetReport(Report report)
        {
            // Set the runner's report to the param
            this.runner.SetReport(report);
        }

        /// <summary>
        /// A factory for the runner object.
        /// </summary>
        /// <param name="selectedNode">used to determine if more than just the test plan should be run</param>
        /// <returns>a new test plan runner</returns>
        public ITestPlanRunner CreateRunner(Node selectedNode, Report report)
        {
            // Cleared after the running check, so a rejected start keeps the user's stop.
            if (this.runner != null && this.runner.Status == StatusType.Running)
                throw new AlreadyRunningException("Test Plan is currently running. You must stop the test plan first before running again.");
            // A new start begins with no pending user stop, so looping and node-error handling
            // apply again.
            this.stopRequestedByUser = false;

            // If this throws (disabled node, empty plan, invalid nodes), runner keeps its previous
            // value and no handlers are added, but the user-stop flag is already cleared.
            this.runner = CreateTestPlanRunner(selectedNode, report);

            if (this.runner != null)
            {
                // These handlers are removed again in OnFinished through UnHookRunnerEvents.
                this.runner.Finished += RunFinished;
                this.runner.Stopped += RunStopped;
                this.runner.Aborted += RunAborted;
                this.runner.TestNodeError += TaskErrorEventHandler;
            }
            return runner;
        }

        /// <summary>
        /// Does not end the current pass. It only keeps RunFinished from starting another pass, and
        /// it resumes a paused runner.
        /// </summary>
        public void StopLoop()
        {
            this.stopRequestedByUser = true;
            UnPauseCheck();
        }

        public bool Pause()
        {
            // Returns false when nothing has been run yet; otherwise the runner decides.
            if (this.runner == null)
                return false;
            return runner.Pause();
        }

        public bool Resume()
        {
            if (this.runner == null)
                return false;
            // Resume is passed on only when the runner reports Paused.
            if (this.runner.Status != StatusType.Paused)
                return false;
            return runner.Resume();
        }

        public bool Abort()
        {
            if (this.runner == null)
                return false;
            // Setting the user-stop flag keeps a later Finished from looping and stops node errors
            // from triggering a second abort. A paused runner is then resumed.
            this.runner.Abort();
            this.stopRequestedByUser = true;
            UnPauseCheck();
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region non interface public methods

        /// <summary>
        /// Runs a TestPlanFinalize over the current runner's plan, which for a branch run is the
        /// built copy. FinalizeComplete is raised from its Complete event. CreateRunner must have
        /// succeeded first; when the runner has no plan, nothing is raised.
        /// </summary>
        public void FinalizeTestPlan()
        {
            if (runner.TestPlan != null)
            {
                TestPlanFinalize finalizer = new TestPlanFinalize(this.runner.TestPlan);
                // Subscribing before Execute means a Complete raised during Execute is still
                // received.
                finalizer.Complete += TestPlanFinalizeCompleteEventHandler;
                finalizer.Execute();
            }
        }

        #endregion


        #region static methods

        /// <summary>
        /// Depth-first walk that adds every enabled node whose Validated flag is false to
        /// invalidNodes, and also returns that collection. A disabled node and everything beneath
        /// it are skipped, so an unvalidated node under a disabled parent does not block a run.
        /// </summary>
        internal static Collection<Node> CheckAllNodesAreValid(Node node, Collection<Node> invalidNodes)
        {

            if (node.Enabled)
            {
                if (!node.Validated)
                {
                    invalidNodes.Add(node);
                }
                foreach (Node subNode in node.TestNodes)
                {
                    CheckAllNodesAreValid(subNode, invalidNodes);
                }
            }
            return invalidNodes;
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Raises the LoopCounterChanged event
        /// </summary>
        protected virtual void OnLoopCounterChanged()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a call on null.
            EventHandler handler = LoopCounterChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        /// <summary>
        /// Raises the FinalizeComplete event
        /// </summary>
        protected virtual void OnFinalizeComplete()
        {
            EventHandler handler = FinalizeComplete;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        /// <summary>
        /// Raises the TestPlanComplete event
        /// </summary>
        protected virtual void OnTestPlanComplete()
        {
            EventHandler handler = TestPlanComplete;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        /// <summary>
        /// Raises the finished event
        /// </summary>
        protected virtual void OnFinished()
        {
            // The runner's events are removed before Finished is raised, so the finished runner no
            // longer reaches this controller even if a Finished handler starts a new run.
            UnHookRunnerEvents();
            EventHandler handler = Finished;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Asks the runner to stop, then disposes it and drops the runner, plan and loop settings.
        /// After this, LoopComplete, RunFinished and SetReport would meet null fields, so the
        /// controller must not be used again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.runner != null)
                    this.runner.StopRequest();   // just in case...
                this.loopConfiguration = null;
                if (this.runner != null)
                    this.runner.Dispose();
                this.runner = null;
                this.testPlan = null;

            }
        }
        #endregion

        #region private methods

        private void UnPauseCheck()
        {
            // Called from StopLoop and Abort; StopLoop may come before any runner was made.
            if (this.runner != null && this.runner.Status == StatusType.Paused)
            {
                // Resuming here means a stop or abort issued while paused does not leave the run
                // held in Paused.
                this.runner.Resume();
            }
        }

        /// <summary>
        /// An abort ends the run outright. TestPlanComplete and then Finished are raised, with no
        /// loop check.
        /// </summary>
        private void RunAborted(object sender, EventArgs e)
        {
            ITestPlanRunner completedRunner = sender as ITestPlanRunner;
            if (completedRunner != null)
            {
                OnTestPlanComplete();
                OnFinished();
            }
        }

        /// <summary>
        /// Handled the same way as an abort: TestPlanComplete, then Finished, with no loop check.
        /// </summary>
        private void RunStopped(object sender, EventArgs e)
        {
            ITestPlanRunner completedRunner = sender as ITestPlanRunner;
            if (completedRunner != null)
            {
                OnTestPlanComplete();
                OnFinished();
            }
        }

        /// <summary>
        /// Called when a pass ends normally, and raises TestPlanComplete for every pass. The run
        /// repeats only if looping is on, no user stop is pending, LoopComplete is false, and
        /// AbortOnFailure does not apply to a failed result; otherwise Finished is raised. With
        /// LoopCount 3, AbortOnFailure set and a failure in pass 2, the run ends after pass 2.
        /// </summary>
        private void RunFinished(object sender, EventArgs e)
        {
            ITestPlanRunner completedRunner = sender as ITestPlanRunner;
            bool finished = false;

            if (completedRunner != null)
            {
                OnTestPlanComplete();
                if (this.loopConfiguration.Looping && !this.stopRequestedByUser)
                {
                    bool continuingLoop = false;
                    // In modes other than LoopCounter, LoopComplete is always false, so looping
                    // continues until a user stop or an abort-on-failure.
                    if (!LoopComplete)
                        continuingLoop = true;
                    // check for AbortOnFailure setting
                    if ((this.TestPlan.RunSettings.AbortOnFailure) &&
                        (completedRunner.Result == ResultType.Failed))
                        continuingLoop = false;
                    // RunAgain reuses the same runner object, so its hooked handlers remain in
                    // place for the next pass.
                    if (continuingLoop)
                        RunAgain(sender, e);
                    else
                        finished = true;
                }
                else
                {
                    finished = true;
                }

                if (finished)
                {
                    OnFinished();
                }
            }
        }

        /// <summary>
        /// Clones indexNode and recursively clones its children, keeping only the enabled ones, so
        /// a disabled child and its whole subtree are dropped. Each kept clone gets the
        /// configuration reference of its source child.
        /// </summary>
        private Node CreateChildStructure(Node indexNode)
        {
            Node newStructure = indexNode.Clone() as Node;

            if (newStructure != null)
            {
                for (int i = indexNode.TestNodes.Count - 1; i >= 0; i--)
                {
                    Node childNode = CreateChildStructure(indexNode.TestNodes[i]);
                    if (childNode.Enabled)
                    {
                        newStructure.AddTestNodeChild(childNode);
                        // Links the clone to the same configuration as the source child.
                        childNode.SetConfigRef(indexNode.TestNodes[i].ConfigRefId);
                    }
                }
            }
            return newStructure;
        }

        /// <summary>
        /// Climbs from indexNode towards the root, wrapping testNode in a clone of each parent. It
        /// keeps climbing only while the new parent clone is enabled and validated; otherwise that
        /// clone is returned early for the caller to reject. For B selected under A under root R,
        /// the result is a clone of R that holds a clone of A, which holds the copy of B.
        /// </summary>
        private Node CreateParentStructure(Node testNode, Node indexNode)
        {
            if (indexNode.Parent != null)
            {
                Node parentStructure = indexNode.Parent.Clone() as Node;
                if (parentStructure != null)
                {
                    parentStructure.AddTestNodeChild(testNode);
                    // testNode takes the configuration reference of the original node it stands in
                    // for under this parent.
                    testNode.SetConfigRef(indexNode.ConfigRefId);
                    if (parentStructure.Enabled && parentStructure.Validated)
                    {
                        return CreateParentStructure(parentStructure, indexNode.Parent);
                    }
                }
                return parentStructure;
            }
            return testNode;

        }

        /// <summary>
        /// Picks the plan to run. When node is null or is the plan itself, the whole plan is used.
        /// Otherwise a new Plan is built from the selected branch and given the original name, run
        /// settings and diagnostics filter level. Either way the plan must have nodes and every
        /// enabled node must be validated, or an exception is thrown before the loop counter is
        /// reset.
        /// </summary>
        private ITestPlanRunner CreateTestPlanRunner(Node node, Report report)
        {
            Plan newTestPlan = null;
            if (node == null || node.IsTestPlan())
            {
                newTestPlan = testPlan;
            }
            else
            {
                if (!node.Enabled)
                    throw new SelectedNodeDisabledException(node);

                Node newStructure = CreateChildStructure(node);

                // A selected node whose children are all disabled would run nothing; a selected
                // node that has no children at all is allowed.
                if ((newStructure.TestNodes.Count == 0) && (node.TestNodes.Count > 0))
                    throw new NoChildNodesException(node);

                Node parentStructure = CreateParentStructure(newStructure, node);

                // CreateParentStructure stops at the first disabled or unvalidated ancestor and
                // returns it, so the checks below catch that ancestor.
                if (!parentStructure.Enabled)
                    throw new ParentNodeDisabledException(node, parentStructure);

                if (!parentStructure.Validated)
                    throw new ValidationFailedException(node, parentStructure);

                newTestPlan = new Plan(this.TestPlan.Name);
                newTestPlan.RunSettings = this.TestPlan.RunSettings;
                newTestPlan.DiagFilterLevel = this.TestPlan.DiagFilterLevel;
                // The top clone itself is left out; its first child is added to the new plan.
                newTestPlan.AddTestNodeChild(parentStructure.TestNodes[0]);
            }

            // This also catches a whole plan that has no nodes.
            if (newTestPlan.TestNodes.Count == 0)
                throw new EmptyTestPlanException("Cannot run an empty test plan. You must create a test plan first.");

            Collection<Node> invalidNodes = RunController.CheckAllNodesAreValid(newTestPlan, new Collection<Node>());
            if (invalidNodes.Count > 0)
            {
                throw new ValidationFailedException(string.Format(CultureInfo.InvariantCulture,
                    "Invalid nodes are present in the test plan.{0}{0}To run the test plan you must disable or remove the nodes shown in italic and greyed out.",
                            Environment.NewLine));
            }

            // Set only after every check passes, so a rejected start leaves the old counter and
            // raises no LoopCounterChanged.
            LoopCounter = 1;
            return new NodeExecution(newTestPlan, report);

        }

        /// <summary>
        /// Only a NodeExecution sender is run again. The counter is raised first, so the runner
        /// receives the new pass number, for example 2 on the first repeat.
        /// </summary>
        private void RunAgain(object sender, EventArgs e)
        {
            NodeExecution runner = sender as NodeExecution;
            if (runner != null)
            {
                LoopCounter++;
                runner.Run(LoopCounter);
            }
        }

        /// <summary>
        /// A node error aborts the run unless the user has already stopped or aborted it.
        /// </summary>
        private void TaskErrorEventHandler(object sender, ErrorEventArgs e)
        {
            ITestPlanRunner errorRunner = sender as ITestPlanRunner;
            if (errorRunner != null && !stopRequestedByUser)
            {
                errorRunner.Abort();
            }
        }

        /// <summary>
        /// Removes this handler from the finalizer that raised Complete before passing completion
        /// on as FinalizeComplete.
        /// </summary>
        private void TestPlanFinalizeCompleteEventHandler(object sender, EventArgs e)
        {
            TestPlanFinalize finalizer = sender as TestPlanFinalize;
            if (finalizer != null)
            {
                finalizer.Complete -= TestPlanFinalizeCompleteEventHandler;
            }
            OnFinalizeComplete();
        }

        /// <summary>
        /// Removes the same four handlers that CreateRunner adds; removing a handler that is not
        /// attached has no effect.
        /// </summary>
        private void UnHookRunnerEvents()
        {
            if (this.runner != null)
            {
                this.runner.Finished -= RunFinished;
                this.runner.Stopped -= RunStopped;
                this.runner.Aborted -= RunAborted;
                this.runner.TestNodeError -= TaskErrorEventHandler;
            }
        }
        #endregion

    }
}
