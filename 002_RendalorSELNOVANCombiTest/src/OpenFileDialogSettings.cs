/*
 * Carries the options a caller wants for a file-open dialog. The constructor turns automatic
 * upgrade, adding extensions and name validation on, and turns the read-only box and directory
 * restore off.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public class OpenFileDialogSettings
    {
        public OpenFileDialogSettings()
        {
            FilterIndex = 0;
            AutoUpgradeEnabled = true;
            AddExtension = true;
            ValidateNames = true;
            ShowReadOnly = false;
            RestoreDirectory = false;
        }

        /// <summary>
        /// The string properties start as null and FilterIndex starts at 0, because the constructor
        /// leaves them unset or sets them so.
        /// </summary>
        public string InitialDirectory { get; set; }
        public string Title { get; set; }
        public string Filter { get; set; }
        public int FilterIndex { get; set; }
        public string DefaultExt { get; set; }
        public bool AutoUpgradeEnabled { get; set; }
        public bool AddExtension { get; set; }
        public bool ValidateNames { get; set; }
        public bool ShowReadOnly { get; set; }
        public bool RestoreDirectory { get; set; }
    }
}
