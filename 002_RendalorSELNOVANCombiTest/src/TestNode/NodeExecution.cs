/*
 * Runs one test-plan node's own task and then each of its enabled, validated children in turn,
 * each child in its own nested NodeExecution, so a whole subtree runs as a chain driven by events.
 * BeginRun starts the task through an ExecutionRunner. When that task finishes or stops,
 * RunNextTestNode moves the child iterator on, starts a child execution and waits for the child's
 * Finished or Stopped event before it moves on again. Stop, pause, resume and abort go to
 * whichever part is active: the running child if there is one, otherwise this node's own runner.
 * When no children remain, the task result is copied into the report shared by the whole subtree,
 * the runner is disposed and Stopped or Finished is raised. Info, status and diagnostics events
 * from children are raised again here, so a caller at the top hears from every level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Log;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

namespace Rendalor.SELNOVAN.CombiTest.TestNode
{
    public class NodeExecution : ITestPlanRunner, IDisposable
    {
        private Node testNode;

        /// <summary>
        /// Walks testNode.TestNodes. BeginRun creates it, and only ChildNodeExecutionComplete moves
        /// it on, so its Current is always the child that RunNextTestNode is about to start.
        /// </summary>
        private IEnumerator<Node> iterator;
        /// <summary>
        /// The same object is handed to every child execution, so results from the whole subtree
        /// collect in one report.
        /// </summary>
        private TestPlan.Report report;

        private ResultType result;
        private StatusType status;
        
        /// <summary>
        /// Set by StopRequest, by a child that ended because of a stop, or when the runner reported
        /// a stop or abort. Once it is set, RunNextTestNode starts no more children and ends with
        /// Stopped.
        /// </summary>
        private bool stopRequested;
        /// <summary>
        /// While this is true, Run and RunNextTestNode record their work in needToStart and
        /// needToContinue instead of doing it, and Resume replays that work.
        /// </summary>
        private bool paused;
        /// <summary>
        /// Passed unchanged to this node's task and to every child run.
        /// </summary>
        private int loopCounter;

        /// <summary>
        /// Set when a step ended during a pause and RunNextTestNode still has to run. Resume and
        /// StopRequest clear it before they call RunNextTestNode, so the step runs once.
        /// </summary>
        private bool needToContinue;
        /// <summary>
        /// Set when Run is called while paused. Resume then calls BeginRun.
        /// </summary>
        private bool needToStart;
        
        /// <summary>
        /// Not null while a child node is running; commands go to the child instead of to
        /// currentTaskExecution.
        /// </summary>
        private NodeExecution currentTestNodeExecution;
        private ExecutionRunner currentTaskExecution;

        private IBaseLogger logger;

        /// <summary>
        /// RunNextTestNode raises Finished or Stopped when this node's run ends, and the abort
        /// handlers raise Aborted.
        /// </summary>
        public event EventHandler Finished;
        public event EventHandler Stopped;
        public event EventHandler<ErrorEventArgs> TestNodeError;
        public event EventHandler Aborted;
        public event EventHandler<DiagnosticsEventArgs> TaskDiagnosticsUpdated;
        public event EventHandler<DiagnosticsEventArgs> TaskDiagnosticsLogUpdated;
        public event EventHandler<InfoEventArgs> TaskInfoUpdated;
        public event EventHandler TestNodeStatusChanged;

        #region Constructor

        /// <summary>
        /// Without a logger, LogError writes nothing.
        /// </summary>
        public NodeExecution(Node testNode, TestPlan.Report results)
            : this(testNode, results,null)
        {
        }

        public NodeExecution(Node testNode, TestPlan.Report report,IBaseLogger logger)
        {
            this.logger = logger;
            this.report = report;
            this.testNode = testNode;
            this.Status = StatusType.NotYetRun;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Worked out from the node each time it is read. It supplies the run settings for the
        /// runner and the level used to filter diagnostics.
        /// </summary>
        public TestPlan.Plan TestPlan
        {
            get { return testNode.GetTestPlan(); }
        }

        public Node TestNode
        {
            get { return testNode; }
        }

        public ResultType Result
        {
            get{ return result;}
        }

        /// <summary>
        /// The setter raises TestNodeStatusChanged only when the value really changes, so setting
        /// the same status again raises nothing.
        /// </summary>
        public StatusType Status
        {
            get { return status; }
            protected set
            {
                if (value != status)
                {
                    status = value;
                    OnTestNodeStatusChanged(this);
                }
            }
        }

        /// <summary>
        /// SaveResultFromTask passes only the runtime type of this factory to ResultController.
        /// </summary>
        protected PlugIn.Common.TaskFactory CurrentTaskFactory
        {
            get { return this.TestNode.Task; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Swaps in a new report and takes its Result as this execution's result. Children created
        /// after this call share the new report.
        /// </summary>
        public void SetReport(TestPlan.Report report)
        {
            this.report = report;
            result = report.Result;
        }

        /// <summary>
        /// If a child is running, the stop goes to the child. Otherwise this node's runner is told
        /// to stop, and any step held back by a pause runs now. Because stopRequested is set, that
        /// step goes straight to collecting results and raising Stopped.
        /// </summary>
        public void StopRequest()
        {
            stopRequested = true;
            // The pause is cancelled so that the stop itself is not held back as a waiting step.
            paused = false;
            if (currentTestNodeExecution != null)
            {
                currentTestNodeExecution.StopRequest();
            }
            else
            {
                if (currentTaskExecution != null)
                {
                    currentTaskExecution.StopRequest();
                }
                if (needToContinue )
                {
                    needToContinue = false;
                    RunNextTestNode();
                }
            }
        }

        /// <summary>
        /// Passes the abort down to the deepest active execution. The Aborted event then travels
        /// back up through TaskAbortedEventHandler and TestNodeAbortedEventHandler at each level.
        /// </summary>
        public void Abort()
        {
            if (currentTestNodeExecution != null)
            {
                currentTestNodeExecution.Abort();
            }
            else
            {
                if(currentTaskExecution != null)
                {
                    currentTaskExecution.AbortRequest();
                }
                
            }   
        }

        /// <summary>
        /// Marks this level Paused and passes the pause down, so every level on the way to the
        /// active runner is paused. It returns the innermost runner's answer, or true when nothing
        /// is running.
        /// </summary>
        public bool Pause()
        {
            paused = true;
            Status = StatusType.Paused;
            if (currentTestNodeExecution != null)
            {
                return currentTestNodeExecution.Pause();
            }
            if (currentTaskExecution != null)
            {
                return currentTaskExecution.Pause();
            }
            return true;
        }

        /// <summary>
        /// Clears the pause, then resumes the active child, or resumes this node's runner and
        /// replays a held-back RunNextTestNode. A start held back by Run is replayed last. It
        /// returns the inner runner's answer, or true when there was nothing to resume.
        /// </summary>
        public bool Resume()
        {
            paused = false;
            Status = StatusType.Running;
            bool resumed;
            if (currentTestNodeExecution != null)
            {
                resumed = currentTestNodeExecution.Resume();
            }
            else
            {
                if (currentTaskExecution != null)
                {
                    resumed = currentTaskExecution.Resume();
                }
                else
                {
                    resumed = true;
                }
                if (needToContinue)
                {
                    needToContinue = false;
                    RunNextTestNode();
                }
            }

            if(needToStart)
            {
                needToStart = false;
                BeginRun();
            }

            return resumed;
        }

        /// <summary>
        /// Starts this node's task now, or, if the node was paused before it started, waits until
        /// Resume.
        /// </summary>
        public void Run(int currentloopCounter)
        {
            loopCounter = currentloopCounter;
            if (paused) 
            {
                needToStart = true;
            }
            else
            {
                BeginRun();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Disposes the task runner and any running child, detaches this object's handlers from
        /// them and drops the references to the node and the report. The report is shared, so it is
        /// dropped here, not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose of all managed resources.

                if (currentTaskExecution != null)
                {
                    currentTaskExecution.Dispose();
                }

                if (currentTestNodeExecution != null)
                {
                    currentTestNodeExecution.Dispose();
                }

                // Detaching after disposing means the children can raise no more events into this
                // object.
                UnHookAllEventHandlers();

                // Remove references
                testNode = null;
                report = null;
            }
        }

        protected virtual void OnStopRaised()
        {
            if (Stopped != null)
            {
                Stopped(this, EventArgs.Empty);
            }
        }

        protected virtual void OnFinishRaised()
        {
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTestNodeErrorRaised(ErrorEventArgs e)
        {
            if (TestNodeError != null)
            {
                TestNodeError(this, e);
            }
        }

        /// <summary>
        /// Messages with a severity below the plan's DiagFilterLevel are dropped here. Child
        /// messages pass through this check again at each level they travel up.
        /// </summary>
        protected virtual void OnTaskDiagnosticsUpdated(DiagnosticsEventArgs e)
        {
            if (e.DiagnosticsMessage.SeverityLevel >= this.TestPlan.DiagFilterLevel)
            {
                if (this.TaskDiagnosticsUpdated != null)
                {
                    this.TaskDiagnosticsUpdated(this, e);
                }
            }
        }

        protected virtual void OnTaskDiagnosticsLogUpdated(DiagnosticsEventArgs e)
        {
            if (e.DiagnosticsMessage.SeverityLevel >= this.TestPlan.DiagFilterLevel)
            {
                if (this.TaskDiagnosticsLogUpdated != null)
                {
                    this.TaskDiagnosticsLogUpdated(this, e);
                }
            }
        }

        protected virtual void OnTaskInfoUpdated(InfoEventArgs e)
        {
            if (TaskInfoUpdated != null)
            {
                TaskInfoUpdated(this, e);
            }
        }

        protected void OnTestNodeStatusChanged(object sender)
        {
            if (TestNodeStatusChanged != null)
            {
                TestNodeStatusChanged(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises Aborted and then detaches from the runner and the child, so they send no more
        /// events. Both steps happen only when Aborted has a subscriber.
        /// </summary>
        protected virtual void OnTestNodeAbortedRaised()
        {
            if (Aborted != null)
            {
                Aborted(this, EventArgs.Empty);
                this.UnHookAllEventHandlers();
            }
        }

        #endregion

        #region Private Methods

        private void UnHookAllEventHandlers()
        {
            if(currentTaskExecution != null)
            {
                UnHookTaskExeHandlers();
            }
            if (currentTestNodeExecution != null)
            {
                UnHookTestNodeExeHandlers();
            }   
        }

        /// <summary>
        /// Clears the stop and pause flags, builds a new runner for this node's task and sets the
        /// child iterator back to the start of TestNodes. It then executes the task with the node's
        /// ConfigRefId and the loop counter.
        /// </summary>
        private void BeginRun()
        {
            ResetFlags();
            CreateNewTaskExecution();
            iterator = testNode.TestNodes.GetEnumerator();
            // Status is set before Execute, so a task that finishes before Execute returns still
            // finds the node Running and completes it.
            Status = StatusType.Running;
            // Execute the task
            currentTaskExecution.Execute(testNode.ConfigRefId, this.loopCounter);
        }

        /// <summary>
        /// Writes the exception text only when both a logger and an exception are present.
        /// </summary>
        private void LogError(Exception e)
        {
            if (logger != null)
            {
                if (e != null)
                {
                    logger.Log(e.ToString());
                }
            }   
        }

        /// <summary>
        /// An abort of this node's own task ends the node as Aborted, without reading results and
        /// without running children.
        /// </summary>
        private void TaskAbortedEventHandler(object sender, EventArgs e)
        {
            Status = StatusType.Aborted;
            OnTestNodeAbortedRaised();
        }

        /// <summary>
        /// An abort in a child aborts this node too, but this node's own task results are still put
        /// into the report before Aborted is passed upward.
        /// </summary>
        private void TestNodeAbortedEventHandler(object sender, EventArgs e)
        {
            Status = StatusType.Aborted;
            GetResults();
            OnTestNodeAbortedRaised();
        }

        /// <summary>
        /// Only marks the node as Error, logs the exception and passes the error on. It does not
        /// move on to the children or finish the node; that depends on the runner's later events.
        /// </summary>
        private void TaskErrorEventHandler(object sender, ErrorEventArgs e)
        {
            Status = StatusType.Error;
            LogError(e.Exception);
            OnTestNodeErrorRaised(e);
        }

        /// <summary>
        /// Passes a child's error upward without changing this node's Status.
        /// </summary>
        private void TestNodeErrorEventHandler(object sender, ErrorEventArgs e)
        {
            OnTestNodeErrorRaised(e);
        }

        /// <summary>
        /// Handles both a finished and a stopped task. If a stop arrived during a pause, the pause
        /// is dropped so that RunNextTestNode does not hold the step back and ends the node with
        /// Stopped.
        /// </summary>
        private void TaskFinishedEventHandler(object sender, EventArgs e)
        {
            if(stopRequested && paused)
            {
                paused = false;
            }

            RunNextTestNode();
        }

        /// <summary>
        /// A child that ended because of a stop passes stopRequested up to this node, so no further
        /// siblings start and this node also ends as Stopped.
        /// </summary>
        private void TestNodeFinishedEventHandler(object sender, EventArgs e)
        {
            if (currentTestNodeExecution != null)
            {
                if(currentTestNodeExecution.stopRequested)
                {
                    stopRequested = true;
                }
            }

            if (stopRequested && paused)
            {
                paused = false;
            }

            // The finished child is disposed and dropped before the next one is made, so pause,
            // resume and stop go to this node's own step until then.
            currentTestNodeExecution.Dispose();
            currentTestNodeExecution = null;
            RunNextTestNode();
        }

        /// <summary>
        /// Nothing is recorded when there is no runner or no ResultInterface, and a null Result
        /// skips only the report entry. Instrument nodes add their entry with an extra 0 argument.
        /// Device ids are appended to the shared report, and the task's Status becomes this node's
        /// Result.
        /// </summary>
        private void SaveResultFromTask()
        {
            if (currentTaskExecution != null)
            {
                if (currentTaskExecution.ResultInterface != null)
                {
                    var task = currentTaskExecution.ResultInterface;

                    if (task.Result != null)
                    {
                        var controller = new ResultController(this.CurrentTaskFactory.GetType(), task);

                        if (testNode.IsInstrument)
                        {
                            report.Add(controller, 0);
                        }
                        else
                        {
                            report.Add(controller);
                        }
                    }

                    if (task.DeviceIds != null)
                    {
                        foreach (var id in task.DeviceIds)
                        {
                            report.DeviceIds.Add(id);
                        }   
                    }

                    this.result = task.Status;
                }
            }
        }

        /// <summary>
        /// Instrument nodes pass the runner a preview tree of their enabled subtree; other nodes
        /// pass null. Any earlier runner is detached and disposed before the new one is created and
        /// hooked up.
        /// </summary>
        private void CreateNewTaskExecution()
        {
            NodeTree<PreviewNode> tree = null;

            if (testNode.IsInstrument)
            {
                tree = CreatePreviewTree(testNode);
            }

            if (currentTaskExecution != null)
            {
                UnHookTaskExeHandlers();
                currentTaskExecution.Dispose();
            }

            var settings = this.TestPlan.RunSettings;
            currentTaskExecution = new ExecutionRunner(settings, testNode.Task,  testNode.Configuration,
                                                       testNode.ConfigController, tree);
            HookTaskExeHandlers();
        }

        /// <summary>
        /// Builds the tree recursively and drops each disabled child together with everything below
        /// it; validation is not checked here. Example: a root with A enabled, A's child disabled,
        /// and B disabled gives a tree of root and A only.
        /// </summary>
        private NodeTree<PreviewNode> CreatePreviewTree(Node parentNode)
        {
            var previewNode = new PreviewNode(parentNode.Name, parentNode.Task);
            var newTree = new NodeTree<PreviewNode>(previewNode);

            foreach (var childNode in parentNode.TestNodes)
            {
                if (childNode.Enabled)
                {
                    newTree.Add(CreatePreviewTree(childNode));
                }
            }

            return newTree;
        }

        private void UnHookTaskExeHandlers()
        {
            currentTaskExecution.InfoUpdated -= TaskInfoUpdatedEventHandler;
            // Removing a new delegate for the same method and target matches the delegate added
            // earlier, so these lines detach exactly what HookTaskExeHandlers attached.
            currentTaskExecution.TaskFinished -= new EventHandler(TaskFinishedEventHandler);
            currentTaskExecution.TaskStopped -= new EventHandler(TaskFinishedEventHandler);
            currentTaskExecution.TaskError -= new EventHandler<ErrorEventArgs>(TaskErrorEventHandler);
            currentTaskExecution.TaskAborted -= new EventHandler(TaskAbortedEventHandler);
            currentTaskExecution.DiagnosticsUpdated -= new EventHandler<DiagnosticsEventArgs>(TaskDiagnosticsUpdatedEventHandler);
            currentTaskExecution.DiagnosticsLogUpdated -= new EventHandler<DiagnosticsEventArgs>(TaskDiagnosticsLogUpdatedEventHandler);
        }

        private void HookTaskExeHandlers()
        {
            currentTaskExecution.InfoUpdated += TaskInfoUpdatedEventHandler;
            currentTaskExecution.TaskFinished += TaskFinishedEventHandler;
            // A stopped task goes through the same handler as a finished one, so it also carries
            // on through RunNextTestNode.
            currentTaskExecution.TaskStopped += TaskFinishedEventHandler;
            currentTaskExecution.TaskError += TaskErrorEventHandler;
            currentTaskExecution.TaskAborted += TaskAbortedEventHandler;
            currentTaskExecution.DiagnosticsUpdated += TaskDiagnosticsUpdatedEventHandler;
            currentTaskExecution.DiagnosticsLogUpdated += TaskDiagnosticsLogUpdatedEventHandler;
        }
        private void TaskDiagnosticsUpdatedEventHandler(object sender, DiagnosticsEventArgs e)
        {
            OnTaskDiagnosticsUpdated(e);
        }

        private void TaskDiagnosticsLogUpdatedEventHandler(object sender, DiagnosticsEventArgs e)
        {
            OnTaskDiagnosticsLogUpdated(e);
        }
       
        /// <summary>
        /// An Error status in a task info block marks this node as Error. The info is passed on in
        /// every case, including info coming up from children.
        /// </summary>
        private void TaskInfoUpdatedEventHandler(object sender, InfoEventArgs e)
        {
            if(e.TaskInfoBlock.Status == StatusType.Error)
            {
                Status = StatusType.Error;
            }

            OnTaskInfoUpdated(e);
        }

        /// <summary>
        /// Raises a child's status change again with the child kept as the sender, so listeners can
        /// tell which node changed.
        /// </summary>
        private void TestNodeStatusChangedEventHandler(object sender, EventArgs e)
        {
            OnTestNodeStatusChanged(sender);
        }

        private void ResetFlags()
        {
            stopRequested = false;
            paused = false;
        }

        /// <summary>
        /// Moves the iterator past children that are disabled or not validated. It returns false as
        /// soon as it stops on one to run, leaving that child in Current, and true when the list is
        /// used up. Example: for A disabled, B and C enabled and validated, the calls stop at B,
        /// then at C, then return true.
        /// </summary>
        private bool ChildNodeExecutionComplete()
        {
            while (iterator.MoveNext() == true)
            {
                if (iterator.Current.Enabled && iterator.Current.Validated)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Moves this node on. It runs the next eligible child, or, when none are left or a stop
        /// was requested, collects the task results, disposes the runner and raises Stopped or
        /// Finished. Each child is hooked up before Run, so a child that ends at once still reaches
        /// TestNodeFinishedEventHandler.
        /// </summary>
        private void RunNextTestNode()
        {
            if (paused)
            {
                needToContinue= true;
            }
            else
            {
                if (!stopRequested)
                {
                    if (!ChildNodeExecutionComplete())
                    {
                        currentTestNodeExecution = new NodeExecution(iterator.Current, report, logger);

                        HookTestNodeExeHandlers();
                        currentTestNodeExecution.Run(loopCounter);

                        return;
                    }
                }

                // Only called on the last test node.

                GetResults();

                // Clean Up
                CheckPreviousTaskAndDispose();

                // A stop wins over completion, including a stop found only now in the disposed
                // runner's flags.
                if (stopRequested)
                {
                    Status = StatusType.Stopped;
                    OnStopRaised();
                    return;
                }

                // Running becomes Complete. A node already marked as Error keeps Error but still
                // raises Finished.
                if (Status == StatusType.Running)
                {
                    Status = StatusType.Complete;
                }

                OnFinishRaised();
            }
        }

        /// <summary>
        /// Copies a stop or abort recorded on the runner into stopRequested before disposing the
        /// runner, so the check in RunNextTestNode that follows reports Stopped.
        /// </summary>
        private void CheckPreviousTaskAndDispose()
        {
            if(currentTaskExecution != null)
            {
                if(currentTaskExecution.AbortRequested)
                {
                    this.stopRequested = true;
                }
                else
                {
                    if (currentTaskExecution.StopRequested)
                    {
                        stopRequested = true;
                    }
                }

                this.UnHookTaskExeHandlers();
                this.currentTaskExecution.Dispose();
            }
        }

        /// <summary>
        /// The order matters: the runner cleans up and reads its task result first, and only then
        /// is that result copied into the report.
        /// </summary>
        private void GetResults()
        {
            if (currentTaskExecution != null)
            {
                currentTaskExecution.CleanUp();
                currentTaskExecution.ReadResultFromTask();
                SaveResultFromTask();
            }

        }

        /// <summary>
        /// Info and diagnostics from a child go to the same handlers as this node's own task, so
        /// output from the whole subtree reaches the top. Finished and Stopped share
        /// TestNodeFinishedEventHandler.
        /// </summary>
        private void HookTestNodeExeHandlers()
        {
            currentTestNodeExecution.TaskInfoUpdated += TaskInfoUpdatedEventHandler;
            currentTestNodeExecution.TestNodeStatusChanged += TestNodeStatusChangedEventHandler;
            currentTestNodeExecution.Finished += new EventHandler(TestNodeFinishedEventHandler);
            currentTestNodeExecution.Stopped += TestNodeFinishedEventHandler;
            currentTestNodeExecution.TestNodeError += new EventHandler<ErrorEventArgs>(TestNodeErrorEventHandler);
            currentTestNodeExecution.Aborted += new EventHandler(TestNodeAbortedEventHandler);
            currentTestNodeExecution.TaskDiagnosticsUpdated += TaskDiagnosticsUpdatedEventHandler;
            currentTestNodeExecution.TaskDiagnosticsLogUpdated += TaskDiagnosticsLogUpdatedEventHandler;
        }
        private void UnHookTestNodeExeHandlers()
        {
            currentTestNodeExecution.TaskInfoUpdated -= TaskInfoUpdatedEventHandler;
            currentTestNodeExecution.TestNodeStatusChanged -= TestNodeStatusChangedEventHandler;
            currentTestNodeExecution.Finished -=new EventHandler(TestNodeFinishedEventHandler);
            currentTestNodeExecution.Stopped -= TestNodeFinishedEventHandler;
            currentTestNodeExecution.TestNodeError -= new EventHandler<ErrorEventArgs>(TestNodeErrorEventHandler);
            currentTestNodeExecution.Aborted -= new EventHandler(TestNodeAbortedEventHandler);
            currentTestNodeExecution.TaskDiagnosticsUpdated -= TaskDiagnosticsUpdatedEventHandler;
            currentTestNodeExecution.TaskDiagnosticsLogUpdated -= TaskDiagnosticsLogUpdatedEventHandler;
            
        }
        #endregion
    }
}
