using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Shows messages and questions to the user in message boxes owned by one window. Must be
    /// called on the UI thread.
    /// </summary>
    public class UserInteraction : IUserInteraction
    {
        private readonly IWin32Window owner;

        /// <summary>
        /// Creates the user interaction for the given owner window.
        /// </summary>
        /// <param name="owner">The window that owns the message boxes</param>
        public UserInteraction(IWin32Window owner)
        {
            this.owner = owner;
        }

        public void DisplayMessage(IUserMessage message)
        {
            this.Show(message, MessageBoxButtons.OK);
        }

        public DialogResult DisplayYesNoCancelQuestion(IUserMessage message)
        {
            return this.Show(message, MessageBoxButtons.YesNoCancel);
        }

        public DialogResult DisplayYesNoQuestion(IUserMessage message)
        {
            return this.Show(message, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// A UserMessage brings its own icon; any other message is shown without one.
        /// </summary>
        private DialogResult Show(IUserMessage message, MessageBoxButtons buttons)
        {
            UserMessage userMessage = message as UserMessage;
            MessageBoxIcon icon = (userMessage != null) ? userMessage.Icon : MessageBoxIcon.None;

            return MessageBox.Show(this.owner, message.Message, message.Title, buttons, icon);
        }
    }
}
