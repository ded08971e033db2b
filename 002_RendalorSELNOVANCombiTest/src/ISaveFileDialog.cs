/*
 * Wraps a save-file dialog with a start directory, title, filter and default extension, and
 * optionally a default file name. The chosen name is read from FileName.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public interface ISaveFileDialog
    {
        string FileName { get; }
        bool SaveFileDialog(string initialDirectory, string title, string filter,
                            string defaultExt);
        bool SaveFileDialog(string initialDirectory, string title, string filter,
                            string defaultExt, string defaultFileName);
    }
}
