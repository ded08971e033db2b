using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Asks for the name of a file to write, through the WinForms save dialog.
    /// </summary>
    public class SaveFileDialogBox : ISaveFileDialog
    {
        private string fileName = string.Empty;

        /// <summary>
        /// The chosen file; empty until a dialog is confirmed.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        public bool SaveFileDialog(string initialDirectory, string title, string filter, string defaultExt)
        {
            return SaveFileDialog(initialDirectory, title, filter, defaultExt, string.Empty);
        }

        /// <summary>
        /// Shows the dialog; an existing file is only chosen after the dialog's overwrite question.
        /// </summary>
        public bool SaveFileDialog(string initialDirectory, string title, string filter, string defaultExt, string defaultFileName)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = initialDirectory;
                dialog.Title = title;
                dialog.Filter = filter;
                dialog.DefaultExt = defaultExt;
                dialog.AddExtension = true;
                dialog.OverwritePrompt = true;
                dialog.FileName = defaultFileName;

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                fileName = dialog.FileName;
                return true;
            }
        }
    }

    /// <summary>
    /// Asks for an existing file to read, through the WinForms open dialog.
    /// </summary>
    public class OpenFileDialogBox : IOpenFileDialog
    {
        private string fileName = string.Empty;

        /// <summary>
        /// The chosen file; empty until a dialog is confirmed.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        public bool OpenFileDialog(OpenFileDialogSettings settings)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = settings.InitialDirectory;
                dialog.Title = settings.Title;
                dialog.Filter = settings.Filter;
                dialog.FilterIndex = settings.FilterIndex;
                dialog.DefaultExt = settings.DefaultExt;
                dialog.AutoUpgradeEnabled = settings.AutoUpgradeEnabled;
                dialog.AddExtension = settings.AddExtension;
                dialog.ValidateNames = settings.ValidateNames;
                dialog.ShowReadOnly = settings.ShowReadOnly;
                dialog.RestoreDirectory = settings.RestoreDirectory;
                dialog.CheckFileExists = true;

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                fileName = dialog.FileName;
                return true;
            }
        }
    }
}
