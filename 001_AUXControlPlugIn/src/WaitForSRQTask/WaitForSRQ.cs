using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Task;

using AUXControlPlugIn.AUXControl;


namespace AUXControlPlugIn.WaitForSRQTask {
    [Serializable]
    class WaitForSRQ : IConfigure, IExecute, IDiagnostics, IProgress, IValidate {
        #region Private Members

        private Config config;
        private AUXControl.AUXControl auxController;

        [NonSerialized]
        private DiagnosticsMessage diagMessage;

        [NonSerialized]
        private int progress = 0;

        [NonSerialized]
        private string progressMessage;

        [NonSerialized]
        private bool abort = false;

        [NonSerialized]
        private bool paused = false;

        [NonSerialized]
        private bool ServiceRequestReceived = false;


        #endregion

        #region Constructors

        public WaitForSRQ( AUXControlPlugIn.AUXControl.AUXControl auxController ) {
            this.auxController = auxController;
        }

        #endregion

        #region IExecute Members

        /// <summary>
        /// When implemented this method will signal to the Task to stop execution.
        /// </summary>
        /// <remarks>
        /// This method is called by the CombiTest Framework when the stop button is pressed.
        /// </remarks>
        public void Abort( ) {
            abort = true;
        }

        /// <summary>
        /// When implemented this method is called by the CombiTest Framework after execution has
        /// finished and allows tasks to clean up safely.
        /// </summary>
        /// <remarks>
        /// This method is called by the CombiTest Framework after execution has finished, and allows Tasks 
        /// to safely clean up. The Task is allowed to block the main thread for a reasonable period, but
        /// should aim to complete this method within 5 seconds.
        /// </remarks>
        public void CleanUp( ) {
        }

        /// <summary>
        /// When implemented this method is called by the CombiTest Framework to execute the core functionality of the Task.
        /// </summary>
        /// <remarks>
        /// The <c>Execute</c> method is called by the CombiTest Framework to execute the core functionality of the Task.
        /// </remarks>
        /// <param name="referenceId"> Execution instance reference ID</param>
        /// <returns>A value indicating the success or failure of the task exection.</returns>
        /// <seealso cref="Pause"/>
        /// <seealso cref="Resume"/>
        /// <seealso cref="Abort"/>
        public bool Execute( int referenceId ) {

            Stopwatch sw = Stopwatch.StartNew( );

            Progress = 0;
            ProgressMessage = "Waiting for Service Request...";

            ServiceRequestReceived = false;
            // Subscribe before polling so a request raised between the poll and the wait loop
            // still sets the flag through the handler.
            auxController.Communication.ServiceRequest += new EventHandler( Communication_ServiceRequest );

            try {
                // A request already pending when the step starts ends the wait at once, without
                // entering the loop; a request the handler saw meanwhile is kept.
                if ( auxController.Communication.PollServiceRequest( ) ) {
                    ServiceRequestReceived = true;
                }


                Progress = 0;
                // Abort and pause are cleared here, so a stop or pause issued before this point in
                // the run is discarded.
                abort = false;
                paused = false;
                // A TimeOut of zero means wait with no limit, ending only on a service request or
                // an abort. Otherwise TimeOut is in milliseconds.
                while ( !ServiceRequestReceived && !abort && ( sw.Elapsed.TotalMilliseconds < config.TimeOut || config.TimeOut == 0 ) ) {
                    // Polls the flag every 25 ms; the handler only sets it and never signals, so
                    // this sleep bounds the reaction time.
                    Thread.Sleep( 25 );
                    CheckIfPaused( );
                    if ( config.TimeOut > 0 ) {
                        // Progress is the elapsed share of the timeout, e.g. 1500 ms of a 6000 ms
                        // timeout gives 25. It is only updated when a timeout is set, so an
                        // unlimited wait stays at 0 until the end.
                        Progress = (int)( 100.0 * sw.Elapsed.TotalMilliseconds / config.TimeOut );
                    }
                }

                Progress = 100;
                ProgressMessage = string.Empty;
            } finally {
                // Unsubscribing with a new delegate works because delegates to the same method on
                // the same target compare equal. It is done even when the poll or the wait throws.
                auxController.Communication.ServiceRequest -= new EventHandler( Communication_ServiceRequest );
            }

            // After an abort no diagnostics message is raised; the result still reflects whether a
            // request arrived.
            if ( !abort ) {
                if ( ServiceRequestReceived ) {
                    LastMessage = new DiagnosticsMessage( Severity.Standard, "Service Request received, continuing..." );
                }
                else {
                    LastMessage = new DiagnosticsMessage( Severity.StandardInBold, "Service Request was not received." );
                }
            }

            // Reaching the timeout or aborting returns false, which the framework sees as a failed
            // step.
            return ServiceRequestReceived;
        }

        /// <summary>
        /// Blocks the executing thread in 250 ms steps while paused; an abort also releases it so
        /// the step can finish.
        /// </summary>
        private void CheckIfPaused( ) {
            if ( paused ) {
                do {
                    Thread.Sleep( 250 );
                } while ( paused & !abort );
            }
        }

        /// <summary>
        /// Raised by the communication layer, possibly on another thread; it only sets the flag
        /// that the wait loop reads.
        /// </summary>
        private void Communication_ServiceRequest( object sender, EventArgs e ) {
            ServiceRequestReceived = true;
        }

        #endregion

        #region IExecute Members


        public bool Pause( ) {
            paused = true;
            return true;
        }

        public bool Resume( ) {
            paused = false;
            return true;
        }

        public void StopRequest( ) {

        }

        #endregion

        #region IDiagnostics Members

