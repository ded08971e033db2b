using System;
using System.Text;

namespace AUXControlPlugIn.SendTask
{
    /// <summary>
    /// One command of a send step, stored as the exact text that is sent, terminator included
    /// (e.g. "*CLS\n"). Equals is left as reference equality, so the send form finds the very
    /// instance it edits in its list box.
    /// </summary>
    [Serializable]
    public class Command
    {
        private readonly string text;

        /// <summary>
        /// A null text is kept as an empty string, so ToString and GetHashCode never see null.
        /// </summary>
        public Command(string text)
        {
            this.text = text ?? string.Empty;
        }

        /// <summary>
        /// The text encoded as ASCII, as the receive step decodes it; characters above 127 are
        /// sent as '?'.
        /// </summary>
        public byte[] CmdBytes
        {
            get
            {
                return Encoding.ASCII.GetBytes(text);
            }
        }

        #region Overrides
        public override int GetHashCode()
        {
            return text.GetHashCode();
        }

        /// <summary>
        /// The text as sent, so it may end in its terminator; the send step trims it for its
        /// progress message and log.
        /// </summary>
        public override string ToString()
        {
            return text;
        }
        #endregion
    }
}
