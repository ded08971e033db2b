/*
 * Drives report exporting. It lists the supported exporters, lets a configuration be adjusted,
 * starts an export that returns a status, and can cancel it. Progress is announced through an
 * event, with the current text in ExportProgressMessage.
 */
using System;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.ReportExport;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportExportHandler
    {
        event EventHandler ExportProgressUpdated;

        bool ExportFailedResultsOnly { get; set; }
        object ExportedReport { get; }
        string ExportProgressMessage { get; }

        ReadOnlyCollection<string> SupportedExporters();
        ReportExportConfiguration UpdateConfiguration(ReportExportConfiguration reportExportConfiguration);
        ReportExportStatus StartExport(ReportExportConfiguration reportExportConfiguration);
        void CancelExport();
    }
}
