using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// A tool strip with buttons for the play, pause, stop and abort run buttons.
    /// </summary>
    public class RunControlToolStrip : ToolStrip, IRunControlPanel
    {
        private SynchronizationContext userInterfaceContext;
        private ToolStripButton playTestPlanToolStripButton;
        private ToolStripButton pauseTestPlanToolStripButton;
        private ToolStripButton stopTestPlanToolStripButton;
        private ToolStripButton abortTestPlanToolStripButton;
        private ToolStripSeparator loopModeToolStripSeparator;
        private ToolStripButton loopCountModeToolStripButton;

        public event EventHandler PlayButtonPressed;
        public event EventHandler PauseButtonPressed;
        public event EventHandler StopButtonPressed;
        public event EventHandler AbortButtonPressed;
        public event EventHandler ViewLoopConfiguration;
        public event EventHandler ViewReportOptions;
        
        /// <summary>
        /// Initializes a new instance of the RunControlToolStrip class.
        /// </summary>
        public RunControlToolStrip() : base()
        {
            this.InitializeComponents();
        }

        /// <summary>
        /// Change the state of the pause button
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void PauseButtonState(bool state)
        {
            this.SetButtonState(this.pauseTestPlanToolStripButton, state);
        }

        /// <summary>
        /// Change the state of the stop button
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void StopButtonState(bool state)
        {
            this.SetButtonState(this.stopTestPlanToolStripButton, state);
        }

        /// <summary>
        /// Change the state of the abort button
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void AbortButtonState(bool state)
        {
            this.SetButtonState(this.abortTestPlanToolStripButton, state);
        }

        /// <summary>
        /// Change the state of the loop config button
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void LoopConfigureButtonState(bool state)
        {
            this.SetButtonState(this.loopCountModeToolStripButton, state);
        }

        /// <summary>
        /// Updates the loop mode text of the loop configuration button.
        /// </summary>
        /// <param name="settings">The loop settings for the test plan</param>
        public void UpdateLoopCounterButton(LoopSettings settings)
        {
            // Single is the fallback for any mode not matched below.
            string mode = "Single";

            switch (settings.Mode)
            {
                case LoopMode.Continuous:
                    mode = "Continuous";
                    break;
                case LoopMode.Count:
                    // A count of 5 shows as "Mode: Count (5)".
                    mode = string.Format(CultureInfo.CurrentCulture, "Count ({0})", settings.LoopCount);
                    break;
            }

            this.loopCountModeToolStripButton.Text = "Mode: " + mode;
        }

        /// <summary>
        /// Changes the enabled status of the overall control
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void SetEnabledStatus(bool state)
        {
            // Marshalled to the captured UI thread like the button states, since run state changes
            // may arrive from a worker thread.
            this.userInterfaceContext.Send(objState => this.Enabled = state, null);           
        }        
        
        /// <summary>
        /// Updates the enabled status of the run button.
        /// </summary>
        /// <param name="state">true when enabled</param>
        public void RunButtonState(bool state)
        {
            this.SetButtonState(this.playTestPlanToolStripButton, state);
        }

        protected void OnStopButtonPressed()
        {
            this.OnButtonPressed(this.StopButtonPressed);
        }

        protected void OnAbortButtonPressed()
        {
            this.OnButtonPressed(this.AbortButtonPressed);
        }

        protected void OnLoopConfigButtonPressed()
        {
            this.OnButtonPressed(this.ViewLoopConfiguration);
        }

        /// <summary>
        /// No button in this strip calls this, so ViewReportOptions is raised only by a caller or
        /// subclass.
        /// </summary>
        protected void OnReportOptionsButtonPressed()
        {
            this.OnButtonPressed(this.ViewReportOptions);
        }

        protected void OnPauseButtonPressed()
        {
            this.OnButtonPressed(this.PauseButtonPressed);
        }

        private void InitializeComponents()
        {
            // The context is taken when the strip is built, so it must be constructed on the UI
            // thread for the Send calls to work.
            this.userInterfaceContext = SynchronizationContext.Current;
            this.playTestPlanToolStripButton = new ToolStripButton();
            this.pauseTestPlanToolStripButton = new ToolStripButton();
            this.stopTestPlanToolStripButton = new ToolStripButton();
            this.abortTestPlanToolStripButton = new ToolStripButton();
            this.loopModeToolStripSeparator = new ToolStripSeparator();
            this.loopCountModeToolStripButton = new ToolStripButton();
            
            this.Dock = DockStyle.None;
            this.Font = new Font("Tahoma", 8.25F);
            this.Items.AddRange(new ToolStripItem[] {
                this.playTestPlanToolStripButton,
                this.pauseTestPlanToolStripButton,
                this.stopTestPlanToolStripButton,
                this.abortTestPlanToolStripButton,
                this.loopModeToolStripSeparator,
                this.loopCountModeToolStripButton});
            this.Location = new Point(3, 25);
            this.Name = "runToolStrip";
            this.Size = new Size(268, 34);
            this.TabIndex = 4;
            this.Text = "toolStrip1";
            // 
            // playTestPlanToolStripButton
            // 
            this.playTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.playTestPlanToolStripButton.Image = Properties.Resources.PlayHS;
            this.playTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.playTestPlanToolStripButton.Name = "playTestPlanToolStripButton";
            this.playTestPlanToolStripButton.Size = new Size(23, 22);
            this.playTestPlanToolStripButton.Text = "toolStripButton1";
            this.playTestPlanToolStripButton.ToolTipText = "Run the test plan";
            this.playTestPlanToolStripButton.Click += new EventHandler(this.PlayTestPlanToolStripButton_Click);
            // 
            // pauseTestPlanToolStripButton
            // 
            this.pauseTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            // Pause, stop and abort start disabled; only play is usable until a caller enables the
            // others.
            this.pauseTestPlanToolStripButton.Enabled = false;
            this.pauseTestPlanToolStripButton.Image = Properties.Resources.PauseHS;
            this.pauseTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.pauseTestPlanToolStripButton.Name = "pauseTestPlanToolStripButton";
            this.pauseTestPlanToolStripButton.Size = new Size(23, 22);
            this.pauseTestPlanToolStripButton.Text = "toolStripButton2";
            this.pauseTestPlanToolStripButton.ToolTipText = "Pause test plan";
            this.pauseTestPlanToolStripButton.Click += new EventHandler(this.PauseTestPlanToolStripButton_Click);
            // 
            // stopTestPlanToolStripButton
            // 
            this.stopTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.stopTestPlanToolStripButton.Enabled = false;
            this.stopTestPlanToolStripButton.Image = Properties.Resources.StopHS;
            this.stopTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.stopTestPlanToolStripButton.Name = "stopTestPlanToolStripButton";
            this.stopTestPlanToolStripButton.Size = new Size(23, 22);
            this.stopTestPlanToolStripButton.Text = "toolStripButton3";
            // Stop ends after the current cycle, whereas abort below ends after the current task.
            this.stopTestPlanToolStripButton.ToolTipText = "Stop test plan after current cycle";
            this.stopTestPlanToolStripButton.Click += new EventHandler(this.StopTestPlanToolStripButton_Click);
            // 
            // abortTestPlanToolStripButton
            // 
            this.abortTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.abortTestPlanToolStripButton.Enabled = false;
            this.abortTestPlanToolStripButton.Image = Properties.Resources.abort;
            // The abort image uses white as its transparent colour, unlike the others which use
            // magenta.
            this.abortTestPlanToolStripButton.ImageTransparentColor = Color.White;
            this.abortTestPlanToolStripButton.Name = "abortTestPlanToolStripButton";
            this.abortTestPlanToolStripButton.Size = new Size(23, 22);
            this.abortTestPlanToolStripButton.Text = "toolStripButton1";
            this.abortTestPlanToolStripButton.ToolTipText = "Stop test plan after current task";
            this.abortTestPlanToolStripButton.Click += new EventHandler(this.AbortTestPlanToolStripButton_Click);
            // 
            // loopModeToolStripSeparator
            // 
            this.loopModeToolStripSeparator.Name = "loopModeToolStripSeparator";
            this.loopModeToolStripSeparator.Size = new Size(6, 25);
            // 
            // loopCountModeToolStripButton
            // 
            this.loopCountModeToolStripButton.BackColor = SystemColors.Control;
            this.loopCountModeToolStripButton.Image = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.RepeatHS;
            this.loopCountModeToolStripButton.ImageTransparentColor = Color.Magenta;
            this.loopCountModeToolStripButton.Name = "loopCountModeToolStripButton";
            this.loopCountModeToolStripButton.Size = new Size(88, 22);             
            this.loopCountModeToolStripButton.Text = "Mode: Single";
            this.loopCountModeToolStripButton.ToolTipText = "Configure the loop settings...";
            this.loopCountModeToolStripButton.Click += new EventHandler(this.LoopCountModeToolStripButton_Click);
        }

        /// <summary>
        /// Pause the play by raising an event to the main form.
        /// </summary>
        /// <param name="sender">Pause button</param>
        /// <param name="e">unused event parameters</param>
        private void PauseTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnPauseButtonPressed();
        }

        /// <summary>
        /// Raises the given event only if it has subscribers, always with this strip as sender and
        /// empty arguments.
        /// </summary>
        private void OnButtonPressed(EventHandler eventHandler)
        {
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stop the play by raising an event to the main form 
        /// that indicates the user request.
        /// </summary>
        /// <param name="sender">Stop button</param>
        /// <param name="e">unused event parameters</param> 
        private void StopTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnStopButtonPressed();
        }

        /// <summary>
        /// Abort the play by raising an event to the main form 
        /// that indicates the user request.
        /// </summary>
        /// <param name="sender">Abort button</param>
        /// <param name="e">unused event parameters</param>
        private void AbortTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnAbortButtonPressed();
        }

        /// <summary>
        /// Update the loop configuration by raising an event to the main form 
        /// that indicates the user request.
        /// </summary>
        /// <param name="sender">Loop Configuration button/label</param>
        /// <param name="e">unused event parameters</param>
        private void LoopCountModeToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnLoopConfigButtonPressed();
        }

        /// <summary>
        /// Play the plan by raising an event to the main form 
        /// that indicates the user request.
        /// </summary>
        /// <param name="sender">Play button</param>
        /// <param name="e">unused event parameters</param>
        private void PlayTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnPlayButtonPressed();
        }

        private void OnPlayButtonPressed()
        {
            this.OnButtonPressed(this.PlayButtonPressed);
        }        
        
        /// <summary>
        /// Changes the enabled state of a tool strip button thread-safely.
        /// </summary>
        /// <param name="toolStripButton">tool strip button to update</param>
        /// <param name="state">enabled state</param>
        private void SetButtonState(ToolStripButton toolStripButton, bool state)
        {
            // Send blocks until the UI thread has applied the change, so callers on worker threads
            // see the new state on return.
            this.userInterfaceContext.Send(objState => toolStripButton.Enabled = state, null);
        }
    }
}
