/*
 * Task factory that builds one AUXControl in its constructor and passes it to the base class.
 * CanConfigure, CanInitialize, CanExecute and CanValidate all report true. The configure,
 * initialize and execute factory methods each return the base class's AUXController property, so
 * one object fills all three roles. Validation is a new DummyValidator on each call.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using System;

namespace AUXControlPlugIn.TaskFactories
{
    [Serializable]
    internal class AUXControlTaskFactory : BaseTaskFactory
    {
        public AUXControlTaskFactory()
            : base(new AUXControlPlugIn.AUXControl.AUXControl())
        {
        }

        public override bool CanConfigure
        {
            get { return true; }
        }

        public override bool CanInitialize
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
            return AUXController;
        }

        public override IInitialize CreateInitializeObject()
        {
            return AUXController;
        }

        public override IExecute CreateExecuteObject()
        {
            return AUXController;
        }
    }
}
