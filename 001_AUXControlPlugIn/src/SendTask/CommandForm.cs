namespace AUXControlPlugIn.SendTask
{
    using System;
    using System.Windows.Forms;

    public partial class CommandForm : Form
    {
        /// <summary>
        /// The terminator the check box appends; the device reads one command per line.
        /// </summary>
        private const string Terminator = "\n";

        /// <summary>
        /// A null cmd starts a new command with the terminator on; otherwise the text of cmd is
        /// shown without its terminator. cmd itself is never changed.
        /// </summary>
        public CommandForm(Command cmd)
        {
            this.InitializeComponent();
            this.DisplayConfiguration(cmd);
        }

        /// <summary>
        /// Each read returns a new Command built from the controls; the send form swaps it in
        /// for the edited one.
        /// </summary>
        public Command Configuration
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

        private void DisplayConfiguration(Command cmd)
        {
            if (cmd == null)
            {
                this.commandTextBox.Text = string.Empty;
                this.terminatorCheckBox.Checked = true;
                return;
            }

            string text = cmd.ToString();
            bool terminated = text.EndsWith(Terminator, StringComparison.Ordinal);
            if (terminated)
            {
                text = text.Substring(0, text.Length - Terminator.Length);
            }

            this.commandTextBox.Text = text;
            this.terminatorCheckBox.Checked = terminated;
        }

        private Command ReadConfiguration()
        {
            string text = this.commandTextBox.Text;
            if (this.terminatorCheckBox.Checked)
            {
                text += Terminator;
            }

            return new Command(text);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.commandTextBox.Text))
            {
                MessageBox.Show("Please enter a command.", "Command", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }
    }
}
