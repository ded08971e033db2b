/*
 * Builds, in code, a fixed modal dialog that shows a plan's name and creation time read-only and
 * lets the user edit its author and description. ShowProperties copies the values from an
 * IProperties into the text boxes and shows the form. Only when the dialog ends with OK does it
 * write the two editable fields back and return true.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Shows a test plan's properties and edits its description and author.
    /// </summary>
    public class PlanPropertiesForm : Form, ITestPlanPropertiesViewer
    {
        /// <summary>
        /// The name and creation time are shown but never written back. TabStop is false on their
        /// boxes, so the Tab key moves only between the editable fields and the buttons.
        /// </summary>
        private readonly TextBox nameTextBox;
        private readonly TextBox createdTextBox;
        private readonly TextBox authorTextBox;
        private readonly TextBox descriptionTextBox;

        public PlanPropertiesForm()
        {
            Font = new Font("Tahoma", 8F);
            Text = "Test Plan Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(384, 236);

            nameTextBox = new TextBox { Location = new Point(90, 12), Size = new Size(282, 20), ReadOnly = true, TabStop = false };
            createdTextBox = new TextBox { Location = new Point(90, 38), Size = new Size(282, 20), ReadOnly = true, TabStop = false };
            authorTextBox = new TextBox { Location = new Point(90, 64), Size = new Size(282, 20) };
            // The description box is multiline with a vertical scroll bar. Enter therefore goes
            // into the text and does not press the accept button.
            descriptionTextBox = new TextBox { Location = new Point(90, 90), Size = new Size(282, 104), Multiline = true, ScrollBars = ScrollBars.Vertical };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 203), Size = new Size(75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 203), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] {
                new Label { Text = "Name:", Location = new Point(12, 15), AutoSize = true },
                nameTextBox,
                new Label { Text = "Created:", Location = new Point(12, 41), AutoSize = true },
                createdTextBox,
                new Label { Text = "Author:", Location = new Point(12, 67), AutoSize = true },
                authorTextBox,
                new Label { Text = "Description:", Location = new Point(12, 93), AutoSize = true },
                descriptionTextBox,
                okButton,
                cancelButton });
            // Esc and Cancel close the dialog without touching the properties.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Shows the dialog; OK writes the author and description back into the properties.
        /// </summary>
        public bool ShowProperties(IProperties properties)
        {
            nameTextBox.Text = properties.Name;
            // The creation time uses the current culture's default date and time format, not a
            // fixed pattern.
            createdTextBox.Text = properties.Created.ToString(CultureInfo.CurrentCulture);
            authorTextBox.Text = properties.Author;
            descriptionTextBox.Text = properties.Description;
            // Focus starts in the author box, the first editable field.
            ActiveControl = authorTextBox;

            // Cancel, Esc or the close box returns false and leaves properties exactly as they
            // were.
            if (ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // Only these two values are stored; the name and creation time shown above stay
            // unchanged.
            properties.Author = authorTextBox.Text;
            properties.Description = descriptionTextBox.Text;
            return true;
        }
    }
}
