/*
 * Reads one response from the auxiliary controller's communication channel, optionally shows it as
 * a debug message, keeps it as a report result and checks it with a pluggable verifier, all inside
 * Execute. The configuration is read directly by Execute, so it must be set first through
 * SetDefault, SetConfig, SetConfigRef or ShowConfig. Execute leaves its outcome in the Result and
 * Status properties, which callers read afterwards, and publishes the message through LastMessage
 * and the MessageUpdated event. Only the controller reference and the configuration are
 * serialized; every other field comes back with its default value.
 */
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.ReceiveTask;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest;

namespace AUXControlPlugIn.ReceiveTask
{
    [Serializable]
    class ReceiveTask : IExecute, IResult, IResultData, IConfigure, IDiagnostics
    {
        [NonSerialized]
        private DiagnosticsMessage diagMessage;
        private AUXControl.AUXControl auxController = null;
        [NonSerialized]
        private bool abort;
        [NonSerialized]
        private bool paused;
        [NonSerialized]
        private ReceivedDataResult result;
        /// <summary>
        /// Persisted with the task; replaced by SetConfig, SetConfigRef, SetDefault and an accepted
        /// ShowConfig dialog.
        /// </summary>
        private ReceiveConfig configuration;
        [NonSerialized]
        private ResultType status;
        /// <summary>
        /// Not serialized, so after deserialization Enable reads false until it is set again.
        /// </summary>
        [NonSerialized]
        private bool enabled;

        /// <summary>
        /// Main Constructor
        /// </summary>

        public ReceiveTask(AUXControl.AUXControl auxController)
        {
		    this.auxController = auxController;
        }

        #region IExecute Members

        public void Abort()
        {
            abort = true;
        }

        public void CleanUp()
        {
        }

        public bool Execute(int referenceId)
        {
            byte[] respData;
            // ByteArray mode asks the channel for BufferSize bytes. Otherwise a text read is
            // turned into bytes with ASCII, where characters outside 0 to 127 become '?' bytes, so
            // both paths hand the same kind of byte array to the display, report and verify steps.
            if (configuration.ByteArray)
            {
                respData = auxController.Communication.Receive(configuration.BufferSize);
            }
            else
            {
                string respString = auxController.Communication.Receive();
                respData = System.Text.Encoding.ASCII.GetBytes(respString);
            }

            if (configuration.DisplayInProgressWindow)
            {
                // A null or empty Name falls back to the fixed label; with an empty Name and
                // received text OK the message is "Received: OK".
                string name = string.IsNullOrEmpty(configuration.Name) ? "Received" : configuration.Name;
                string msg = string.Format("{0}: {1}", name, System.Text.Encoding.ASCII.GetString(respData));
                // Assigning LastMessage raises MessageUpdated through the private setter.
                LastMessage = new DiagnosticsMessage(Severity.Debug, msg);
            }

            if (configuration.SaveToReport)
            {
                // Keeps the raw bytes together with the configured format provider and format.
                // Setting null in the other branch stops a result from an earlier run from being
                // reported again.
                result = new ReceivedDataResult(configuration.Name, respData, configuration.FormatProvider, configuration.Format);
            }
            else
            {
                result = null;
            }

            // The local shadows the field, which is written through this.status; without
            // verification the outcome stays Information.
            var status = ResultType.Information;
            if (configuration.VerifyReceivedData)
            {
                // Construction throws InvalidOperationException when no verifier plug-ins are
                // found or the configured provider is unknown, so a bad provider surfaces here
                // during Execute.
                var verifier = new VerifyReceivedData(configuration);
                if (verifier.Verify(respData))
                {
                    status = ResultType.Pass;
                }
                else
                {
                    status = ResultType.Fail;
                    // With this option a mismatch throws instead of returning, and the message
                    // carries the expression and the received data as ASCII text; otherwise the
                    // Fail is only recorded.
                    if (configuration.AbortTestPlanVerifyFails)
                    {
                        this.status = status;
                        throw new ArgumentException(
                            string.Format(
                            "Verification failed." + Environment.NewLine + "Expression: {0}" + Environment.NewLine + "Received Data: {1}", 
                            configuration.VerifyExpression, 
                            Encoding.ASCII.GetString(respData)));
                    }
                }
            }
            // Assigned at the end; a failed verification that aborts assigns it before throwing.
            this.status = status;

            // True on every path that does not throw; pass or fail is reported through Status
            // instead.
            return true;
        }

