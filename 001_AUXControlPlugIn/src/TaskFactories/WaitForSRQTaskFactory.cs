/*
 * Task factory for the wait-for-service-request task. Its constructor builds one WaitForSRQ around
 * the base factory's AUXController, and each Create...Object method returns that same instance, so
 * validation, configuration, execution, diagnostics and progress share its state for the factory's
 * lifetime. CanConfigure, CanExecute and CanValidate all return true.
 */
namespace AUXControlPlugIn.TaskFactories
{
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

    [System.Serializable]
    internal class WaitForSRQTaskFactory : BaseTaskFactory
    {
        public AUXControlPlugIn.WaitForSRQTask.WaitForSRQ waitForSRQTask;

        public WaitForSRQTaskFactory(string path, Instrument instrument, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
            this.waitForSRQTask = new AUXControlPlugIn.WaitForSRQTask.WaitForSRQ(base.AUXController);
        }

        public override bool CanConfigure
        {
            get
            {
                return true;
            }
        }

        public override bool CanExecute
        {
            get
            {
                return true;
            }
        }

        public override bool CanValidate
        {
            get
            {
                return true;
            }
        }

        public override IValidate CreateValidationObject()
        {
            // No new object per call: settings applied through the configure object are the ones
            // the execute object runs with.
            return this.waitForSRQTask;
        }

        public override IConfigure CreateConfigureObject()
        {
            return this.waitForSRQTask;
        }

        public override IExecute CreateExecuteObject()
        {
            return this.waitForSRQTask;
        }

        public override IDiagnostics CreateDiagnosticsObject()
        {
            return this.waitForSRQTask;
        }

        public override IProgress CreateProgressObject()
        {
            return this.waitForSRQTask;
        }
    }
}
