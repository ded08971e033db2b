/*
 * Builds the plain text of one report in three optional parts (header, device ids and results),
 * chosen by a ReportExportPropertiesConfiguration. The results part asks each result for its own
 * report text.
 */
using System;
using System.Globalization;
using System.Text;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.ReportExport
{
    /// <summary>
    /// Makes the text of a report: plan, date, result, device ids and the text of each result
    /// from its task factory.
    /// </summary>
    public static class ReportText
    {
        public static string Create(Report report, string reportFolderPath, bool failuresOnly)
        {
            // Without parts every section is included, since the default configuration turns all
            // three on.
            return Create(report, reportFolderPath, failuresOnly, new ReportExportPropertiesConfiguration());
        }

        /// <summary>
        /// With failures only, results other than failed ones are left out. A result whose text
        /// cannot be made shows the reason instead.
        /// </summary>
        public static string Create(Report report, string reportFolderPath, bool failuresOnly,
                                    ReportExportPropertiesConfiguration parts)
        {
            StringBuilder text = new StringBuilder();

            if (parts.IncludeHeader)
            {
                text.AppendLine("Test plan: " + report.PlanName);
                // The fixed pattern and invariant culture keep the date text the same whatever the
                // machine's culture is.
                text.AppendLine("Date: " + report.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                text.AppendLine("Result: " + report.Result);
                text.AppendLine("Run: " + report.Status);
                if (failuresOnly)
                {
                    text.AppendLine("Failures only");
                }
            }

            if (parts.IncludeDeviceIds && report.DeviceIds.Count > 0)
            {
                // Left out when the report has no device ids, even if that part is chosen.
                text.AppendLine("Device ids: " + string.Join(", ", report.DeviceIds));
            }

            if (parts.IncludeResults)
            {
                int number = 0;
                int shown = 0;
                foreach (ResultController result in report.Results)
                {
                    // Counted before the filter, so a result keeps its position number: for Pass,
                    // Fail, Fail with failures only, the text shows Result 2 and Result 3.
                    number++;
                    if (failuresOnly && result.Status != ResultType.Fail)
                    {
                        continue;
                    }

                    shown++;
                    text.AppendLine();
                    // When a title is present, it follows the number after a space, giving for
                    // example "Result 2 Voltage: Fail".
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "Result {0}{1}: {2}", number,
                        string.IsNullOrEmpty(result.Title) ? string.Empty : " " + result.Title, result.Status));
                    text.AppendLine(GenerateResultText(result, reportFolderPath, failuresOnly));
                }

                // When no result is shown, a line says so, worded by whether failures only was
                // asked for.
                if (shown == 0)
                {
                    text.AppendLine();
                    text.AppendLine(failuresOnly ? "No failed results." : "No results.");
                }
            }

            return text.ToString();
        }

        private static string GenerateResultText(ResultController result, string reportFolderPath, bool failuresOnly)
        {
            try
            {
                // Exceptions are caught so that one result that cannot make its text does not stop
                // the whole report or the export.
                return result.GenerateReport(reportFolderPath, failuresOnly);
            }
            catch (Exception ex)
            {
                return "The result's report could not be made: " + ex.Message;
            }
        }
    }
}
