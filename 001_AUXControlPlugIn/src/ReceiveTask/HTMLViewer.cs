/*
 * Shows a given HTML string in a form filled by a browser control.
 */
using System.Windows.Forms;

namespace AUXControlPlugIn.ReceiveTask {
    public partial class HTMLViewer : Form {
        public HTMLViewer( string html ) {
            InitializeComponent( );
            this.webBrowser.DocumentText = html;
        }
    }
}
