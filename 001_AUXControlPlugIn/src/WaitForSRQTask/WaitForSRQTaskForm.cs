namespace AUXControlPlugIn.WaitForSRQTask
{
    using System;
    using System.Windows.Forms;

    public partial class WaitForSRQTaskForm : Form
    {
        /// <summary>
        /// Enabled is not edited here; it is carried over into the returned configuration.
        /// </summary>
        private readonly bool enabled;

        /// <summary>
        /// config must be non-null; it is only read, so a cancel leaves it unchanged.
        /// </summary>
        public WaitForSRQTaskForm(Config config)
        {
            this.enabled = config.Enabled;
            this.InitializeComponent();
            this.DisplayConfiguration(config);
        }

        /// <summary>
        /// Each read returns a new Config built from the controls.
        /// </summary>
        public Config Configuration
        {
            get
            {
                return this.ReadConfiguration();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void DisplayConfiguration(Config config)
        {
            // A negative timeout is shown as 0, no timeout.
            this.timeOutUpDown.Value = Math.Max(0, config.TimeOut);
        }

        private Config ReadConfiguration()
        {
            Config config = new Config();

            config.TimeOut = (int)this.timeOutUpDown.Value;
            config.Enabled = this.enabled;

            return config;
        }
    }
}
