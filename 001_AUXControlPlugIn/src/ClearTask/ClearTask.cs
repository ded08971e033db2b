namespace AUXControlPlugIn.ClearTask
{
    using System;
    using Rendalor.SELNOVAN.CombiTest.Diagnostics;
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

    /// <summary>
    /// diagMessage is not serialized, so LastMessage is null after deserialisation until Initialize
    /// runs.
    /// </summary>
    [Serializable]
    internal class ClearTask : IInitialize, IDiagnostics
    {
        private AUXControlPlugIn.AUXControl.AUXControl auxController;
        /// <summary>
        /// Diagnostics message of the first cmd sent.
        /// </summary>
        [NonSerialized]
        private DiagnosticsMessage diagMessage;

        public ClearTask(AUXControlPlugIn.AUXControl.AUXControl auxController)
        {
            this.auxController = auxController;
        }

        public bool AlwaysInitialize
        {
            get { return true; }
        }

        /// <summary>
        /// Nothing to release; always reports success.
        /// </summary>
        public bool Finalize()
        {
            return true;
        }

        /// <summary>
        /// Clears the port, then sets LastMessage, which raises MessageUpdated. Returns true unless
        /// Clear throws.
        /// </summary>
        public bool Initialize(RunSettings settings)
        {
            auxController.Communication.Clear();
            LastMessage = new DiagnosticsMessage(Rendalor.SELNOVAN.CombiTest.Diagnostics.Severity.Information, "Cleared device.");
            return true;
        }

        public event EventHandler LogMessageUpdated;

        /// <summary>
        /// Not supported by this task.
        /// </summary>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public Rendalor.SELNOVAN.CombiTest.Diagnostics.DiagnosticsMessage LastLogMessage
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// This event is raised when a new Diagnostics message is generated
        /// in the Plugin and available for ProgressWindow.
        /// </summary>
        public event EventHandler MessageUpdated;

        /// <summary>
        /// Last Diagnoisitc message.
        /// </summary>
        public DiagnosticsMessage LastMessage
        {
            get
            {
                return diagMessage;
            }
            set
            {
                diagMessage = value;
                OnDiagMessageUpdated();
            }
        }

        private void OnDiagMessageUpdated()
        {
            // Copying the delegate to a local avoids calling null if the last handler unsubscribes
            // between the check and the call.
            var handler = MessageUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
