using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Carries out the plan, catalog and about commands of the main window's tool strip and menus
    /// on the main window's test plan. Plans are kept in one catalog file at a time, by default
    /// "Test Plans.ctc" beside the program.
    /// </summary>
    public partial class FacadeTestPlanControl : IFacadeTestPlanControl
    {
        private const string CatalogFilter = "Test plan catalogs (*.ctc)|*.ctc|All files (*.*)|*.*";

        private readonly MainForm mainForm;
        private readonly ISimpleInputBox inputBox;
        private readonly ITestPlanCatalogViewer catalogViewer;
        private readonly ITestPlanPropertiesViewer propertiesViewer;
        private readonly ISaveFileDialog saveFileDialog;
        private readonly IOpenFileDialog openFileDialog;
        private readonly IAboutPlugInsList aboutPlugInsList;

        private string testPlanCatalogFileName;
        /// <summary>
        /// Opened when first needed, so the default file is only created once it is used.
        /// </summary>
        private Catalog catalog;
        /// <summary>
        /// The plan that has its name in the current catalog, because it was saved there or opened
        /// from there; any other plan is asked its name when it is saved.
        /// </summary>
        private Plan namedTestPlan;

        /// <summary>
        /// Creates the facade for the main window, with the dialogs it shows.
        /// </summary>
        public FacadeTestPlanControl(MainForm mainForm, ISimpleInputBox inputBox, ITestPlanCatalogViewer catalogViewer,
            ITestPlanPropertiesViewer propertiesViewer, ISaveFileDialog saveFileDialog, IOpenFileDialog openFileDialog,
            IAboutPlugInsList aboutPlugInsList)
        {
            this.mainForm = mainForm;
            this.inputBox = inputBox;
            this.catalogViewer = catalogViewer;
            this.propertiesViewer = propertiesViewer;
            this.saveFileDialog = saveFileDialog;
            this.openFileDialog = openFileDialog;
            this.aboutPlugInsList = aboutPlugInsList;
            this.testPlanCatalogFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Catalog.DefaultFileName);

            this.catalogViewer.CreateNewTestPlanCatalog += this.CatalogViewer_CreateNewTestPlanCatalog;
            this.catalogViewer.OpenTestPlanCatalog += this.CatalogViewer_OpenTestPlanCatalog;
        }

        #region Events

        /// <summary>
        /// Raised when another catalog file becomes the current one.
        /// </summary>
        public event EventHandler UpdateCatalogFile;

        /// <summary>
        /// The run events of the interface: the main window runs its plans itself and nothing
        /// listens to these, so they are not raised.
        /// </summary>
        public event EventHandler StartedRunningTestPlan;
        public event EventHandler TestPlanStoppedRunning;
        public event EventHandler FinishedRunningTestPlan;

        #endregion

        #region Properties

        public string TestPlanCatalogFileName
        {
            get { return this.testPlanCatalogFileName; }
        }

        /// <summary>
        /// The current catalog, opened with every plug-in's object types registered.
        /// </summary>
        private Catalog Catalog
        {
            get
            {
                if (this.catalog == null)
                {
                    this.catalog = Catalog.Create(this.testPlanCatalogFileName, this.ObjectTypes());
                }

                return this.catalog;
            }
        }

        #endregion

        #region Test plan

        /// <summary>
        /// Shows a new empty plan, after asking to save a changed one.
        /// </summary>
        public void NewTestPlan()
        {
            if (this.AskToSaveChangedTestPlan())
            {
                this.ShowTestPlan(new Plan("Test Plan"));
            }
        }

        /// <summary>
        /// Stores the plan in the current catalog, asking its name the first time.
        /// </summary>
        public bool SaveTestPlan()
        {
            return this.SaveTestPlan(this.mainForm.TestPlan != this.namedTestPlan);
        }

        public void SaveTestPlanAs()
        {
            this.SaveTestPlan(true);
        }

        /// <summary>
        /// Removes every node from the plan; a locked plan is left as it is.
        /// </summary>
        public void ClearTestPlan()
        {
            Plan plan = this.mainForm.TestPlan;
            if (plan.Locked)
            {
                this.mainForm.ShowMessage("Clear Test Plan", "The test plan is locked.", MessageBoxIcon.Warning);
                return;
            }

            while (plan.TestNodes.Count > 0)
            {
                plan.RemoveTestNode(plan.TestNodes[0]);
            }

            // Setting the plan again builds its tree anew.
            this.mainForm.testPlanViewer.TestPlan = plan;
        }

        /// <summary>
        /// Edits the plan's description and author.
        /// </summary>
        public void ShowTestPlanProperties()
        {
            Plan plan = this.mainForm.TestPlan;
            if (this.propertiesViewer.ShowProperties(plan.Properties))
            {
                plan.SetDirty();
            }
        }

        /// <summary>
        /// Asks to save the plan when it changed since it was last saved or opened; returns false
        /// when the user cancels, or when saving fails.
        /// </summary>
        public bool CloseApplication()
        {
            return this.AskToSaveChangedTestPlan();
        }

        #endregion

        #region Catalog

        /// <summary>
        /// Makes a new, empty catalog file the current one.
        /// </summary>
        public void NewCatalog()
        {
            if (!this.saveFileDialog.SaveFileDialog(Path.GetDirectoryName(this.testPlanCatalogFileName), "New Test Plan Catalog",
                CatalogFilter, Catalog.FileExtension, Catalog.DefaultFileName))
            {
                return;
            }

            // The dialog has asked the user before an existing file is replaced.
            string fileName = this.saveFileDialog.FileName;
            try
            {
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("New Test Plan Catalog", ex.Message, MessageBoxIcon.Error);
                return;
            }

            this.SetCatalog(fileName);
        }

        /// <summary>
        /// Makes an existing catalog file the current one.
        /// </summary>
        public void OpenCatalog()
        {
            OpenFileDialogSettings settings = new OpenFileDialogSettings
            {
                InitialDirectory = Path.GetDirectoryName(this.testPlanCatalogFileName),
                Title = "Open Test Plan Catalog",
                Filter = CatalogFilter,
                DefaultExt = Catalog.FileExtension
            };
            if (this.openFileDialog.OpenFileDialog(settings))
            {
                this.SetCatalog(this.openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Shows the current catalog and opens the plan the user picks there.
        /// </summary>
        public void ViewCatalog()
        {
            if (this.catalogViewer.ShowCatalog(this.Catalog))
            {
                this.OpenTestPlan(this.catalogViewer.LoadedTestPlan);
            }
        }

        /// <summary>
        /// Makes the catalog file the current one and shows it, so that the user picks a plan.
        /// </summary>
        /// <returns>Whether a plan was opened</returns>
        public bool OpenTestPlanFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                this.mainForm.ShowMessage("Open Test Plan Catalog", string.Format(CultureInfo.CurrentCulture, "The catalog file '{0}' does not exist.", fileName), MessageBoxIcon.Warning);
                return false;
            }

            if (!this.SetCatalog(fileName) || !this.catalogViewer.ShowCatalog(this.Catalog))
            {
                return false;
            }

            return this.OpenTestPlan(this.catalogViewer.LoadedTestPlan);
        }

        #endregion

        #region About

        /// <summary>
        /// Shows the name, part number, version and information of each plug-in.
        /// </summary>
        public void ShowAbout()
        {
            List<PlugInInfo> plugIns = new List<PlugInInfo>();
            foreach (Instrument instrument in this.mainForm.instruments)
            {
                plugIns.Add(new PlugInInfo(instrument.Name, instrument.PartNumber, instrument.Version, instrument.Information));
            }

            this.aboutPlugInsList.ShowAboutDialog(plugIns.AsReadOnly());
        }

        #endregion

        #region Private methods

        private bool SaveTestPlan(bool askName)
        {
            Plan plan = this.mainForm.TestPlan;
            if (askName)
            {
                string name = this.inputBox.ShowInputDialog("Save Test Plan",
                    string.Format(CultureInfo.CurrentCulture, "Name of the test plan in catalog '{0}':", this.Catalog.Name), plan.Name);
                if (string.IsNullOrWhiteSpace(name))
                {
                    return false;
                }

                name = name.Trim();
                bool ownName = plan == this.namedTestPlan && name == plan.Name;
                if (!ownName && this.Catalog.Contains(name) &&
                    this.mainForm.userInteraction.DisplayYesNoQuestion(this.CreateQuestion("Save Test Plan",
                        string.Format(CultureInfo.CurrentCulture, "The catalog already holds a test plan '{0}'. Replace it?", name))) != DialogResult.Yes)
                {
                    return false;
                }

                if (name != plan.Name)
                {
                    plan.Rename(name);
                }
            }

            try
            {
                this.Catalog.Store(plan);
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Save Test Plan", string.Format(CultureInfo.CurrentCulture, "The test plan '{0}' could not be saved: {1}", plan.Name, ex.Message), MessageBoxIcon.Error);
                return false;
            }

            this.namedTestPlan = plan;
            this.mainForm.testPlanViewer.RedrawTestPlan();
            return true;
        }

        /// <summary>
        /// Shows the plan, after asking to save a changed current one.
        /// </summary>
        private bool OpenTestPlan(Plan plan)
        {
            if (plan == null || !this.AskToSaveChangedTestPlan())
            {
                return false;
            }

            this.namedTestPlan = plan;
            this.ShowTestPlan(plan);
            return true;
        }

        /// <summary>
        /// Shows another plan, without the progress of the last run of the one before.
        /// </summary>
        private void ShowTestPlan(Plan plan)
        {
            this.mainForm.SetTestPlan(plan);
            this.mainForm.testPlanViewer.ClearProgress();
        }

        /// <summary>
        /// Returns false when the user cancels or saving fails, else true.
        /// </summary>
        private bool AskToSaveChangedTestPlan()
        {
            Plan plan = this.mainForm.TestPlan;
            if (plan == null || !plan.DirtyNotSaved)
            {
                return true;
            }

            DialogResult answer = this.mainForm.userInteraction.DisplayYesNoCancelQuestion(this.CreateQuestion("Save Test Plan",
                string.Format(CultureInfo.CurrentCulture, "The test plan '{0}' has changed. Save it?", plan.Name)));
            if (answer == DialogResult.Yes)
            {
                return this.SaveTestPlan();
            }

            return answer == DialogResult.No;
        }

        /// <summary>
        /// Opens the catalog file and makes it the current one; a file that cannot be read as a
        /// catalog is shown to the user and leaves the current catalog in place.
        /// </summary>
        private bool SetCatalog(string fileName)
        {
            Catalog newCatalog;
            try
            {
                newCatalog = Catalog.Create(fileName, this.ObjectTypes());
            }
            catch (Exception ex)
            {
                this.mainForm.ShowMessage("Open Test Plan Catalog", string.Format(CultureInfo.CurrentCulture, "The catalog file '{0}' could not be opened: {1}", fileName, ex.Message), MessageBoxIcon.Error);
                return false;
            }

            if (this.catalog != null)
            {
                this.catalog.Close();
            }

            this.catalog = newCatalog;
            this.testPlanCatalogFileName = newCatalog.FileName;
            this.namedTestPlan = null;

            EventHandler handler = this.UpdateCatalogFile;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// The types of the plug-ins' configuration objects, which a stored plan holds.
        /// </summary>
        private Collection<Type> ObjectTypes()
        {
            Collection<Type> objectTypes = new Collection<Type>();
            foreach (Instrument instrument in this.mainForm.instruments)
            {
                foreach (Type objectType in instrument.ObjectTypes())
                {
                    objectTypes.Add(objectType);
                }
            }

            return objectTypes;
        }

        private void CatalogViewer_CreateNewTestPlanCatalog(object sender, EventArgs e)
        {
            this.NewCatalog();
            this.catalogViewer.SelectedCatalog = this.Catalog;
        }

        private void CatalogViewer_OpenTestPlanCatalog(object sender, EventArgs e)
        {
            this.OpenCatalog();
            this.catalogViewer.SelectedCatalog = this.Catalog;
        }

        private UserMessage CreateQuestion(string title, string text)
        {
            return new UserMessage { Title = title, Text = text, Icon = MessageBoxIcon.Question };
        }

        #endregion
    }
}
