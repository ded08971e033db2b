/*
 * Exports or loads a selection of reports from a report database, optionally limited to failures.
 * It can write into a folder or work through a prepared export configuration. The exposed export
 * handler does the exporting. Progress text, completion and cancellation come from the helper
 * contract.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.ReportExport;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseExportReports : IReportDatabaseHelper
    {
        IReportExportHandler ReportExportHandler { get; }

        void ExportReports(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports,
                           string folderName, bool failuresOnly);
        void ExportReports(ReportExportConfiguration reportExportConfiguration);
        void LoadReports(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports,
                         bool failuresOnly, Dictionary<string, ReportExporter> reportExporters);
        /// <summary>
        /// Same as the overload above, plus a flag and a program path for post-processing the
        /// results.
        /// </summary>
        void LoadReports(IReportDatabase database, ReadOnlyCollection<ReportProperties> reports,
                         bool failuresOnly, Dictionary<string, ReportExporter> reportExporters,
                         bool postProcessResults, string resultsPostProcessingProgramPath);
    }
}
