namespace AUXControlPlugIn.WaitForDelay
{
    using System;
    using System.Windows.Forms;

    public partial class WaitForDelayTaskForm : Form
    {
        /// <summary>
        /// Enabled is not edited here; it is carried over into the returned configuration.
        /// </summary>
        private readonly bool enabled;

        /// <summary>
        /// config must be non-null; it is only read, so a cancel leaves it unchanged.
        /// </summary>
        public WaitForDelayTaskForm(Config config)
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
            TimeSpan delay = config.delayTimeSpan;

            // Whole hours include the days, so a delay longer than a day is shown in full; a
            // negative delay is shown as zero.
            if (delay < TimeSpan.Zero)
            {
                delay = TimeSpan.Zero;
            }

            // Under Mono a NumericUpDown whose Value has not yet changed drops the first edit typed
            // into it, so each field is first set to another number.
            foreach (NumericUpDown upDown in new[] { this.hoursUpDown, this.minutesUpDown, this.secondsUpDown, this.millisecondsUpDown })
            {
                upDown.Value = 1;
            }

            this.hoursUpDown.Value = Math.Min((decimal)Math.Floor(delay.TotalHours), this.hoursUpDown.Maximum);
            this.minutesUpDown.Value = delay.Minutes;
            this.secondsUpDown.Value = delay.Seconds;
            this.millisecondsUpDown.Value = delay.Milliseconds;
        }

        private Config ReadConfiguration()
        {
            Config config = new Config();

            config.delayTimeSpan = new TimeSpan(
                0,
                (int)this.hoursUpDown.Value,
                (int)this.minutesUpDown.Value,
                (int)this.secondsUpDown.Value,
                (int)this.millisecondsUpDown.Value);
            config.Enabled = this.enabled;

            return config;
        }
    }
}
