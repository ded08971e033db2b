/*
 * Lets the user pick one of the discovered IAUXComms extensions and edit its settings, keeping the
 * chosen name, an XML settings string and an information string as form state. The constructor
 * fills the combo box and shows the passed config with the loading flag set. The settings button
 * and selection changes then update that state, and Configuration packs it into a new
 * AUXControlConfig.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;

namespace AUXControlPlugIn.AUXControl {
    public partial class AUXControlForm : Form {
        /// <summary>
        /// Source of the combo box items and of the name-to-extension lookups used by OK, Settings
        /// and selection changes.
        /// </summary>
        [NonSerialized]
        private ExtensionDiscovery<IAUXComms> comms = ExtensionDiscovery<IAUXComms>.GetInstance( );

        private string comment;

        public AUXControlForm( AUXControlConfig config ) {
            InitializeComponent( );

            // Setting the combo text in DisplayConfiguration can raise SelectedIndexChanged; the
            // flag stops that handler from replacing the saved settings with the extension's own.
            loading = true;
            LoadCommsMethods( );
            DisplayConfiguration( config );
            loading = false;
        }

        private void LoadCommsMethods( ) {
            commsComboBox.Items.Clear( );

            foreach ( IAUXComms comm in comms.Extensions.Values ) {
                commsComboBox.Items.Add( comm );
            }

        }

        private void DisplayConfiguration( AUXControlConfig config ) {
            // Assigning Text selects a matching item if there is one; a name not in the list stays
            // as plain text, and OK then rejects it.
            commsComboBox.Text = config.CommsInterfaceName;

            xmlSettings = config.XmlSettings;


            comment = config.Information;
        }

        public AUXControlConfig Configuration {
            get {
               // Builds a new object on each read from the form's state at that moment.
               return ReadConfiguration( );
            }
        }

        private AUXControlConfig ReadConfiguration( ) {
            AUXControlConfig config = new AUXControlConfig( );

            config.CommsInterfaceName = commsComboBox.Text;

            config.XmlSettings = xmlSettings;

            config.Information = comment;

            return config;
        }

        private void okButton_Click( object sender, EventArgs e ) {

            // An empty entry and an unknown name get the same message, and the dialog stays open
            // in both cases.
            if ( string.IsNullOrEmpty( commsComboBox.Text ) ) {
                MessageBox.Show( "Please select a communication method.", "Communication Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error );

                return;
            }

            if ( !comms.Extensions.ContainsKey( commsComboBox.Text ) ) {
                MessageBox.Show( "Please select a communication method.", "Communication Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error );

                return;
            }



            DialogResult = DialogResult.OK;
        }

        
        private void cancelButton_Click( object sender, EventArgs e ) {
            DialogResult = DialogResult.Cancel;
        }

        private void settingsButton_Click( object sender, EventArgs e ) {

            // A typed name that matches no list item leaves the index at -1 and is rejected here
            // before any lookup.
            if ( commsComboBox.SelectedIndex == -1 ) {
                MessageBox.Show( "Please select a communication method from the list.", "Communication Settings", MessageBoxButtons.OK, MessageBoxIcon.Error );
                return;
            }

            string selectedCommItem = commsComboBox.Text;


            if ( comms.Extensions.ContainsKey( selectedCommItem ) ) {
                IAUXComms selectedCommMethod = comms[ selectedCommItem ];

                Cursor = Cursors.WaitCursor;
                // The extension is given the current settings; a null or empty result counts as no
                // change, so the previous settings and comment are kept.
                string newSettings = selectedCommMethod.ShowDialog( xmlSettings );
                Cursor = Cursors.Default;
                if ( !string.IsNullOrEmpty(newSettings) ) {
                    xmlSettings = newSettings;
                    comment = selectedCommMethod.SettingsInfo;
                }
            } else {
                MessageBox.Show( string.Format( "Can't find communication \'{0}\'", selectedCommItem ) + Environment.NewLine + Environment.NewLine + "Communication settings could not be displayed.", "Communication Settings", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }

        }

        private bool loading;
        private string xmlSettings;

        private void commsComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            if ( loading ) {
                return;
            }

            string selectedCommItem = commsComboBox.Text;


            // Choosing another method replaces the settings and comment with that extension's
            // current ones, dropping edits made for the previous choice; an unknown name leaves
            // them unchanged.
            if ( comms.Extensions.ContainsKey( selectedCommItem ) ) {
                IAUXComms selectedCommMethod = comms[ selectedCommItem ];
                xmlSettings = selectedCommMethod.XmlSettings;

                comment = selectedCommMethod.SettingsInfo;
            }
        }
    }
}
