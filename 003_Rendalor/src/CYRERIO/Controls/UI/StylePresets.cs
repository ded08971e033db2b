/*
 * Names the preset visual styles, with a Custom option.
 */
using System.Windows.Forms;


namespace CYRERIO.Controls.UI
{
    public enum StylePresets
    {
        MacOSX, Firefox, IE7, Custom
    }
}
