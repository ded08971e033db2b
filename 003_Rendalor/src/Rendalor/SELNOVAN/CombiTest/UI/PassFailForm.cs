/*
 * Builds, in code, a fixed modal dialog that shows one run's result as a large word on a coloured
 * band, with the plan name and run time below it and a single OK button. The constructor only lays
 * out the controls. ShowPassFailDialog fills them from a Report on every call and then shows the
 * form over the given owner.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Shows whether a finished run passed or failed.
    /// </summary>
    public class PassFailForm : Form, IPassFailDialog
    {
        /// <summary>
        /// The white text is readable only on the back colour that ShowPassFailDialog sets. That
        /// method may also replace this label's font with a smaller one.
        /// </summary>
        private readonly Label resultLabel;
        private readonly Label planLabel;

        public PassFailForm()
        {
            Font = new Font("Tahoma", 8F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(304, 162);

            resultLabel = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(280, 70),
                Font = new Font("Tahoma", 28F, FontStyle.Bold),
                ForeColor = Color.White,
                TextAlign = ContentAlignment.MiddleCenter
            };
            planLabel = new Label { Location = new Point(12, 90), Size = new Size(280, 34), TextAlign = ContentAlignment.MiddleCenter };
            // Both AcceptButton and CancelButton point at this button, so Enter and Esc each close
            // the dialog with DialogResult.OK.
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(115, 129), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { resultLabel, planLabel, okButton });
            AcceptButton = okButton;
            CancelButton = okButton;
        }

        /// <summary>
        /// Pass is shown green, Fail red, any other result grey. Returns whether the user closed
        /// the dialog with OK.
        /// </summary>
        public bool ShowPassFailDialog(Report report, IWin32Window owner)
        {
            ResultType result = report.Result;
            Text = "Test Plan Result";
            // Any other result is shown as its enum name, upper-cased with the current culture's
            // casing rules.
            resultLabel.Text = result == ResultType.Pass ? "PASS" : result == ResultType.Fail ? "FAIL" : result.ToString().ToUpper(CultureInfo.CurrentCulture);

            // A longer word (INFORMATION, NOTEXECUTED) is drawn smaller, so that it shows whole.
            while (TextRenderer.MeasureText(resultLabel.Text, resultLabel.Font).Width > resultLabel.Width)
            {
                // Each pass keeps the bold style and drops 2 points from the 28-point start. The
                // loop ends at the first size whose measured width fits the label's 280 pixels.
                resultLabel.Font = new Font(resultLabel.Font.FontFamily, resultLabel.Font.Size - 2F, FontStyle.Bold);
            }

            resultLabel.BackColor = result == ResultType.Pass ? Color.Green : result == ResultType.Fail ? Color.Red : Color.Gray;
            planLabel.Text = report.PlanName + " (" + report.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture) + ")";

            // Only closing the window in some other way, such as with the title-bar close box,
            // makes this return false.
            return ShowDialog(owner) == DialogResult.OK;
        }
    }
}
