/*
 * Base class of a plug-in's task factory: every Can flag is false and every Create method returns
 * null until a subclass overrides it. Node checks CanConfigure or CanValidate before it calls the
 * matching Create method.
 */
using System;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Common
{
    /// <summary>
    /// Creates the objects of one task. By default a task offers nothing; plug-ins override what
    /// their task can do.
    /// </summary>
    [Serializable]
    public abstract class TaskFactory
    {
        public virtual bool CanConfigure { get { return false; } }

        public virtual bool CanInitialize { get { return false; } }

        public virtual bool CanExecute { get { return false; } }

        public virtual bool CanValidate { get { return false; } }

        public virtual bool ReturnsResults { get { return false; } }

        public virtual bool CanSort { get { return false; } }

        public virtual IConfigure CreateConfigureObject() { return null; }

        public virtual IInitialize CreateInitializeObject() { return null; }

        public virtual IExecute CreateExecuteObject() { return null; }

        /// <summary>
        /// Node asks for a new validation object on every read of Validated or ValidationMessage,
        /// so each read runs Validate again.
        /// </summary>
        public virtual IValidate CreateValidationObject() { return null; }

        public virtual IDiagnostics CreateDiagnosticsObject() { return null; }

        public virtual IProgress CreateProgressObject() { return null; }

        public virtual IResult CreateResultObject(object result) { return null; }

        public virtual ISortable CreateSortingObject() { return null; }
    }
}
