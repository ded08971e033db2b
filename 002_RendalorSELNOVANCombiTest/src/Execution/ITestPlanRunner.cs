using System;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.Execution
{
    /// <summary>
    /// The interface for running test plan
    /// </summary>
    public interface ITestPlanRunner : IDisposable
    {

        #region events
        /// <summary>
        /// Exactly one of Aborted, Stopped or Finished ends each pass.
        /// </summary>
        event EventHandler Aborted;
        event EventHandler Stopped;
        event EventHandler Finished;

        // The test has connection issues
        event EventHandler<ErrorEventArgs> TestNodeError;

        // update progress bar
        event EventHandler<InfoEventArgs> TaskInfoUpdated;

        // the node status has changed
        event EventHandler TestNodeStatusChanged;

        // reports back trace and load
        event EventHandler<DiagnosticsEventArgs> TaskDiagnosticsUpdated;

        // diagnostics all at once
        event EventHandler<DiagnosticsEventArgs> TaskDiagnosticsLogUpdated;

        #endregion

        Plan TestPlan { get; }
        StatusType Status { get; }
        ResultType Result { get; }
        /// <summary>
        /// Runs the plan; the argument is the current pass number.
        /// </summary>
        void Run(int loopCounter);
        bool Pause();
        bool Resume();
        void Abort();
        /// <summary>
        /// Requests a stop, and Abort ends the run; the controller treats both as the end of the
        /// run.
        /// </summary>
        void StopRequest();
        void SetReport(Report report);
    }

}
