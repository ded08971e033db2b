/*
 * Shows the test plans of one catalog in a details list, where the user opens or deletes the
 * selected plan or asks for another catalog file through two events. ShowCatalog clears the loaded
 * plan, sets SelectedCatalog and shows the form modally; setting SelectedCatalog refills the list
 * through FillTestPlans. Open, or a double-click, reads the selected plan from the catalog and
 * closes the dialog with OK only when that read returns a plan. UpdateButtons keeps Open and
 * Delete enabled only while one row is selected, and a confirmed delete refills the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Lists the test plans of a catalog; the user opens or deletes one, or asks for another
    /// catalog file, which the owner of the events supplies through SelectedCatalog.
    /// </summary>
    public class CatalogViewerForm : Form, ITestPlanCatalogViewer
    {
        private readonly Label catalogLabel;
        private readonly ListView testPlansListView;
        private readonly Button openButton;
        private readonly Button deleteButton;
        /// <summary>
        /// May be null; FillTestPlans then leaves the list empty, so SelectedTestPlanName is null
        /// and the Open and Delete handlers return before they reach the catalog.
        /// </summary>
        private ICatalog<Plan, TestPlan.Properties> selectedCatalog;
        private Plan loadedTestPlan;

        public CatalogViewerForm()
        {
            Font = new Font("Tahoma", 8F);
            Text = "Test Plan Catalog";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(584, 302);

            catalogLabel = new Label { Location = new Point(12, 12), Size = new Size(560, 16) };
            testPlansListView = new ListView
            {
                Location = new Point(12, 34),
                Size = new Size(560, 226),
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            testPlansListView.Columns.Add("Test Plan", 140);
            testPlansListView.Columns.Add("Description", 200);
            testPlansListView.Columns.Add("Author", 90);
            testPlansListView.Columns.Add("Created", 126);
            testPlansListView.SelectedIndexChanged += new EventHandler(TestPlansListView_SelectedIndexChanged);
            // A double-click goes through the Open handler, so it follows the same rules as the
            // button, including returning when no row is selected.
            testPlansListView.DoubleClick += new EventHandler(OpenButton_Click);

            openButton = new Button { Text = "Open", Location = new Point(12, 269), Size = new Size(75, 23), Enabled = false };
            openButton.Click += new EventHandler(OpenButton_Click);
            deleteButton = new Button { Text = "Delete", Location = new Point(93, 269), Size = new Size(75, 23), Enabled = false };
            deleteButton.Click += new EventHandler(DeleteButton_Click);
            Button newCatalogButton = new Button { Text = "New Catalog...", Location = new Point(200, 269), Size = new Size(100, 23) };
            newCatalogButton.Click += new EventHandler(NewCatalogButton_Click);
            Button openCatalogButton = new Button { Text = "Open Catalog...", Location = new Point(306, 269), Size = new Size(100, 23) };
            openCatalogButton.Click += new EventHandler(OpenCatalogButton_Click);
            // Its DialogResult of Cancel closes the modal form, so ShowCatalog returns false and
            // no plan is opened.
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(497, 269), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { catalogLabel, testPlansListView, openButton, deleteButton, newCatalogButton, openCatalogButton, closeButton });
            // Enter acts as Open; OpenButton_Click returns early when there is no single selected
            // row.
            AcceptButton = openButton;
            CancelButton = closeButton;
        }

        #region Events

        /// <summary>
        /// Asks for a new catalog file; the handler sets SelectedCatalog to it.
        /// </summary>
        public event EventHandler CreateNewTestPlanCatalog;

        /// <summary>
        /// Asks for another existing catalog file; the handler sets SelectedCatalog to it.
        /// </summary>
        public event EventHandler OpenTestPlanCatalog;

        #endregion

        #region Public Properties

        /// <summary>
        /// The catalog listed; setting it lists the plans of the new catalog.
        /// </summary>
        public ICatalog<Plan, TestPlan.Properties> SelectedCatalog
        {
            get
            {
                return selectedCatalog;
            }

            set
            {
                selectedCatalog = value;
                // Every set refills the list, even when the same catalog is set again, so a
                // handler that assigns the current catalog still refreshes the rows.
                FillTestPlans();
            }
        }

        /// <summary>
        /// The plan the user opened, read from the catalog; null until one is opened.
        /// </summary>
        public Plan LoadedTestPlan
        {
            get { return loadedTestPlan; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the catalog; returns true when the user opened a plan (see LoadedTestPlan).
        /// </summary>
        public bool ShowCatalog(ICatalog<Plan, TestPlan.Properties> catalog)
        {
            // Cleared first, so a plan opened in an earlier showing is not returned again when the
            // user closes with Close or Escape.
            loadedTestPlan = null;
            SelectedCatalog = catalog;
            // Only OpenButton_Click sets OK, and only after it has read a non-null plan; checking
            // both keeps the result false otherwise.
            return ShowDialog() == DialogResult.OK && loadedTestPlan != null;
        }

        #endregion

        #region Private Methods

        private void FillTestPlans()
        {
            // Cleared before the null check, so a null catalog shows no rows and a blank label.
            testPlansListView.Items.Clear();
            if (selectedCatalog == null)
            {
                catalogLabel.Text = string.Empty;
                return;
            }

            catalogLabel.Text = "Catalog: " + selectedCatalog.FileName;
            Dictionary<string, TestPlan.Properties> items = selectedCatalog.ListItems();
            List<string> names = new List<string>(items.Keys);
            // The dictionary gives no fixed order, so names are sorted case-insensitively in the
            // current culture; for example "beta" and "Alpha" are listed as "Alpha", "beta".
            names.Sort(StringComparer.CurrentCultureIgnoreCase);
            foreach (string name in names)
            {
                TestPlan.Properties properties = items[name];
                ListViewItem item = new ListViewItem(name);
                // A plan with null properties still gets three empty subitems, so every row has a
                // cell in each of the four columns.
                item.SubItems.Add(properties == null ? string.Empty : properties.Description);
                item.SubItems.Add(properties == null ? string.Empty : properties.Author);
                item.SubItems.Add(properties == null ? string.Empty : properties.Created.ToString(CultureInfo.CurrentCulture));
                testPlansListView.Items.Add(item);
            }
            // The refilled list has no selection, so this disables Open and Delete until the user
            // picks a row again.
            UpdateButtons();
        }

        private string SelectedTestPlanName
        {
            get
            {
                // MultiSelect is false, so the count is 0 or 1; null stands for no selection.
                return testPlansListView.SelectedItems.Count == 1 ? testPlansListView.SelectedItems[0].Text : null;
            }
        }

        private void UpdateButtons()
        {
            openButton.Enabled = SelectedTestPlanName != null;
            deleteButton.Enabled = SelectedTestPlanName != null;
        }

        private void TestPlansListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            string name = SelectedTestPlanName;
            if (name == null)
            {
                return;
            }

            // When the catalog returns null for the name, DialogResult is left unset and the
            // dialog stays open with no loaded plan.
            loadedTestPlan = selectedCatalog.Item(name);
            if (loadedTestPlan != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            string name = SelectedTestPlanName;
            if (name == null)
            {
                return;
            }

            if (MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "Delete test plan '{0}' from the catalog?", name),
                    "Delete Test Plan", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Refilled after the delete so the removed plan's row goes away and the buttons
                // are disabled again.
                selectedCatalog.Delete(name);
                FillTestPlans();
            }
        }

        private void NewCatalogButton_Click(object sender, EventArgs e)
        {
            OnCatalogRequested(CreateNewTestPlanCatalog);
        }

        private void OpenCatalogButton_Click(object sender, EventArgs e)
        {
            OnCatalogRequested(OpenTestPlanCatalog);
        }

        /// <summary>
        /// With no subscriber the button does nothing. A handler is expected to set
        /// SelectedCatalog, which refills the list; if it does not, the current rows stay as they
        /// are.
        /// </summary>
        private void OnCatalogRequested(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
