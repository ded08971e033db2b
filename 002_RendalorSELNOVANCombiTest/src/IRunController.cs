using System;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Starts and controls plan runs, including looping; disposing stops and releases the runner.
    /// </summary>
    public interface IRunController : IDisposable
    {
        event EventHandler LoopCounterChanged;
        event EventHandler FinalizeComplete;
        event EventHandler Finished;
        event EventHandler TestPlanComplete;

        /// <summary>
        /// Decoupled access to the testPlan the runController manages
        /// </summary>
        Rendalor.SELNOVAN.CombiTest.TestPlan.Plan TestPlan { get; }
        /// <summary>
        /// Indicates if the stop was issued by the user
        /// </summary>
        bool StopRequestedByUser { get; }
        /// <summary>
        /// Settings that control the looping of the test plan
        /// </summary>
        LoopSettings LoopConfiguration { get; set; }
        /// <summary>
        /// Keeps track of the how many times the test plan has run
        /// </summary>
        int LoopCounter { get;  }
        /// <summary>
        /// Indicates if looping is complete
        /// </summary>
        bool LoopComplete { get; }
        /// <summary>
        /// The status of the currently running test plan
        /// </summary>
        Task.StatusType Status { get; }
        /// <summary>
        /// Reads the current runner, so it needs a created runner.
        /// </summary>
        ResultType Result { get; }

        bool Pause();
        bool Resume();
        void StopLoop();
        bool Abort();
        /// <summary>
        /// Throws when a run is already in progress or the plan or branch cannot run.
        /// </summary>
        ITestPlanRunner CreateRunner(Node selectedNode, Report report);
        void FinalizeTestPlan();
        void SetReport(Report report);
    }
}