        public DiagnosticsMessage LastLogMessage {
            get { return null; }
        }

        public DiagnosticsMessage LastMessage {
            get {
                return diagMessage;
            }
            private set {
                this.diagMessage = value;
                OnDiagMessageUpdated( );
            }
        }

        private void OnDiagMessageUpdated( ) {
            EventHandler temp = MessageUpdated;
            if ( temp != null ) { temp( this, EventArgs.Empty ); }
        }

        public event EventHandler LogMessageUpdated;

        public event EventHandler MessageUpdated;

        #endregion

        #region IStatus Members

        public event EventHandler ExecutionStatusUpdated;

        #endregion

        #region IProgress Members

        public int Progress {
            get {
                return progress;
            }
            private set {
                // Clamps values above 100 because elapsed time can pass the timeout before the
                // loop condition is checked again.
                if ( value > 100 ) { value = 100; }
                progress = value;
                OnProgressUpdated( );
            }
        }

        private void OnProgressUpdated( ) {
            EventHandler temp = this.ProgressUpdated;
            if ( temp != null ) { temp( this, EventArgs.Empty ); }
        }

        public string ProgressMessage {
            get { return progressMessage; }
            private set {
                progressMessage = value;
                OnProgressMessageUpdated( );
            }
        }

        protected void OnProgressMessageUpdated( ) {
            EventHandler temp = this.ProgressMessageUpdated;
            if ( temp != null ) { temp( this, EventArgs.Empty ); }
        }

        public event EventHandler ProgressMessageUpdated;

        public event EventHandler ProgressUpdated;

        public Rendalor.SELNOVAN.CombiTest.Task.StatusType Status {
            get { return StatusType.NotSupported; }
        }

        #endregion

        #region IConfigure Members

        /// <summary>
        /// This gets or sets whether a Task is enabled or disabled.
        /// </summary>
        public bool Enable {
            set {
                this.config.Enabled = value;
            }
            get {
                return config.Enabled;
            }
        }

        /// <summary>
        /// Every configuration entry point goes through this, so a wrong object type is rejected
        /// with ArgumentException and never stored.
        /// </summary>
        private Config CheckConfigObject( object value ) {
            Config conf = value as Config;

            if ( conf == null ) {
                throw new System.ArgumentException( "Unknown WaitForSRQ Configuration object." );
            }

            return conf;
        }
        /// <summary>
        /// When implemented this method is called by the CombiTest Framework to configure the Task programmatically.
        /// </summary>
        /// <param name="value"> This parameter is the object that contains the configuration information.</param>
        /// <returns>This method should return true if the configuration object is successfully stored.</returns>
        /// <remarks>
        /// For local Tasks the implementation can expect to receive the Task specific configuration 
        /// object that was returned by ISetRemoteConfig.ControllerConfigObject.
        /// </remarks>
        /// <seealso cref="IConfigure.SetConfigRef"/>
        public bool SetConfig( object value ) {
            this.config = CheckConfigObject( value );
            return true;
        }

        /// <summary>
        /// When implemented this method is called by the CombiTest Framework to configure the Task programmatically.
        /// </summary>
        /// <param name="value"> This parameter is the object that contains the configuration information.</param>
        /// <param name="configRef"> A Cross Reference ID (CribID) used to uniquely identify a stored Task.  Combined with
        /// <see cref="Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces.ISharedResource.ManagedResource"/> this gives each Task a unique ID.</param>
        /// <returns>This method should return the Task configuration object.</returns>
        /// <remarks>
        /// For local Tasks the implementation can expect to receive the Task specific configuration 
        /// object that was returned by ISetRemoteConfig.ControllerConfigObject.
        /// </remarks>
        /// <seealso cref="IConfigure.SetConfig"/>
        public object SetConfigRef( object value, int configRef ) {
            this.config = CheckConfigObject( value );

            return this.config;
        }

        /// <summary>
        /// When implemented this method will SetDefault the default configuration.
        /// </summary>
        /// <remarks>
        /// This method will be called by the CombiTest Framework when a new Task instance is created.
        /// </remarks>
        /// <returns>This method should return the default configuration object.</returns>
        public object SetDefault( ) {
            this.config = new Config( );

            return this.config;
        }

        /// <summary>
        /// Edits a copy through the dialog; returns null when the user cancels, leaving the stored
        /// configuration unchanged.
        /// </summary>
        public object ShowConfig( object value ) {
            Config conf = CheckConfigObject( value );

            using WaitForSRQTaskForm frmWaitForSRQ = new WaitForSRQTaskForm( conf );

            //Configure the Task frmWaitForSRQ form
            DialogResult result = frmWaitForSRQ.ShowDialog( );

            //was the configuration successfully completed?
            if ( result == DialogResult.OK ) {
                return frmWaitForSRQ.Configuration;
            }

            return null;
        }

        #endregion

        #region IValidate Members

        /// <summary>
        /// Passes when there is no controller or no communication object yet; otherwise the step is
        /// valid only if the transport supports service requests.
        /// </summary>
        public bool Validate( ) {

            if ( auxController == null ) {
                return true;
            }

            IAUXComms comms = auxController.Communication;

            if ( comms != null ) {
                // The message is set before the result is known, so it is also present when
                // validation passes.
                validationMessage = string.Format( "'{0}' (or its configuration) does not support Service Requests.", auxController.Configuration.CommsInterfaceName );

                return comms.ProvidesServiceRequests;
            }

            validationMessage = string.Empty;
            return true;
        }

        private string validationMessage;

        public string ValidationMessage {
            get { return validationMessage; }
        }

        #endregion
    }
}
