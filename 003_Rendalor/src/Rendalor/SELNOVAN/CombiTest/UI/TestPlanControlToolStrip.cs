using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Toolstrip control for the test plan panel. Allows the user to send
    /// commands (new, save, properties, clear, catalog) to the test plan.
    /// </summary>
    public class TestPlanControlToolStrip : ToolStrip, ITestPlanControlPanel
    {
        /// <summary>
        /// Captured in the constructor, so the strip must be built on the UI thread for PanelState
        /// to marshal correctly.
        /// </summary>
        private SynchronizationContext userInterfaceContext;
        private ToolStripButton newTestPlanToolStripButton;
        private ToolStripButton saveTestPlanToolStripButton;
        private ToolStripButton propertiesToolStripButton;
        private ToolStripButton clearTestPlanToolStripButton;

        private ToolStripButton viewCatalogToolStripButton;
        private ToolStripSeparator catalogToolStripSeparator;
        /// <summary>
        /// The five events carry no data beyond the sender; subscribers tell commands apart only by
        /// which event fired.
        /// </summary>
        public event EventHandler NewTestPlan;
        public event EventHandler SaveTestPlan;
        public event EventHandler ViewTestPlanProperties;
        public event EventHandler ClearTestPlan;
        public event EventHandler ViewTestPlanCatalog;

        /// <summary>
        /// Constructor of the ToolStrip
        /// </summary>
        public TestPlanControlToolStrip()
        {
            this.userInterfaceContext = SynchronizationContext.Current;
            this.InitializeComponents();
        }

        /// <summary>
        /// Panel State - set the enabled status to bool state
        /// </summary>
        /// <param name="state">True - enabled, false - disabled</param>
        public void PanelState(bool state)
        {
            // Send waits until the UI thread applies the state, so after PanelState returns the
            // strip is enabled or disabled.
            this.userInterfaceContext.Send(delegate(object e)
            {
                // Disabling the strip disables every button at once, blocking all five commands.
                this.Enabled = state;
            },null);
        }

        /// <summary>
        /// View the test plan catalog from the Test Plan tool strip
        /// </summary>
        protected void OnViewCatalogPressed()
        {
            // Each On...Pressed method is protected so a subclass can raise the command without a
            // click.
            this.OnButtonPressed(this.ViewTestPlanCatalog);
        }

        /// <summary>
        /// Clear the test plan from the toolstrip command
        /// </summary>
        protected void OnClearPressed()
        {
            this.OnButtonPressed(this.ClearTestPlan);
        }

        /// <summary>
        /// Properties command from the toolstrip.
        /// </summary>
        protected void OnPropertiesPressed()
        {
            this.OnButtonPressed(this.ViewTestPlanProperties);
        }

        /// <summary>
        /// Save the test plan command from the toolstrip.
        /// </summary>
        protected void OnSaveTestPlanPressed()
        {
            this.OnButtonPressed(this.SaveTestPlan);
        }

        /// <summary>
        /// New test plan command from the toolstrip.
        /// </summary>
        protected void OnNewTestPlanPressed()
        {
            this.OnButtonPressed(this.NewTestPlan);
        }

        /// <summary>
        /// Initialize the toolstrip panel buttons
        /// </summary>
        private void InitializeComponents()
        {
            this.newTestPlanToolStripButton = (new ToolStripButton());
            this.saveTestPlanToolStripButton = (new ToolStripButton());
            this.propertiesToolStripButton = (new ToolStripButton());
            this.clearTestPlanToolStripButton = (new ToolStripButton());
            this.catalogToolStripSeparator = new ToolStripSeparator();
            this.viewCatalogToolStripButton = (new ToolStripButton());
            
            // testPlanToolStrip
            this.Dock = DockStyle.None;
            // Font is fixed here, overriding any font inherited from the parent container.
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular);
            
            // The separator sits between the four plan commands and the catalog button; the order
            // here is the left-to-right order on the strip.
            this.Items.AddRange(new ToolStripItem[] { this.newTestPlanToolStripButton,
                this.saveTestPlanToolStripButton,
                this.propertiesToolStripButton,
                this.clearTestPlanToolStripButton,
                this.catalogToolStripSeparator,
                this.viewCatalogToolStripButton});

            // Location, size and tab index suit a ToolStripContainer placement, given
            // DockStyle.None.
            this.Location = new System.Drawing.Point(3, 0);
            this.Name = "testPlanToolStrip";
            this.Size = new System.Drawing.Size(133, 25);
            this.TabIndex = 3;
            this.Text = "toolStrip1";
            // 
            // newTestPlanToolStripButton
            // 
            this.newTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            // Images come from the project resources; Magenta pixels are drawn transparent.
            this.newTestPlanToolStripButton.Image = Properties.Resources.DocumentHS;
            this.newTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.newTestPlanToolStripButton.Name = "newTestPlanToolStripButton";
            // Each button is 23 by 22, fitting the 25-pixel-high strip.
            this.newTestPlanToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newTestPlanToolStripButton.ToolTipText = "Create new test plan";
            this.newTestPlanToolStripButton.Click += new EventHandler(this.NewTestPlanToolStripButton_Click);
            // 
            // saveTestPlanToolStripButton
            // 
            this.saveTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.saveTestPlanToolStripButton.Image = Properties.Resources.saveHS;
            this.saveTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.saveTestPlanToolStripButton.Name = "saveTestPlanToolStripButton";
            this.saveTestPlanToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveTestPlanToolStripButton.ToolTipText = "Save test plan to catalog";
            this.saveTestPlanToolStripButton.Click += new EventHandler(this.SaveTestPlanToolStripButton_Click);

            // propertiesToolStripButton
            this.propertiesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.propertiesToolStripButton.Image = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.PropertiesHS;
            this.propertiesToolStripButton.ImageTransparentColor = Color.Magenta;
            this.propertiesToolStripButton.Name = "propertiesToolStripButton";
            this.propertiesToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.propertiesToolStripButton.ToolTipText = "Test plan properties";
            this.propertiesToolStripButton.Click += new System.EventHandler(this.PropertiesToolStripButton_Click);
            // 
            // clearTestPlanToolStripButton
            // 
            this.clearTestPlanToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            // The Clear button uses the new-document image, while New uses DocumentHS.
            this.clearTestPlanToolStripButton.Image = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.NewDocumentHS;
            this.clearTestPlanToolStripButton.ImageTransparentColor = Color.Magenta;
            this.clearTestPlanToolStripButton.Name = "clearTestPlanToolStripButton";
            this.clearTestPlanToolStripButton.Size = new System.Drawing.Size(23, 22);
            // This Text is not shown, because the button displays only its image.
            this.clearTestPlanToolStripButton.Text = "toolStripButton1";
            this.clearTestPlanToolStripButton.ToolTipText = "Clear test plan";
            this.clearTestPlanToolStripButton.Click += new System.EventHandler(this.ClearTestPlanToolStripButton_Click);
            // 
            // catalogToolStripSeparator
            // 
            this.catalogToolStripSeparator.Name = "catalogToolStripSeparator";
            // Separator height matches the strip height of 25.
            this.catalogToolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // viewCatalogToolStripButton
            // 
            this.viewCatalogToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.viewCatalogToolStripButton.Image = global::Rendalor.SELNOVAN.CombiTest.UI.Properties.Resources.Book_openHS;
            this.viewCatalogToolStripButton.ImageTransparentColor = Color.Magenta;
            this.viewCatalogToolStripButton.Name = "viewCatalogToolStripButton";
            this.viewCatalogToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.viewCatalogToolStripButton.ToolTipText = "View test plan catalog";
            // Each click handler only forwards to its protected On...Pressed method, which raises
            // the matching event.
            this.viewCatalogToolStripButton.Click += new System.EventHandler(this.ViewCatalogToolStripButton_Click);  
        }

        /// <summary>
        /// Show the catalog from the toolstrip button command
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the arguments</param>
        private void ViewCatalogToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnViewCatalogPressed();
        }

        /// <summary>
        /// Clear the test Plan from the toolstrip button command
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the arguments</param>
        private void ClearTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnClearPressed();
        }

        /// <summary>
        /// Show the Properties of the test plan from the toolstrip button command
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the arguments</param>
        private void PropertiesToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnPropertiesPressed();
        }

        /// <summary>
        /// Save Test Plan from toolstrip button command
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the arguments</param>
        private void SaveTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnSaveTestPlanPressed();
        }

        /// <summary>
        /// New Test Plan from toolstrip button command
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the arguments</param>
        private void NewTestPlanToolStripButton_Click(object sender, EventArgs e)
        {
            this.OnNewTestPlanPressed();
        }

        /// <summary>
        /// On Button Presses on the toolstrip
        /// </summary>
        /// <param name="eventHandler"></param>
        private void OnButtonPressed(EventHandler eventHandler)
        {
            // With no subscriber the press is silently ignored. The handler runs on the thread
            // that raised the click, normally the UI thread.
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }
    }
}
