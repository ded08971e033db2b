namespace AUXControlPlugIn.ReceiveTask {
    partial class HTMLViewer {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent( ) {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( HTMLViewer ) );
            this.webBrowser = new System.Windows.Forms.WebBrowser( );
            this.SuspendLayout( );
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point( 0, 0 );
            this.webBrowser.MinimumSize = new System.Drawing.Size( 20, 20 );
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size( 292, 266 );
            this.webBrowser.TabIndex = 0;
            // 
            // HTMLViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 292, 266 );
            this.Controls.Add( this.webBrowser );
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "HTMLViewer";
            this.ShowInTaskbar = false;
            this.Text = "HTMLViewer";
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.WebBrowser webBrowser;


    }
}
