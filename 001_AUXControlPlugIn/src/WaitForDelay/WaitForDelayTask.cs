/*
 * Blocks Execute for the configured delay while publishing percentage progress, using a stopwatch
 * that is checked every 10 ms. Pause stops the stopwatch, so paused time does not count toward the
 * delay, and Abort or StopRequest end the wait early. The Config object, which carries the delay
 * and the enabled flag, must be set through SetDefault, SetConfig or SetConfigRef before Execute
 * or Enable is used. Config and the controller reference are the only fields that are serialized.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.WaitForDelay;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;

namespace AUXControlPlugIn.WaitForDelay
{
    [Serializable]
    class WaitForDelayTask : IExecute, IDiagnostics, IConfigure, IProgress
    {
        /// <summary>
        /// Execute reads delayTimeSpan from it, and Enable reads and writes its Enabled flag.
        /// </summary>
        private Config config;
        
	    private AUXControl.AUXControl auxController = null;
        [NonSerialized]
        private DiagnosticsMessage diagMessage;
        [NonSerialized]
        private int progress;
        [NonSerialized]
        private bool abort;
        [NonSerialized]
        private bool paused;
        [NonSerialized]
        private string progressMessage;
        /// <summary>
        /// Primary Constructor
        /// </summary>

        public WaitForDelayTask(AUXControl.AUXControl auxController)
        {
		    this.auxController = auxController;
        }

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
            set
            {
                diagMessage = value;
                OnDiagMessageUpdated();
            }
        }
        private void OnDiagMessageUpdated()
        {
            if (MessageUpdated != null)
            {
                MessageUpdated(this, EventArgs.Empty);
            }
        }
        public event EventHandler LogMessageUpdated;

        public event EventHandler MessageUpdated;
        #endregion // IDiagnostics Members 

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
            // The percentage uses this value read at the start of the run, while the loop
            // condition reads config.delayTimeSpan again on each pass.
            double totalSeconds = config.delayTimeSpan.TotalSeconds;

            ProgressMessage = "Waiting for delay...";
            Progress = 0;
            // The flags are reset here, so a request made before Execute starts is discarded.
            abort = false;
            paused = false;

            var stopWatch = System.Diagnostics.Stopwatch.StartNew();
            // A do-while runs at least one pass, so a zero or negative delay gives one 10 ms
            // sleep, progress 100, and then exits.
            do
            {
                System.Threading.Thread.Sleep(10);
                if (paused)
                {
                    // Stopping the stopwatch leaves paused time out of the delay: a 5 s pause
                    // within a 10 s delay makes Execute take about 15 s. The inner loop polls
                    // every 250 ms and ends on Resume or abort.
                    stopWatch.Stop();
                    do
                    {
                        System.Threading.Thread.Sleep(250);
                    } while (paused && !abort);
                    stopWatch.Start();
                }

                // Elapsed share of the delay; after 1.5 s of a 6 s delay this gives 25. It is
                // clamped to 100, which the last pass and a zero delay give.
                int p = (totalSeconds > 0) ? (int)Math.Min(100.0, 100.0 * stopWatch.Elapsed.TotalSeconds / totalSeconds) : 100;
                // Progress is assigned only when the whole percentage changes, so ProgressUpdated
                // fires once per new percent rather than every 10 ms.
                if (p != Progress)
                {
                    Progress = p;
                }
            } while ((stopWatch.Elapsed < config.delayTimeSpan) && (!abort));

            // True both when the delay elapses and when the wait is aborted; the return value does
            // not tell the two apart.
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
            abort = true;
        }
        #endregion // IExecute Members 

        #region IConfigure Members

        /// <summary>
        /// Goes through to the Config, so the flag is stored with it.
        /// </summary>
        public bool Enable
        {
            get { return config.Enabled; }
            set { config.Enabled = value; }
        }

        /// <summary>
        /// Null or a non-Config object raises ArgumentException.
        /// </summary>
        private Config CheckConfigObject(object value)
        {
            Config conf = value as Config;
            if (conf == null)
            {
                throw new ArgumentException("Unknown WaitForDelay Configuration object.");
            }
            return conf;
        }

        public bool SetConfig(object value)
        {
            config = CheckConfigObject(value);
            return true;
        }

        public object SetConfigRef(object value, int configRef)
        {
            config = CheckConfigObject(value);
            return config;
        }

        public object SetDefault()
        {
            config = new Config();
            return config;
        }
        /// <summary>
        /// Returns the edited Config on OK and null on cancel; neither is stored here, so the
        /// caller applies it with SetConfig. The form is disposed on return.
        /// </summary>
        public object ShowConfig(object value)
        {
            Config conf = CheckConfigObject(value);
            using WaitForDelayTaskForm form = new WaitForDelayTaskForm(conf);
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

        #region IProgress Members

        public event EventHandler ExecutionStatusUpdated;

        public int Progress
        {
            get
            {
                return progress;
            }
            // No clamping happens here; Execute already limits the value to the range 0 to 100.
            private set
            {
                progress = value;
                OnProgressUpdated();
            }
        } // int Progress { get; }

        private void OnProgressUpdated()
        {
            if (ProgressUpdated != null)
            {
                ProgressUpdated(this, EventArgs.Empty);
            }
        }

        public string ProgressMessage
        {
            get
            {
                return "Waiting for delay...";
            }
            // Stores the text and raises ProgressMessageUpdated; Execute sets it once at the start
            // of each run.
            private set
            {
                progressMessage = value;
                OnProgressMessage();
            }
        } // string ProgressMessage { get; }

        private void OnProgressMessage()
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
            get
            {
                return Rendalor.SELNOVAN.CombiTest.Task.StatusType.Unknown;
            }
        } // Status { get; }

        #endregion // IProgress Members
    } // WaitForDelayTask : IExecute, IDiagnostics, IConfigure, IProgress
} // namespace AUXControlPlugIn.WaitForDelay 
