using System;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.ClearTask;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
namespace AUXControlPlugIn.TaskFactories
{
    /// <summary>
    /// Offers the clear step only as an initialize action, with diagnostics from the same ClearTask
    /// instance.
    /// </summary>
    [Serializable]
    class ClearTaskFactory : BaseTaskFactory
    {
        private ClearTask.ClearTask clearTask = null;

        public ClearTaskFactory(string path, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Instrument instrument, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
            // Created after the base constructor so the controller taken from the selected factory
            // is passed on; it may be null.
            this.clearTask = new ClearTask.ClearTask(this.AUXController);
        }

        /// <summary>
        /// TaskFactory implementation, indicates IInitialize is provided by CreateInitialize
        /// </summary>
        public override bool CanInitialize
        {
            get { return true; }
        }

        /// <summary>
        /// Create the object for executing the initialize, if any,
        /// defined for this task.
        /// </summary>
        /// <returns>The initialize object</returns>
        public override IInitialize CreateInitializeObject()
        {
            return clearTask;
        }

        /// <summary>
        /// TaskFactory implementation, indicates IDiagnostics is provided by CreateDiagnostics
        /// </summary>
        public override IDiagnostics CreateDiagnosticsObject()
        {
            return clearTask;
        }
    }
}
