using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Rendalor.SELNOVAN.CombiTest.UI.UserMsgs
{
    /// <summary>
    /// Displays user messages from a prepopulated list of UserMessage objects and their formats
    /// </summary>
    public class UserMessages
    {
        private readonly MessageBoxOptions options;
        private Dictionary<int, UserMessage> messages;

        /// <summary>
        /// Initializes a new instance of the UserMessages class
        /// </summary>
        /// <param name="fileName">The name of the xml file containing UserMessage entries</param>
        /// <param name="options">Indication of UI specific options to use</param>
        public UserMessages(string fileName, MessageBoxOptions options)
        {
            this.options = options;
            this.LoadMessages(fileName);
        }

        /// <summary>
        /// Display a message to the user by matching a string (title) to an index key
        /// </summary>
        /// <param name="title">Title to identify the message to display</param>
        /// <returns>The DialogResult generated.</returns>
        public DialogResult DisplayMessage(string title)
        {
            // Messages are keyed by a hash of the title, so two titles with the same hash cannot
            // both be looked up, and an unknown title throws instead of showing nothing.
            int hashVal = UserMessage.GetHashCode(title);
            if (this.messages.ContainsKey(hashVal))
            {
                UserMessage message = this.messages[hashVal];
                return MessageBox.Show(message.Text, message.Title, message.Buttons, message.Icon, MessageBoxDefaultButton.Button1, this.options);
            }
            else
            {
                throw new InvalidOperationException("Unknown reference id message");
            }
        }

        /// <summary>
        /// Display a message to the user using parameters and substituting a new title 
        /// if for whatever reason the calling routine doesn't have it exported
        /// </summary>
        /// <param name="title">Title to identify the message to display</param>
        /// <param name="newTitle">The title to use for the message box</param>
        /// <param name="parameters">parameters to deliver to the message</param>
        /// <returns>Whether ok or cancel was selected (value depends on message type).</returns>
        public DialogResult DisplayMessageWithNewTitle(string title, string newTitle, params string[] parameters)
        {
            int hashVal = UserMessage.GetHashCode(title);
            if (this.messages.ContainsKey(hashVal))
            {
                UserMessage message = this.messages[hashVal];
                // Message text is a composite format string; placeholders such as {0} take the
                // parameters in order, and a placeholder beyond the given count makes Format
                // throw.
                return MessageBox.Show(string.Format(CultureInfo.CurrentCulture, message.Text, parameters), newTitle, message.Buttons, message.Icon, MessageBoxDefaultButton.Button1, this.options);
            }
            else
            {
                throw new InvalidOperationException("Unknown reference id message");
            }
        }

        /// <summary>
        /// Display a message to the user using parameters
        /// </summary>
        /// <param name="title">Title to identify the message to display</param>
        /// <param name="parameters">parameters to substitute into the message string</param>
        /// <returns>Whether ok or cancel was selected (value depends on message type).</returns>
        public DialogResult DisplayMessage(string title, params string[] parameters)
        {
            // Uses the lookup title as the box title too.
            return this.DisplayMessageWithNewTitle(title, title, parameters);
        }

        /// <summary>
        /// Load the xml file that is used to lookup messages
        /// </summary>
        /// <param name="fileName">the xml file containing user messages to display</param>
        private void LoadMessages(string fileName)
        {
            // The file is resolved against the application base folder, not the working directory,
            // so a relative name works regardless of launch folder.
            fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

            if (File.Exists(fileName))
            {
                try
                {
                    using (TextReader tr = new StreamReader(fileName))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Collection<UserMessage>));
                        var msgs = serializer.Deserialize(tr) as Collection <UserMessage>;
                        tr.Close();
                        // ToDictionary throws on two entries with the same hash, so every title in
                        // the file must hash uniquely.
                        this.messages = msgs.ToDictionary(m => m.Hash);
                    }
                }
                catch (SerializationException err)
                {
                    throw new InvalidOperationException("Unable to load the error messages xml file.", err);
                }
            }
            else
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The xml file '{0}' containing the error messages is missing.", fileName));
            }
        }
    }
}
