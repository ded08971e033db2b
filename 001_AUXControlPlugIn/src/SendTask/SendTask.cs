/*
 * Sends a list of commands through the auxiliary controller one at a time, reporting progress,
 * status and a debug message for each command before it is sent. Execute polls the abort and
 * paused flags, which Abort, StopRequest, Pause and Resume set, so pause and abort take effect
 * only between commands. The CommandList configuration, with its enabled flag, must be set before
 * Enable or Execute is used, and it is serialized together with the controller reference. Each
 * state change raises its matching event: ExecutionStatusUpdated, ProgressUpdated,
 * ProgressMessageUpdated or MessageUpdated.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.SendTask;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;

namespace AUXControlPlugIn.SendTask
{
    [Serializable]
    class SendTask : IConfigure, IExecute, IDiagnostics, IProgress
    {
        #region Private Data
        [NonSerialized]
        private bool abort;
        [NonSerialized]
        private bool paused;
        [NonSerialized]
        private DiagnosticsMessage diagMessage;
        [NonSerialized]
        private int progress;
        [NonSerialized]
        private string progressMessage;
        private CommandList configuration;
        [NonSerialized]
        private Rendalor.SELNOVAN.CombiTest.Task.StatusType status;
	    private AUXControl.AUXControl auxController = null;
        #endregion

        #region Constructor
        public SendTask(AUXControl.AUXControl auxController)
        {
		    this.auxController = auxController;
        }
        #endregion

        #region IConfigure Members
        /// <summary>
        /// Reads and writes the flag on the CommandList, so it is saved with the configuration and
        /// needs one to exist.
        /// </summary>
        public bool Enable
        {
            get { return configuration.Enabled; }
            set { configuration.Enabled = value; }
        }

        private CommandList CheckConfigObject(object value)
        {
            CommandList conf = value as CommandList;
            if (conf == null)
            {
                throw new ArgumentException("Unknown SendTask configuration object.");
            }
            return conf;
        }

        public bool SetConfig(object value)
        {
            configuration = CheckConfigObject(value);
            return true;
        }

        /// <summary>
        /// configRef is ignored; the checked CommandList is stored and returned.
        /// </summary>
        public object SetConfigRef(object value, int configRef)
        {
            configuration = CheckConfigObject(value);
            return configuration;
        }

        public object SetDefault()
        {
            configuration = new CommandList();
            return configuration;
        }

        /// <summary>
        /// Returns the edited list on OK and null on cancel, and stores neither; the caller passes
        /// the result back through SetConfig or SetConfigRef. The using declaration disposes the
        /// form on return.
        /// </summary>
        public object ShowConfig(object value)
        {
            CommandList conf = CheckConfigObject(value);
            using SendTaskForm form = new SendTaskForm(conf);
            if (form.ShowDialog() == DialogResult.OK)
            {
                return form.Configuration;
            }
            else
            {
                return null;
            }
        }
        #endregion // IConfigure Members 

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
            // The flags are cleared at the start, so an Abort or Pause that arrives before Execute
            // begins has no effect on this run.
            abort = false;
            paused = false;
            Status = Rendalor.SELNOVAN.CombiTest.Task.StatusType.Running;

            // A disabled list sends nothing but still ends in Complete.
            if (configuration.Enabled)
            {
                int count = configuration.Commands.Count;
                int n = 0;
                foreach (Command cmd in configuration.Commands)
                {
                    // Share of commands already sent, taken before each send: with 4 commands the
                    // values are 0, 25, 50 and 75. An empty list never enters the loop, so a zero
                    // count is never divided by.
                    Progress = (int)(100.0 * n / count);
                    string msg = "Send: " + cmd.ToString().Trim();
                    ProgressMessage = msg;
                    LastMessage = new DiagnosticsMessage(Rendalor.SELNOVAN.CombiTest.Diagnostics.Severity.Debug, msg);
                    
                    // A blocking send; the pause and abort checks below run only after it returns.
                    auxController.Communication.Send(cmd.CmdBytes);

                    ++n;
                    // Polls every 100 ms. An abort during the pause ends the wait, and the abort
                    // check that follows then stops the run.
                    if (paused)
                    {
                        Status = Rendalor.SELNOVAN.CombiTest.Task.StatusType.Paused;
                        do
                        {
                            Thread.Sleep(100);
                        } while (paused && (!abort));
                        Status = Rendalor.SELNOVAN.CombiTest.Task.StatusType.Running;
                    }
                    if (abort)
                    {
                        // The remaining commands are skipped. Stopped instead of Complete marks
                        // the early end, yet true is still returned.
                        Status = Rendalor.SELNOVAN.CombiTest.Task.StatusType.Stopped;
                        return true;
                    }
                } // foreach (Command cmd in configuration.Commands)
            } // if (configuration.Enabled)

            Status = Rendalor.SELNOVAN.CombiTest.Task.StatusType.Complete;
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

        /// <summary>
        /// Has the same effect as Abort: both end Execute after the current command.
        /// </summary>
        public void StopRequest()
        {
            abort = true;
        }
        #endregion // IExecute Members 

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
            private set
            {
                diagMessage = value;
                OnLastMessageUpdated();
            }
        }
        private void OnLastMessageUpdated()
        {
            if (MessageUpdated != null)
            {
                MessageUpdated(this, EventArgs.Empty);
            }
        }

        public event EventHandler LogMessageUpdated;

        public event EventHandler MessageUpdated;

        #endregion // IDiagnostics Members 

        #region IProgress Members

        public event EventHandler ExecutionStatusUpdated;

        public int Progress
        {
            get
            {
                return progress;
            }
            private set
            {
                // Only the upper bound is clamped; the value is stored and ProgressUpdated is
                // raised on every assignment.
                if (value > 100) value = 100;
                progress = value;
                OnProgressUpdated();
            }
        }
        protected void OnProgressUpdated()
        {
            if (this.ProgressUpdated != null)
            {
                this.ProgressUpdated(this, EventArgs.Empty);
            }
        }

        public string ProgressMessage
        {
            get
            {
                return progressMessage;
            }
            private set
            {
                progressMessage = value;
                OnProgressMessageUpdated();
            }
        } // string ProgressMessage { get; }
        private void OnProgressMessageUpdated()
        {
            if (ProgressMessageUpdated != null)
            {
                ProgressMessageUpdated(this, EventArgs.Empty);
            }
        }

        public event EventHandler ProgressMessageUpdated;

        public event EventHandler ProgressUpdated;
        public Rendalor.SELNOVAN.CombiTest.Task.StatusType Status
        {
            get { return this.status; }
            // Every assignment raises ExecutionStatusUpdated, even when the value is unchanged.
            private set
            {
                status = value;
                OnExecutionStatusUpdated();
            }
        } // Status { get; private set; }
        private void OnExecutionStatusUpdated()
        {
            if (ExecutionStatusUpdated != null)
            {
                ExecutionStatusUpdated(this, EventArgs.Empty);
            }
        }
        #endregion // IProgress Members 
    } // class SendTask : IConfigure, IExecute, IDiagnostics, IProgress 
} // namespace AUXControlPlugIn.SendTask 
