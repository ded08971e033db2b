/*
 * Task factory that, during construction, wraps the base class's AUXController in one
 * WaitForDelayTask. It returns that same task from the configure, execute, diagnostics and
 * progress factory methods. Because every role shares the one object, settings applied through
 * configuration are the ones execution and progress reporting see. Validation uses a new
 * DummyValidator, and initialization is not overridden here.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using System;

namespace AUXControlPlugIn.TaskFactories
{
    [Serializable]
    internal class WaitForDelayTaskFactory : BaseTaskFactory
    {
        public WaitForDelay.WaitForDelayTask waitForSRQTask;

        public WaitForDelayTaskFactory(string path, Instrument instrument, TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
            // This runs after the base constructor has finished, so AUXController already holds
            // whatever the base set up from path, instrument and selectedTaskFactory.
            waitForSRQTask = new WaitForDelay.WaitForDelayTask(AUXController);
        }

        public override bool CanConfigure
        {
            get { return true; }
        }

        public override bool CanExecute
        {
            get { return true; }
        }

        public override bool CanValidate
        {
            get { return true; }
        }

        public override IValidate CreateValidationObject()
        {
            return new DummyValidator();
        }

        public override IConfigure CreateConfigureObject()
        {
            return waitForSRQTask;
        }

        public override IExecute CreateExecuteObject()
        {
            return waitForSRQTask;
        }

        public override IDiagnostics CreateDiagnosticsObject()
        {
            return waitForSRQTask;
        }

        public override IProgress CreateProgressObject()
        {
            return waitForSRQTask;
        }
    }
}