        public bool Pause()
        {
            paused = true;
            return true;
        }

        public bool Resume()
        {
            paused = false;
            return true;
        }

        public void StopRequest()
        {
        }
        #endregion

        #region IResult Members

        public void DisplayResult()
        {
            throw new NotImplementedException();
        }

        public string GenerateReport(string reportFolderPath, bool failuresOnly)
        {
            throw new NotImplementedException();
        }

        public Collection<string> DeviceIds
        {
            // A new empty collection on each read; this task names no devices.
            get { return new Collection<string>(); }
        }

        public ReportFormat ReportFormat
        {
            get { return ReportFormat.NoReport; }
        } // ReportFormat ReportFormat { get; }

        #endregion // IResult Members 

        #region IResultData Members

        public object Result
        {
            get { return result; }
        } // object Result { get; }

        public ResultType Status
        {
            get { return status; }
        } // ResultType Status { get; }

        public string Title
        {
            get
            {
                return string.Empty;
            }
        } // string Title { get; }
        #endregion // IResultData Members 

        #region IConfigure Members


        public bool Enable
        {
            get { return enabled; }
            set { enabled = value; }
        }

	    /// <summary>
	    /// Accepts only ReceiveConfig instances; null or any other type raises ArgumentException.
	    /// </summary>
	    public ReceiveConfig CheckConfigObject(object value)
        {
            ReceiveConfig conf = value as ReceiveConfig;
            if (conf == null)
            {
                throw new ArgumentException("Unknown ReceiveTask configuration object.");
            }
            return conf;
        }

        public bool SetConfig(object value)
        {
            configuration = CheckConfigObject(value);
            return true;
        }

        public object SetConfigRef(object value, int configRef)
        {
            // configRef is not used; the checked object becomes the configuration and is returned
            // unchanged.
            configuration = CheckConfigObject(value);
            return configuration;
        }

        public object SetDefault()
        {
            configuration = new ReceiveConfig();
            return configuration;
        }
        public object ShowConfig(object value)
        {
	        // The form edits the passed configuration. On OK its result replaces the task's
	        // configuration, on cancel the old one stays, and in both cases the current
	        // configuration is returned. The using declaration disposes the form when the method
	        // returns.
	        ReceiveConfig conf = CheckConfigObject(value);
            using ReceiveTaskForm form = new ReceiveTaskForm(conf);
            if (form.ShowDialog() == DialogResult.OK)
            {
                configuration = form.Configuration;
            }
            return configuration;
        }
        #endregion // IConfigure Members 

        #region IDiagnostics Members
        public DiagnosticsMessage LastLogMessage
        {
            get { throw new NotImplementedException(); }
        }

        public DiagnosticsMessage LastMessage
        {
            get
            {
                return diagMessage;
            }
            // Each assignment raises MessageUpdated, with no check whether the message changed.
            private set
            {
                diagMessage = value;
                OnDiagMessageUpdated();
            }
        }
        protected void OnDiagMessageUpdated()
        {
            // Skipped when nobody subscribed, so a null delegate is never invoked.
            if (MessageUpdated != null)
            {
                MessageUpdated(this, EventArgs.Empty);
            }
        }
        public event EventHandler LogMessageUpdated;

        public event EventHandler MessageUpdated;
        #endregion // IDiagnostics Members 
    } // class ReceiveTask : IExecute, IResult, IResultData, IConfigure, IDiagnostics 
} // namespace AUXControlPlugIn.ReceiveTask 
