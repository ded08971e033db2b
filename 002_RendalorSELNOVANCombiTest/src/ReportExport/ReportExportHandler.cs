/*
 * Turns named reports of a report database into text with ReportText and writes them through the
 * chosen exporter, keeping the written text and the latest progress message for the caller.
 * StartExport reads the reports in name order, then writes them all at once. CancelExport only
 * sets a flag, which the read loop checks before each report. Every step passes its message
 * through UpdateProgress, which stores it and raises ExportProgressUpdated on the thread running
 * StartExport.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.ReportExport
{
    /// <summary>
    /// Exports named reports of a report database with the exporter the configuration chose,
    /// reporting progress as it goes. StartExport may run on any thread; CancelExport stops it
    /// before the next report.
    /// </summary>
    public class ReportExportHandler : IReportExportHandler
    {
        private readonly IReportDatabase database;
        private readonly Collection<string> reportNames;
        private readonly string reportFolderPath;
        private readonly Dictionary<string, ReportExporter> exporters = new Dictionary<string, ReportExporter>();
        /// <summary>
        /// Volatile because CancelExport may set it from another thread while the loop in
        /// StartExport reads it.
        /// </summary>
        private volatile bool cancelled;
        private string exportProgressMessage = string.Empty;
        private object exportedReport;

        public ReportExportHandler(IReportDatabase database, Collection<string> reportNames, string reportFolderPath)
        {
            this.database = database;
            this.reportNames = reportNames;
            this.reportFolderPath = reportFolderPath;

            // The text exporter is the only one registered, so SupportedExporters returns just its
            // format name, "Text".
            ReportExporter textExporter = new TextReportExporter();
            exporters.Add(textExporter.FormatName, textExporter);
        }

        public event EventHandler ExportProgressUpdated;

        public bool ExportFailedResultsOnly { get; set; }

        /// <summary>
        /// The text of the files the last export wrote.
        /// </summary>
        public object ExportedReport
        {
            get { return exportedReport; }
        }

        public string ExportProgressMessage
        {
            get { return exportProgressMessage; }
        }

        public ReadOnlyCollection<string> SupportedExporters()
        {
            return new ReadOnlyCollection<string>(exporters.Keys.ToList());
        }

        /// <summary>
        /// Adds the exporters to choose from to the configuration.
        /// </summary>
        public ReportExportConfiguration UpdateConfiguration(ReportExportConfiguration reportExportConfiguration)
        {
            foreach (KeyValuePair<string, ReportExporter> exporter in exporters)
            {
                // The indexer replaces an entry with the same key, so calling this twice on one
                // configuration adds no duplicates.
                reportExportConfiguration.ExportTypes[exporter.Key] = exporter.Value;
            }
            return reportExportConfiguration;
        }

        /// <summary>
        /// The parts of each report come from the ReportExportPropertiesConfiguration of the
        /// configuration's settings pages (all parts when there is none). A failure is given as
        /// the progress message.
        /// </summary>
        public ReportExportStatus StartExport(ReportExportConfiguration reportExportConfiguration)
        {
            // Reset so that a cancel or a text from an earlier export does not carry into this
            // one.
            cancelled = false;
            exportedReport = null;

            try
            {
                // The exporter is the one whose runtime type equals ExportType. If none is found,
                // or it is not a TextReportExporter, the code ends in the catch below with status
                // Failed.
                TextReportExporter exporter = reportExportConfiguration.ExportTypes.Values
                    .FirstOrDefault(value => value.GetType() == reportExportConfiguration.ExportType) as TextReportExporter;
                if (exporter == null)
                {
                    throw new InvalidOperationException("The chosen report format cannot be exported.");
                }

                // The first settings page whose Settings is a ReportExportPropertiesConfiguration
                // decides the parts; with no such page, every part is included.
                ReportExportPropertiesConfiguration parts = reportExportConfiguration.ExportSettings.Values
                    .Select(settings => settings.Settings as ReportExportPropertiesConfiguration)
                    .FirstOrDefault(settings => settings != null) ?? new ReportExportPropertiesConfiguration();

                List<KeyValuePair<string, string>> reportTexts = new List<KeyValuePair<string, string>>();
                for (int index = 0; index < reportNames.Count; index++)
                {
                    // Cancellation is only seen here, so once the last report has been read the
                    // write goes ahead.
                    if (cancelled)
                    {
                        UpdateProgress("The export was cancelled.");
                        return ReportExportStatus.Cancelled;
                    }

                    UpdateProgress(string.Format(CultureInfo.CurrentCulture, "Reading report {0} of {1}: {2}",
                        index + 1, reportNames.Count, reportNames[index]));
                    Report report = database.Item(reportNames[index]);
                    // A name for which the database returns no report is skipped: with three names
                    // and one missing, two texts are written and the final message says 2 reports.
                    if (report != null)
                    {
                        reportTexts.Add(new KeyValuePair<string, string>(report.Name,
                            ReportText.Create(report, reportFolderPath, ExportFailedResultsOnly, parts)));
                    }
                }

                UpdateProgress("Writing " + reportExportConfiguration.ExportPath);
                Collection<string> files = exporter.Export(reportTexts, reportExportConfiguration.ExportPath,
                                                           reportExportConfiguration.ExportMethod);
                // The files are read back and joined with newlines, so with SeparateFiles,
                // ExportedReport holds every report text one after the other.
                exportedReport = string.Join(Environment.NewLine, files.Select(file => File.ReadAllText(file)));

                UpdateProgress(string.Format(CultureInfo.CurrentCulture, "Exported {0} reports into {1} file(s).",
                    reportTexts.Count, files.Count));
                return ReportExportStatus.Complete;
            }
            catch (Exception ex)
            {
                // Any exception from reading, formatting or writing becomes status Failed, with
                // its message as the progress message.
                UpdateProgress("The export failed: " + ex.Message);
                return ReportExportStatus.Failed;
            }
        }

        public void CancelExport()
        {
            cancelled = true;
        }

        private void UpdateProgress(string message)
        {
            exportProgressMessage = message;
            // Copied to a local first, so a handler removed on another thread between the check
            // and the call cannot cause a call on null.
            EventHandler handler = ExportProgressUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
