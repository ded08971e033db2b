using System;
using System.Drawing;
using System.Windows.Forms;

namespace AUXControlPlugIn.EthernetComms {
    /// <summary>
    /// Small dialog, built in code, for the host and port of an Ethernet connection. OK is only
    /// accepted with a host filled in; the port box only allows 1 to 65535.
    /// </summary>
    internal class EthernetSettingsForm : Form {
        private readonly TextBox hostTextBox = new TextBox( );

        private readonly NumericUpDown portUpDown = new NumericUpDown( );

        /// <summary>
        /// Creates the dialog showing the given host and port.
        /// </summary>
        /// <param name="host">Host name or address to show.</param>
        /// <param name="port">Port number to show.</param>
        public EthernetSettingsForm( string host, int port ) {
            Label hostLabel = new Label( );
            Label portLabel = new Label( );
            Button okButton = new Button( );
            Button cancelButton = new Button( );

            this.SuspendLayout( );

            hostLabel.Text = "&Host:";
            hostLabel.Location = new Point( 12, 15 );
            hostLabel.Size = new Size( 60, 20 );

            this.hostTextBox.Location = new Point( 80, 12 );
            this.hostTextBox.Size = new Size( 200, 20 );
            this.hostTextBox.Text = host;

            portLabel.Text = "&Port:";
            portLabel.Location = new Point( 12, 43 );
            portLabel.Size = new Size( 60, 20 );

            this.portUpDown.Location = new Point( 80, 40 );
            this.portUpDown.Size = new Size( 80, 20 );
            this.portUpDown.Minimum = 1;
            this.portUpDown.Maximum = 65535;
            this.portUpDown.Value = Math.Max( 1, Math.Min( 65535, port ) );

            okButton.Text = "OK";
            okButton.Location = new Point( 124, 76 );
            okButton.Size = new Size( 75, 23 );
            okButton.Click += new EventHandler( this.okButton_Click );

            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point( 205, 76 );
            cancelButton.Size = new Size( 75, 23 );
            cancelButton.DialogResult = DialogResult.Cancel;

            this.Text = "Ethernet Settings";
            this.ClientSize = new Size( 292, 111 );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.AddRange( new Control[] { hostLabel, this.hostTextBox, portLabel, this.portUpDown, okButton, cancelButton } );

            this.ResumeLayout( false );
        }

        /// <summary>
        /// The host as entered, without surrounding spaces.
        /// </summary>
        public string Host {
            get { return this.hostTextBox.Text.Trim( ); }
        }

        /// <summary>
        /// The port as entered.
        /// </summary>
        public int Port {
            get { return (int)this.portUpDown.Value; }
        }

        private void okButton_Click( object sender, EventArgs e ) {
            if ( string.IsNullOrEmpty( this.Host ) ) {
                MessageBox.Show( "Please enter a host name or address.", "Ethernet Settings", MessageBoxButtons.OK, MessageBoxIcon.Error );

                return;
            }

            this.DialogResult = DialogResult.OK;
        }
    }
}
