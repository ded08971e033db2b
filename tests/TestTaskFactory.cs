/*
 * Gives the framework a task whose factory hands out one shared `TestTask` for every configure,
 * initialize, execute, validate and null-result request. The tests can therefore inspect a single
 * object for all calls. `TestTask` records calls in a locked list. Its `Execute` signals
 * `Started`, then throws, waits on `Release`, or sleeps 20 ms, depending on the factory's flags;
 * `Abort` and `StopRequest` set `Release`. `TestInstrument` builds a small capability tree in
 * which every capability uses this factory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace CombiTest.Tests
{
    /// <summary>
    /// A task of the tests: one task object per factory (as the AUX factories do) that records
    /// what the framework calls, takes 20 ms, throws, or blocks until stopped, aborted or released.
    /// </summary>
    [Serializable]
    public class TestTaskFactory : TaskFactory
    {
        /// <summary>
        /// Not serialized, so a deserialized factory creates a new task on first use, without
        /// earlier calls or configuration.
        /// </summary>
        [NonSerialized]
        private TestTask task;

        public TestTaskFactory()
        {
        }

        /// <summary>
        /// The path and instrument arguments are ignored; only the parent's factory is kept.
        /// </summary>
        public TestTaskFactory(string path, Instrument instrument, TaskFactory selectedTaskFactory)
        {
            this.Selected = selectedTaskFactory;
        }

        /// <summary>The factory of the parent node, handed over when the node was built.</summary>
        public TaskFactory Selected { get; private set; }

        /// <summary>
        /// Decides what `Validate` returns and whether `ValidationMessage` is empty.
        /// </summary>
        public bool Valid { get; set; } = true;

        /// <summary>
        /// Makes `Execute` wait on `Release`, for up to 10 s, instead of sleeping 20 ms.
        /// </summary>
        public bool Block { get; set; }

        /// <summary>
        /// Makes `Execute` throw after recording the call and setting `Started`.
        /// </summary>
        public bool Throw { get; set; }

        /// <summary>
        /// Sets both the result's status and its text, for example "result Pass".
        /// </summary>
        public ResultType ResultStatus { get; set; } = ResultType.Pass;

        public TestTask Task
        {
            // Created on first access; every later `Create*` call returns this same instance.
            get { return task ?? (task = new TestTask(this)); }
        }

        public override bool CanConfigure { get { return true; } }
        public override bool CanInitialize { get { return true; } }
        public override bool CanExecute { get { return true; } }
        public override bool CanValidate { get { return true; } }
        public override bool ReturnsResults { get { return true; } }

        public override IConfigure CreateConfigureObject() { return Task; }
        public override IInitialize CreateInitializeObject() { return Task; }
        public override IExecute CreateExecuteObject() { return Task; }
        public override IValidate CreateValidationObject() { return Task; }

        public override IResult CreateResultObject(object result)
        {
            // Gives the task only when `result` is null; any other object yields null.
            return result == null ? Task : null;
        }
    }

    public class TestTask : IConfigure, IInitialize, IExecute, IValidate, IResultData
    {
        private readonly TestTaskFactory factory;
        /// <summary>
        /// Touched only under its own lock, because framework calls may come from several threads.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        public TestTask(TestTaskFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Set on the first `Execute` and never reset, so later waits on it return at once.
        /// </summary>
        public ManualResetEvent Started { get; } = new ManualResetEvent(false);

        /// <summary>
        /// Set by `Abort` or `StopRequest` and never reset, so once set, later blocking executes
        /// don't wait.
        /// </summary>
        public ManualResetEvent Release { get; } = new ManualResetEvent(false);

        public object Configuration { get; private set; }

        public List<string> Calls
        {
            // Returns a snapshot copy, so callers can enumerate it while the task keeps recording.
            get { lock (calls) { return new List<string>(calls); } }
        }

        public int Count(string call)
        {
            return Calls.FindAll(c => c == call).Count;
        }

        private void Record(string call)
        {
            lock (calls) { calls.Add(call); }
        }

        public bool Enable { get; set; }
        public object SetDefault() { return "default"; }
        public object ShowConfig(object value) { return value; }
        /// <summary>
        /// Unlike `SetConfigRef`, this stores the value without recording a "Configure" call.
        /// </summary>
        public bool SetConfig(object value) { Configuration = value; return true; }
        public object SetConfigRef(object value, int configRef) { Record("Configure"); Configuration = value; return value; }

        public bool AlwaysInitialize { get { return true; } }
        public bool Initialize(RunSettings settings) { Record("Initialize"); return true; }
        public bool Finalize() { Record("Finalize"); return true; }

        public bool Execute(int referenceId)
        {
            // Recorded before the throw, so `Calls` shows the attempt even when it fails.
            Record("Execute");
            Started.Set();
            if (factory.Throw)
            {
                throw new InvalidOperationException("device lost");
            }
            if (factory.Block)
            {
                // Returns true whether `Release` was set or the 10 s wait ran out.
                Release.WaitOne(10000);
            }
            else
            {
                Thread.Sleep(20);
            }
            return true;
        }

        public void Abort() { Record("Abort"); Release.Set(); }
        public void StopRequest() { Record("Stop"); Release.Set(); }
        public bool Pause() { Record("Pause"); return true; }
        public bool Resume() { Record("Resume"); return true; }
        public void CleanUp() { Record("CleanUp"); }

        public bool Validate() { return factory.Valid; }
        public string ValidationMessage { get { return factory.Valid ? string.Empty : "invalid"; } }

        public object Result { get { return "result " + factory.ResultStatus; } }
        public ResultType Status { get { return factory.ResultStatus; } }
        public string Title { get { return "test task"; } }
        public Collection<string> DeviceIds { get; } = new Collection<string> { "device 1" };
        public ReportFormat ReportFormat { get { return ReportFormat.Text; } }
        public void DisplayResult() { }
        /// <summary>
        /// Ignores both arguments and returns the same text as `Result`.
        /// </summary>
        public string GenerateReport(string reportFolderPath, bool failuresOnly) { return (string)Result; }
    }

    /// <summary>
    /// An instrument shaped like the AUX plug-in's: Auxiliary Control > Control > Clear and
    /// Communication > Send, every capability made with the test task factory.
    /// </summary>
    public class TestInstrument : Instrument
    {
        public TestInstrument()
            : base("Auxiliary Control", typeof(TestTaskFactory), new Version(1, 0))
        {
            // Only Control and Communication are added to the instrument itself; Clear and Send
            // hang below them through their parent argument.
            Control = new Capability("Control", typeof(TestTaskFactory));
            Clear = new Capability("Clear", Control, typeof(TestTaskFactory));
            Communication = new Capability("Communication", typeof(TestTaskFactory));
            Send = new Capability("Send", Communication, typeof(TestTaskFactory));
            Add(Control);
            Add(Communication);
        }

        public Capability Control { get; }
        public Capability Clear { get; }
        public Capability Communication { get; }
        public Capability Send { get; }
    }
}
