/*
 * Task factory that builds one send task bound to the controller from its base class. It hands out
 * that same object as its configure, execute, diagnostics and progress parts.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;

using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Task;

using AUXControlPlugIn.AUXControl;

namespace AUXControlPlugIn.TaskFactories {
    [Serializable]
    class SendTaskFactory : BaseTaskFactory {

        private AUXControlPlugIn.SendTask.SendTask sendTask;


        public SendTaskFactory( string path, Instrument instrument, TaskFactory selectedTaskFactory )
            : base( path, instrument, selectedTaskFactory ) {
            // Created once here, so a configuration set through one role is what execution and the
            // progress reports see through the others.
            sendTask = new AUXControlPlugIn.SendTask.SendTask( AUXController );
        }


        public override bool CanConfigure {
            get { return true; }
        }

        public override IConfigure CreateConfigureObject( ) {
            return this.sendTask;
        }

        public override bool CanExecute {
            get { return true; }
        }

        public override IExecute CreateExecuteObject( ) {
            return this.sendTask;
        }

        public override IDiagnostics CreateDiagnosticsObject( ) {
            return this.sendTask;
        }

        public override IProgress CreateProgressObject( ) {
            return this.sendTask;
        }


    }
}
