using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.SendTask;
using AUXControlPlugIn.WaitForDelay;
using AUXControlPlugIn.ReceiveTask;
using AUXControlPlugIn.ClearTask;
namespace AUXControlPlugIn.TaskFactories
{
    /// <summary>
    /// Base for the plug-in's task factories; holds the AUX controller that the tasks created by
    /// each factory share.
    /// </summary>
    [Serializable]
    abstract class BaseTaskFactory : Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory, IAUXControlReference
    {
        private AUXControl.AUXControl auxController;

        public BaseTaskFactory(AUXControl.AUXControl auxController)
        {
            this.auxController = auxController;
        }

        /// <summary>
        /// Leaves the controller null; tasks built from a factory created this way have no
        /// controller to use.
        /// </summary>
        public BaseTaskFactory()
        {
        }

        /// <summary>
        /// Takes the controller from the selected factory when it implements IAUXControlReference,
        /// so all steps built from that selection share one controller; otherwise it stays null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public BaseTaskFactory(string path, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Instrument instrument, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory selectedTaskFactory)
        {
            IAUXControlReference taskFactory = selectedTaskFactory as IAUXControlReference;
            if (taskFactory != null)
                auxController = taskFactory.AUXController;
        }

        #region IAUXControlReference Members

        public AUXControlPlugIn.AUXControl.AUXControl AUXController
        {
	        get 
	        { 
		        return auxController;
	        }
        }

        #endregion
    }

    /// <summary>Receives response from instruments</summary>
    [Serializable]
    class ReceiveTaskFactory : BaseTaskFactory
    {
        /// <summary>
        /// A single ReceiveTask serves as execute, configure, result and diagnostics object, so all
        /// of these share one configuration and one last result.
        /// </summary>
        private ReceiveTask.ReceiveTask receiveTask = null;

        public ReceiveTaskFactory()
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        public ReceiveTaskFactory(string path, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Instrument instrument, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
            // Built after the base constructor so AUXController has already been copied from the
            // selected factory.
            this.receiveTask = new ReceiveTask.ReceiveTask(this.AUXController);
        }

        /// <summary>
        /// TaskFactory implementation, indicates IExecute is provided by CreateExecute
        /// </summary>
        public override bool CanExecute
        {
            get { return true; }
        }

        /// <summary>
        /// Create the execute object
        /// </summary>
        /// <returns>The execute object</returns>
        public override IExecute CreateExecuteObject()
        {
            return receiveTask;
        }

        /// <summary>
        /// TaskFactory implementation declaring IConfigure is provided
        /// </summary>
        public override bool CanConfigure
        {
            get { return true; }
        }

        /// <summary>
        /// TaskFactory implementation, creates the IConfigure for this Task
        /// </summary>
        /// <returns>The IConfigure object</returns>
        public override IConfigure CreateConfigureObject()
        {
            return receiveTask;
        }

        /// <summary>
        /// TaskFactory implementation that declares this Task generates results
        /// </summary>
        public override bool ReturnsResults
        {
            get { return true; }
        }

        /// <summary>
        /// TaskFactory implementation that creates the IResult object for the task.
        /// Returns the receive task itself when no result is given,
        /// otherwise wraps the given result in a FormatReceivedData.
        /// </summary>
        /// <param name="result">A stored result, or null</param>
        /// <returns>IResult used to generate the report for this Step/Task/Response.</returns>
        public override IResult CreateResultObject(object result)
        {
            // With no stored result the live task reports its own current result; a stored result
            // is wrapped for formatting instead.
            if (result == null)
            {
                return receiveTask;
            }
            else
            {
                return new FormatReceivedData(result);
            }
        }

        /// <summary>
        /// TaskFactory implementation that creates the IDiagnostics service
        /// </summary>
        /// <returns>The IDiagnostics service</returns>
        public override IDiagnostics CreateDiagnosticsObject()
        {
            return receiveTask;
        }
    } // class ReceiveTaskFactory : BaseTaskFactory

    /// <summary>
    /// Adds no tasks of its own; it only carries the AUX controller reference taken from the
    /// selected factory.
    /// </summary>
    [Serializable]
    class CommunicationTaskFactory : BaseTaskFactory
    {
	    /// <summary>
	    /// Create an instance of the TaskFactory
	    /// </summary>
	    /// <param name="path">The path for the plug-in's dynamic library</param>
	    /// <param name="instrument">The selected instrument</param>
	    /// <param name="selectedTaskFactory">The factory the user selected</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public CommunicationTaskFactory(string path, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.Instrument instrument, Rendalor.SELNOVAN.CombiTest.PlugIn.Common.TaskFactory selectedTaskFactory)
            : base(path, instrument, selectedTaskFactory)
        {
        }
    } // class CommunicationTaskFactory : BaseTaskFactory

} // namespace AUXControlPlugIn.TaskFactories 
