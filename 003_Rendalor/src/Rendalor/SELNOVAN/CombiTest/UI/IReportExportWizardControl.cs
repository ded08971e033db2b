using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.ReportExport;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Interface form controls to use on the export the test plan report wizard.
    /// </summary>
    public interface IReportExportWizardControl
    {
        /// <summary>
        /// The title of the control for display in the wizard.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Get whether the wizard will allow move to the prior step.
        /// </summary>
        bool CanMoveBack { get; }

        /// <summary>
        /// Get whether the wizard will allow move to the next step.
        /// </summary>
        bool CanMoveNext { get; }

        /// <summary>
        /// Get whether the control can be displayed.  False should be returned if there is no valid information to display.
        /// </summary>
        bool CanShow { get; }

        /// <summary>
        /// Get the error message for the most recent operation failure.
        /// </summary>
        string LastError { get; }

        /// <summary>
        /// Get the control to display on the wizard.
        /// </summary>
        UserControl Control { get; }

        /// <summary>
        /// Get/Set the ReportExportConfiguration object properties.
        /// </summary>
        ReportExportConfiguration Configuration { get; set; }

        /// <summary>
        /// Get whether the control has a border.
        /// </summary>
        bool ShowContainingBorder { get; }

        /// <summary>
        /// Invoke to configure the control based on current property values.
        /// </summary>
        void Configure();
    }
}
