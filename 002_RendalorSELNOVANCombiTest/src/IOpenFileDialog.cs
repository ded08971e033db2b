/*
 * Wraps an open-file dialog driven by a settings object, exposing the chosen file name.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IOpenFileDialog
    {
        string FileName { get; }
        bool OpenFileDialog(OpenFileDialogSettings settings);
    }
}
