/*
 * Lets the user edit a LoopSettings value through a modal dialog. ShowDialog(LoopSettings) puts
 * the given mode and count into the controls, runs the dialog, and builds new settings from the
 * checked radio button. A cancelled dialog gives back the same object it was handed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Dialog for how often the test plan runs: once, a number of times, or until stopped.
    /// </summary>
    public class LoopSettingsForm : Form, ILoopSettingViewer
    {
        private RadioButton singleRadioButton;
        private RadioButton countRadioButton;
        private RadioButton continuousRadioButton;
        private NumericUpDown loopCountNumericUpDown;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public LoopSettingsForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the given settings; returns the edited ones on OK, else the given ones.
        /// </summary>
        /// <param name="settings">The current loop settings</param>
        public LoopSettings ShowDialog(LoopSettings settings)
        {
            // A mode other than these three leaves no button checked, and on OK that reads as a
            // single run.
            this.singleRadioButton.Checked = settings.Mode == LoopMode.Disabled;
            this.countRadioButton.Checked = settings.Mode == LoopMode.Count;
            this.continuousRadioButton.Checked = settings.Mode == LoopMode.Continuous;
            // NumericUpDown throws when Value is outside Minimum..Maximum, so the count is clamped
            // first. For example, a count of 0 shows as 1, and 2,000,000 shows as 1,000,000.
            this.loopCountNumericUpDown.Value = Math.Max(this.loopCountNumericUpDown.Minimum, Math.Min(this.loopCountNumericUpDown.Maximum, settings.LoopCount));

            if (this.ShowDialog() != DialogResult.OK)
            {
                return settings;
            }

            if (this.countRadioButton.Checked)
            {
                return new LoopSettings(LoopMode.Count, (int)this.loopCountNumericUpDown.Value);
            }

            if (this.continuousRadioButton.Checked)
            {
                // Continuous mode still carries the count, so switching back to counted runs keeps
                // the number.
                return new LoopSettings(LoopMode.Continuous, (int)this.loopCountNumericUpDown.Value);
            }

            return new LoopSettings();
        }

        /// <summary>
        /// Each button's DialogResult closes the modal dialog with that result. AcceptButton and
        /// CancelButton tie Enter and Escape to them.
        /// </summary>
        private void InitializeComponent()
        {
            this.singleRadioButton = new RadioButton { Text = "Single run", Location = new Point(12, 12), AutoSize = true };
            this.countRadioButton = new RadioButton { Text = "Number of runs:", Location = new Point(12, 40), AutoSize = true };
            this.loopCountNumericUpDown = new NumericUpDown { Minimum = 1, Maximum = 1000000, Location = new Point(140, 38), Size = new Size(80, 20) };
            this.continuousRadioButton = new RadioButton { Text = "Continuous (until stopped)", Location = new Point(12, 68), AutoSize = true };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(64, 100), Size = new Size(75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(145, 100), Size = new Size(75, 23) };

            this.Text = "Loop Settings";
            this.Font = new Font("Tahoma", 8F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(232, 135);
            this.Controls.AddRange(new Control[] { this.singleRadioButton, this.countRadioButton, this.loopCountNumericUpDown, this.continuousRadioButton, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }
    }
}
