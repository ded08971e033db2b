/*
 * Task factory that passes its path, instrument and selected factory to the base class and adds
 * only validation. CanValidate reports true, and CreateValidationObject returns a new
 * DummyValidator on each call. Every other capability is left to the base class.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using System;

namespace AUXControlPlugIn.TaskFactories
{
    [Serializable]
    internal class ControlTaskFactory : BaseTaskFactory
    {
        public ControlTaskFactory(string path, Instrument instrument, TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
        }

        public override bool CanValidate
        {
            get { return true; }
        }

        public override IValidate CreateValidationObject()
        {
            return new DummyValidator();
        }
    }
}
