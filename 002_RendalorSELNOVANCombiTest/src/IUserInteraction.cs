/*
 * Shows user messages and asks yes/no or yes/no/cancel questions, returning the dialog result.
 */
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IUserInteraction
    {
        void DisplayMessage(IUserMessage message);
        DialogResult DisplayYesNoCancelQuestion(IUserMessage message);
        DialogResult DisplayYesNoQuestion(IUserMessage message);
    }
}
