/*
 * Asks the user for a line of text, returning either the text or the dialog result; UserText holds
 * the entry.
 */
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface ISimpleInputBox
    {
        string UserText { get; }
        string ShowInputDialog(string title, string message, string defaultAnswer);
        DialogResult ReturnDialogResult(string title, string message, string defaultAnswer);
    }
}
