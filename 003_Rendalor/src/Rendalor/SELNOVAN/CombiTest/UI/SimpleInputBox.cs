using System.Drawing;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// A small dialog that asks the user for one line of text.
    /// </summary>
    public class SimpleInputBox : Form, ISimpleInputBox
    {
        private readonly Label messageLabel;
        private readonly TextBox answerTextBox;

        public SimpleInputBox()
        {
            Font = new Font("Tahoma", 8F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(384, 118);

            messageLabel = new Label { Location = new Point(12, 12), Size = new Size(360, 34) };
            answerTextBox = new TextBox { Location = new Point(12, 52), Size = new Size(360, 20) };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 84), Size = new Size(75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 84), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { messageLabel, answerTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The text the user entered; empty unless the dialog was closed with OK.
        /// </summary>
        public string UserText { get; private set; } = string.Empty;

        /// <summary>
        /// Shows the dialog and returns the entered text, or an empty string when the user cancels.
        /// </summary>
        public static string ShowInputDialog(string title, string message, string defaultAnswer)
        {
            using (SimpleInputBox inputBox = new SimpleInputBox())
            {
                return ((ISimpleInputBox)inputBox).ShowInputDialog(title, message, defaultAnswer);
            }
        }

        string ISimpleInputBox.ShowInputDialog(string title, string message, string defaultAnswer)
        {
            ReturnDialogResult(title, message, defaultAnswer);
            return UserText;
        }

        /// <summary>
        /// Shows the dialog with the default answer selected and returns how it was closed.
        /// </summary>
        public DialogResult ReturnDialogResult(string title, string message, string defaultAnswer)
        {
            Text = title;
            messageLabel.Text = message;
            answerTextBox.Text = defaultAnswer ?? string.Empty;
            answerTextBox.SelectAll();
            ActiveControl = answerTextBox;

            DialogResult result = ShowDialog();
            UserText = (result == DialogResult.OK) ? answerTextBox.Text : string.Empty;
            return result;
        }
    }
}
