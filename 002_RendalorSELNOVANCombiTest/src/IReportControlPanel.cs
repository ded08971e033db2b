/*
 * Panel that raises requests to view the report database, the latest report or the report options,
 * and can be enabled or disabled as a whole.
 */
using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportControlPanel
    {
        event EventHandler ViewReportDatabase;
        event EventHandler ViewLatestReport;
        event EventHandler ViewReportOptions;

        void PanelState(bool state);
    }
}
