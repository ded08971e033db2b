/*
 * Creates the facade that handles test plans, catalogs and the About box, and sends every plan and
 * catalog command to it. Commands come from the test plan tool strip, the File menu items inserted
 * here, and the plan viewer's properties request. The window title follows the facade's catalog
 * file name through its UpdateCatalogFile event. The Help menu offers the manual of each plug-in
 * that names a help file. On closing, the facade decides whether the window may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Joins the test plan tool strip, the plan and catalog items of the File menu and the Help
    /// menu to the facade.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>
        /// Reports.cs and the startup file path also use this field, so it must be set before
        /// either runs.
        /// </summary>
        internal FacadeTestPlanControl facadeTestPlanControl;

        /// <summary>
        /// The File menu items that change the plan or the catalog; they are usable only while
        /// the test plan tool strip is.
        /// </summary>
        private ToolStripItem[] catalogMenuItems;

        /// <summary>
        /// The MainForm constructor calls this after InitializeComponent, which builds the menus
        /// and tool strips, and before InitializeReports.
        /// </summary>
        partial void InitializeCatalog()
        {
            // The facade gets this form and one instance of each dialog it shows, created here
            // once and reused for the form's lifetime.
            this.facadeTestPlanControl = new FacadeTestPlanControl(this, new SimpleInputBox(), new CatalogViewerForm(), new PlanPropertiesForm(),
                new SaveFileDialogBox(), new OpenFileDialogBox(), new AboutForm());
            this.facadeTestPlanControl.UpdateCatalogFile += this.FacadeTestPlanControl_UpdateCatalogFile;

            this.testPlanControlToolStrip.NewTestPlan += this.NewTestPlan_Click;
            this.testPlanControlToolStrip.SaveTestPlan += this.SaveTestPlan_Click;
            this.testPlanControlToolStrip.ViewTestPlanProperties += this.TestPlanProperties_Click;
            this.testPlanControlToolStrip.ClearTestPlan += this.TestPlanControlToolStrip_ClearTestPlan;
            this.testPlanControlToolStrip.ViewTestPlanCatalog += this.ViewCatalog_Click;
            // While a run is in progress the tool strip is disabled, and this handler disables the
            // matching File menu items too.
            this.testPlanControlToolStrip.EnabledChanged += this.TestPlanControlToolStrip_EnabledChanged;
            this.testPlanViewer.OpenTestPlanProperties += this.TestPlanProperties_Click;

            // The plan and catalog items go first, before the items already in the menu.
            this.catalogMenuItems = new ToolStripItem[]
            {
                new ToolStripMenuItem("&New Test Plan", null, this.NewTestPlan_Click),
                new ToolStripMenuItem("&Save Test Plan", null, this.SaveTestPlan_Click),
                new ToolStripMenuItem("Save Test Plan &As...", null, this.SaveTestPlanAs_Click),
                new ToolStripSeparator(),
                new ToolStripMenuItem("New &Catalog...", null, this.NewCatalog_Click),
                new ToolStripMenuItem("&Open Catalog...", null, this.OpenCatalog_Click),
                new ToolStripMenuItem("&View Catalog...", null, this.ViewCatalog_Click),
                new ToolStripSeparator()
            };
            // Inserting each item at its own index keeps the array order. At this point the File
            // menu holds only Exit, so Exit ends up at index 8, after the last separator.
            for (int i = 0; i < this.catalogMenuItems.Length; i++)
            {
                this.fileMenu.DropDownItems.Insert(i, this.catalogMenuItems[i]);
            }

            // Only plug-ins that name a help file get an entry. The entries are plug-in names, and
            // LaunchManual finds the plug-in again by that name.
            List<string> manuals = new List<string>();
            foreach (Instrument instrument in this.instruments)
            {
                if (!string.IsNullOrEmpty(instrument.HelpFileName))
                {
                    manuals.Add(instrument.Name);
                }
            }

            HelpToolStripMenuItem helpToolStripMenuItem = new HelpToolStripMenuItem(manuals.AsReadOnly());
            // With no manual at all, the Help item stays disabled instead of opening an empty
            // list.
            helpToolStripMenuItem.Enabled = manuals.Count > 0;
            helpToolStripMenuItem.LaunchManual += this.HelpToolStripMenuItem_LaunchManual;
            this.helpMenu.DropDownItems.Add(helpToolStripMenuItem);
            this.helpMenu.DropDownItems.Add(new ToolStripSeparator());
            this.helpMenu.DropDownItems.Add(new ToolStripMenuItem("&About...", null, this.About_Click));

            this.FormClosing += this.MainForm_FormClosing;
            // The title is set once here because the event only reports later changes.
            this.UpdateCatalogTitle();
        }

        /// <summary>
        /// OnShown calls this only when StartupFileName is not empty, so the window is already
        /// visible when the file opens.
        /// </summary>
        partial void OpenStartupFile(string fileName)
        {
            this.facadeTestPlanControl.OpenTestPlanFromFile(fileName);
        }

        /// <summary>
        /// The window title names the current catalog.
        /// </summary>
        private void UpdateCatalogTitle()
        {
            // The title shows the file name without folder or extension. For example, a catalog
            // file "Lab.cat" gives "CombiTest - Lab".
            this.Text = string.Format(CultureInfo.CurrentCulture, "CombiTest - {0}",
                Path.GetFileNameWithoutExtension(this.facadeTestPlanControl.TestPlanCatalogFileName));
        }

        private void FacadeTestPlanControl_UpdateCatalogFile(object sender, EventArgs e)
        {
            this.UpdateCatalogTitle();
        }

        private void TestPlanControlToolStrip_EnabledChanged(object sender, EventArgs e)
        {
            foreach (ToolStripItem item in this.catalogMenuItems)
            {
                item.Enabled = this.testPlanControlToolStrip.Enabled;
            }
        }

        private void NewTestPlan_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.NewTestPlan();
        }

        private void SaveTestPlan_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.SaveTestPlan();
        }

        private void SaveTestPlanAs_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.SaveTestPlanAs();
        }

        private void TestPlanProperties_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ShowTestPlanProperties();
        }

        private void TestPlanControlToolStrip_ClearTestPlan(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ClearTestPlan();
        }

        private void NewCatalog_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.NewCatalog();
        }

        private void OpenCatalog_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.OpenCatalog();
        }

        private void ViewCatalog_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ViewCatalog();
        }

        private void About_Click(object sender, EventArgs e)
        {
            this.facadeTestPlanControl.ShowAbout();
        }

        /// <summary>
        /// Opens the manual of the chosen plug-in; a relative file name is taken from the plug-in's
        /// folder.
        /// </summary>
        private void HelpToolStripMenuItem_LaunchManual(object sender, EventArgs e)
        {
            // The sender is the Help item itself, which reports the plug-in name that was clicked.
            string manualSelected = ((IHelpMenuLaunchManual)sender).ManualSelected;
            foreach (Instrument instrument in this.instruments)
            {
                if (instrument.Name != manualSelected)
                {
                    continue;
                }

                // Path.Combine returns HelpFileName unchanged when it is rooted. A relative name
                // resolves against the folder holding the plug-in's assembly.
                string fileName = Path.Combine(Path.GetDirectoryName(instrument.GetType().Assembly.Location), instrument.HelpFileName);
                try
                {
                    // A document path passed to Process.Start opens in the application associated
                    // with its file type.
                    Process.Start(fileName);
                }
                catch (Exception ex) when (ex is Win32Exception || ex is FileNotFoundException)
                {
                    // A missing or unopenable manual produces a warning, not an unhandled
                    // exception. Other exception types still propagate.
                    this.userInteraction.DisplayMessage(new UserMessage
                    {
                        Title = "Plug-in Manuals",
                        Text = string.Format(CultureInfo.CurrentCulture, "The manual '{0}' could not be opened: {1}", fileName, ex.Message),
                        Icon = MessageBoxIcon.Warning
                    });
                }

                // Only the first plug-in with a matching name is used. If none matches, the
                // handler does nothing.
                return;
            }
        }

        /// <summary>
        /// A changed plan is offered to be saved; cancelling keeps the window open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When another handler has already cancelled the close, the facade is not asked. The
            // facade returns false when the user cancels its save offer.
            if (!e.Cancel && !this.facadeTestPlanControl.CloseApplication())
            {
                e.Cancel = true;
            }
        }
    }
}
