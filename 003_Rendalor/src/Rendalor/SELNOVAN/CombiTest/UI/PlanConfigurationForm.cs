using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Dialog for a test plan's run settings: abort on failure and the diagnostics filter level.
    /// </summary>
    public class PlanConfigurationForm : Form, ITestPlanConfigViewer
    {
        private CheckBox abortOnFailureCheckBox;
        private ComboBox diagFilterLevelComboBox;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public PlanConfigurationForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the settings of the plan; OK stores the edited ones in it.
        /// </summary>
        /// <param name="testPlan">The test plan</param>
        public void ShowConfiguration(Plan testPlan)
        {
            this.ShowConfiguration(new[] { testPlan }, testPlan.Name);
        }

        /// <summary>
        /// Shows the settings of the first plan; OK stores the edited ones in every plan.
        /// </summary>
        /// <param name="multiPlan">The multi-plan</param>
        public void ShowConfiguration(MultiPlan multiPlan)
        {
            this.ShowConfiguration(multiPlan, multiPlan.Name);
        }

        private void ShowConfiguration(IEnumerable<Plan> plans, string name)
        {
            Plan firstPlan = plans.FirstOrDefault();
            if (firstPlan == null)
            {
                return;
            }

            this.Text = "Test Plan Configuration - " + name;
            this.abortOnFailureCheckBox.Checked = firstPlan.RunSettings.AbortOnFailure;
            this.diagFilterLevelComboBox.SelectedItem = firstPlan.DiagFilterLevel;

            if (this.ShowDialog() == DialogResult.OK)
            {
                foreach (Plan plan in plans)
                {
                    plan.RunSettings.AbortOnFailure = this.abortOnFailureCheckBox.Checked;
                    plan.DiagFilterLevel = (Severity)this.diagFilterLevelComboBox.SelectedItem;
                    plan.SetDirty();
                }
            }
        }

        private void InitializeComponent()
        {
            Label diagFilterLevelLabel = new Label { Text = "Diagnostics filter level:", Location = new Point(12, 15), AutoSize = true };
            // Aliased severities share a value, so each value is listed once.
            this.diagFilterLevelComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(160, 12), Size = new Size(150, 21) };
            this.diagFilterLevelComboBox.Items.AddRange(System.Enum.GetValues(typeof(Severity)).Cast<object>().Distinct().ToArray());
            this.abortOnFailureCheckBox = new CheckBox { Text = "Abort on failure", Location = new Point(12, 45), Size = new Size(300, 20) };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, 80), Size = new Size(75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 80), Size = new Size(75, 23) };

            this.Font = new Font("Tahoma", 8F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(322, 115);
            this.Controls.AddRange(new Control[] { diagFilterLevelLabel, this.diagFilterLevelComboBox, this.abortOnFailureCheckBox, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }
    }
}
