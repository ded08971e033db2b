/*
 * Turns one node's task into asynchronous work whose outcome is known only through events. Execute
 * queues Run on a thread-pool worker. Run configures the task, hooks its diagnostics and progress
 * objects, initializes it through the shared static list and executes it, then raises one closing
 * event: aborted, stopped or finished. StopRequest and AbortRequest set flags that Run reads and
 * pass the request on to the execute object once it exists. ResultController keeps a result with
 * its factory type so report text can be built later from a stored report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.Execution
{
    /// <summary>
    /// Runs one node's task off the calling thread: hands the node's configuration to the task,
    /// initializes it, executes it and reports through its events. A task without a factory, or
    /// that can do nothing, finishes straight away (still on the worker thread).
    /// </summary>
    public class ExecutionRunner : IDisposable
    {
        /// <summary>
        /// Initialize objects that were initialized and not yet finalized; one that does not ask
        /// to be initialized always is initialized once until the plan is finalized.
        /// </summary>
        private static readonly List<IInitialize> initialized = new List<IInitialize>();

        private readonly RunSettings settings;
        /// <summary>
        /// May be null; Run then does nothing but raise the closing event.
        /// </summary>
        private readonly TaskFactory task;
        private readonly object configuration;
        /// <summary>
        /// Volatile because Run sets it on the worker thread while Stop, Abort, Pause, Resume and
        /// CleanUp read it on the caller's thread. Null until Run creates it.
        /// </summary>
        private volatile IExecute executeObject;
        private IDiagnostics diagnostics;
        private IProgress progress;
        /// <summary>
        /// Set on the caller's thread and read by Run on the worker; when both flags are set, abort
        /// wins.
        /// </summary>
        private volatile bool abortRequested;
        private volatile bool stopRequested;
        /// <summary>
        /// Null until ReadResultFromTask finds a task that returns results.
        /// </summary>
        private IResultData resultInterface;

        public event EventHandler<InfoEventArgs> InfoUpdated;
        public event EventHandler TaskFinished;
        public event EventHandler TaskStopped;
        public event EventHandler TaskAborted;
        public event EventHandler<ErrorEventArgs> TaskError;
        public event EventHandler<DiagnosticsEventArgs> DiagnosticsUpdated;
        public event EventHandler<DiagnosticsEventArgs> DiagnosticsLogUpdated;

        public ExecutionRunner(RunSettings settings, TaskFactory task, object configuration, object configController, NodeTree<PreviewNode> tree)
        {
            // A default RunSettings replaces null, so Initialize always receives settings.
            this.settings = settings ?? new RunSettings();
            this.task = task;
            this.configuration = configuration;
        }

        public IResultData ResultInterface
        {
            get { return resultInterface; }
        }

        public bool AbortRequested
        {
            get { return abortRequested; }
        }

        public bool StopRequested
        {
            get { return stopRequested; }
        }

        /// <summary>
        /// Returns at once. Events raised by Run come on the pool thread, so handlers must marshal
        /// to a UI thread themselves. configRefId reaches both SetConfigRef and Execute.
        /// </summary>
        public void Execute(int configRefId, int loopCounter)
        {
            ThreadPool.QueueUserWorkItem(state => Run(configRefId));
        }

        /// <summary>
        /// The flag is set before the forward, so a stop that arrives before Run creates the
        /// execute object still stops Run from starting the step.
        /// </summary>
        public void StopRequest()
        {
            stopRequested = true;
            if (executeObject != null)
            {
                executeObject.StopRequest();
            }
        }

        public void AbortRequest()
        {
            abortRequested = true;
            if (executeObject != null)
            {
                executeObject.Abort();
            }
        }

        /// <summary>
        /// With no execute object yet there is nothing to pause, so this counts as success; Resume
        /// does the same.
        /// </summary>
        public bool Pause()
        {
            return executeObject == null || executeObject.Pause();
        }

        public bool Resume()
        {
            return executeObject == null || executeObject.Resume();
        }

        public void CleanUp()
        {
            if (executeObject != null)
            {
                executeObject.CleanUp();
            }
        }

        /// <summary>
        /// Cast with as, so a result object that is not IResultData leaves ResultInterface null.
        /// With no task, or one that returns no results, the earlier value stays.
        /// </summary>
        public void ReadResultFromTask()
        {
            if (task != null && task.ReturnsResults)
            {
                resultInterface = task.CreateResultObject(null) as IResultData;
            }
        }

        /// <summary>
        /// Detaches the handlers so the plug-in's diagnostics and progress objects no longer call
        /// into this runner; the execute object is not touched.
        /// </summary>
        public void Dispose()
        {
            Unhook();
        }

        /// <summary>
        /// Marks an initialize object finalized, so the next run initializes it again. Returns
        /// false when it was never initialized.
        /// </summary>
        internal static bool Finalized(IInitialize initialize)
        {
            // Runners on different pool threads share the list, so every access locks it.
            lock (initialized)
            {
                return initialized.Remove(initialize);
            }
        }

        private void Run(int configRefId)
        {
            try
            {
                // Configuration comes first so the task has it before it initializes. Hook comes
                // before Initialize so messages raised while initializing already reach this
                // runner's events.
                if (task != null)
                {
                    if (task.CanConfigure)
                    {
                        IConfigure configure = task.CreateConfigureObject();
                        if (configure != null && configuration != null)
                        {
                            configure.SetConfigRef(configuration, configRefId);
                        }
                    }
                    Hook();
                    if (task.CanInitialize)
                    {
                        Initialize(task.CreateInitializeObject());
                    }
                    if (task.CanExecute)
                    {
                        IExecute execute = task.CreateExecuteObject();
                        executeObject = execute;
                        // A stop or abort that came before the execute object existed could not
                        // reach the task: the step is then not started at all.
                        if (execute != null && !abortRequested && !stopRequested && !execute.Execute(configRefId))
                        {
                            // A false result from Execute reports Failed at 100 but still ends
                            // with TaskFinished unless a stop or abort was requested.
                            OnInfoUpdated(new InfoBlock(StatusType.Failed, 100, "Step failed"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The node takes the Error status and the run controller may abort; the runner
                // still ends with one of the events below, so the sequence does not hang.
                OnInfoUpdated(new InfoBlock(StatusType.Error, 100, ex.Message));
                // After the Error info block; the closing event below still follows.
                Raise(TaskError, new ErrorEventArgs(ex));
            }

            // Example: a stop and then an abort both set their flags, and only TaskAborted is
            // raised.
            if (abortRequested)
            {
                Raise(TaskAborted, EventArgs.Empty);
            }
            else if (stopRequested)
            {
                Raise(TaskStopped, EventArgs.Empty);
            }
            else
            {
                Raise(TaskFinished, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The list is not locked during the Initialize call itself, so other runners are not held
        /// up by a slow initialization.
        /// </summary>
        private void Initialize(IInitialize initialize)
        {
            if (initialize == null)
            {
                return;
            }
            lock (initialized)
            {
                // Example: an object with AlwaysInitialize false that is already listed is
                // skipped; one with it true is initialized on every run.
                if (!initialize.AlwaysInitialize && initialized.Contains(initialize))
                {
                    return;
                }
            }
            if (!initialize.Initialize(settings))
            {
                // Caught in Run: the node gets the Error status, TaskError is raised and execution
                // is skipped.
                throw new InvalidOperationException("The task could not be initialized.");
            }
            lock (initialized)
            {
                // The check keeps one entry per object even if two runs initialized it at the same
                // time.
                if (!initialized.Contains(initialize))
                {
                    initialized.Add(initialize);
                }
            }
        }

        private void Hook()
        {
            diagnostics = task.CreateDiagnosticsObject();
            if (diagnostics != null)
            {
                diagnostics.MessageUpdated += DiagnosticsMessageUpdated;
                diagnostics.LogMessageUpdated += DiagnosticsLogMessageUpdated;
            }
            progress = task.CreateProgressObject();
            if (progress != null)
            {
                // All three progress events go to one handler, which reads the object's current
                // values.
                progress.ProgressUpdated += ProgressChanged;
                progress.ProgressMessageUpdated += ProgressChanged;
                progress.ExecutionStatusUpdated += ProgressChanged;
            }
        }

        private void Unhook()
        {
            if (diagnostics != null)
            {
                diagnostics.MessageUpdated -= DiagnosticsMessageUpdated;
                diagnostics.LogMessageUpdated -= DiagnosticsLogMessageUpdated;
            }
            if (progress != null)
            {
                progress.ProgressUpdated -= ProgressChanged;
                progress.ProgressMessageUpdated -= ProgressChanged;
                progress.ExecutionStatusUpdated -= ProgressChanged;
            }
        }

        private void DiagnosticsMessageUpdated(object sender, EventArgs e)
        {
            // Reads LastMessage when the event is handled, not when it was raised.
            Raise(DiagnosticsUpdated, new DiagnosticsEventArgs(diagnostics.LastMessage));
        }

        private void DiagnosticsLogMessageUpdated(object sender, EventArgs e)
        {
            Raise(DiagnosticsLogUpdated, new DiagnosticsEventArgs(diagnostics.LastLogMessage));
        }

        private void ProgressChanged(object sender, EventArgs e)
        {
            // Takes Status, Progress and ProgressMessage together as a snapshot at this moment.
            OnInfoUpdated(new InfoBlock(progress.Status, progress.Progress, progress.ProgressMessage));
        }

        private void OnInfoUpdated(InfoBlock infoBlock)
        {
            Raise(InfoUpdated, new InfoEventArgs(infoBlock));
        }

        /// <summary>
        /// The event's delegate is passed in as a value, so the null check and the call use the
        /// same copy even if a subscriber detaches in between.
        /// </summary>
        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>
    /// Keeps a task's result with the type of the factory that can turn it into report text.
    /// </summary>
    [Serializable]
    public class ResultController
    {
        /// <summary>
        /// Keeps the factory's Type rather than a factory, so the controller can be serialized with
        /// the report and a factory made again later.
        /// </summary>
        private readonly Type taskFactoryType;
        private readonly object result;
        private readonly ResultType status;
        private readonly string title;

        /// <summary>
        /// Copies Result, Status and Title at construction; result must be non-null.
        /// </summary>
        public ResultController(Type taskFactoryType, IResultData result)
        {
            this.taskFactoryType = taskFactoryType;
            this.result = result.Result;
            this.status = result.Status;
            this.title = result.Title;
        }

        public object Result
        {
            get { return result; }
        }

        public ResultType Status
        {
            get { return status; }
        }

        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// The report text of the result, made by a new factory of the task that gave it.
        /// </summary>
        public string GenerateReport(string reportFolderPath, bool failuresOnly)
        {
            // A new factory on each call, made with an empty name and null arguments.
            var factory = new TaskFactoryControl(taskFactoryType).CreateInstance(string.Empty, null, null);
            IResult resultObject = factory.CreateResultObject(result);
            // Empty text when the factory builds no result object.
            return resultObject != null ? resultObject.GenerateReport(reportFolderPath, failuresOnly) : string.Empty;
        }
    }
}
