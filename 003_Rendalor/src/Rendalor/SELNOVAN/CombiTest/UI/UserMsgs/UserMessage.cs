/*
 * Holds a message box's title, text, icon and buttons as a serializable value, and exposes the
 * text through IUserMessage.Message. Setting Title also sets Hash to a hash of the title with
 * spaces removed and letters lowercased, so titles that differ only in case or spacing share a
 * hash.
 */
using System;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI.UserMsgs
{
    [Serializable]
    public class UserMessage : IUserMessage
    {
        private int hash;
        private string title;
        private string text;
        private MessageBoxIcon icon;
        private MessageBoxButtons buttons;

        public UserMessage()
        {
            buttons = MessageBoxButtons.OK;
            icon = MessageBoxIcon.Asterisk;
        }

        /// <summary>
        /// The fields are assigned directly, so Hash stays 0, and buttons and icon keep their enum
        /// defaults instead of OK and Asterisk.
        /// </summary>
        public UserMessage(string title,string text)
        {
            this.title = title;
            this.text = text;
        }

        public Int32 Hash
        {
            get 
            {
                return hash; 
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            // The title is stored before the hash is computed, so assigning null stores null and
            // then throws.
            set
            {
                title = value;
                hash = GetHashCode(value);
            }
        }

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }

        /// <summary>
        /// The body shown to the user is the Text.
        /// </summary>
        string IUserMessage.Message
        {
            get
            {
                return text;
            }
        }

        public MessageBoxIcon Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        public MessageBoxButtons Buttons
        {
            get
            {
                return buttons;
            }

            set
            {
                buttons = value;
            }
        }

        static public Int32 GetHashCode(string title)
        {
            // For example, "Run Failed" and "runfailed" both become "runfailed" before hashing;
            // the lowercasing follows the current culture.
            return title.Replace(" ", string.Empty).ToLower().GetHashCode();
        }
    }
}
