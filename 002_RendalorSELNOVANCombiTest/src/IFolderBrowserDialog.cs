/*
 * Wraps a folder picker; the chosen folder is read from SelectedPath afterwards.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IFolderBrowserDialog
    {
        string SelectedPath { get; }
        bool FolderBrowserDialog(string description, bool showNewFolderButton);
    }
}
