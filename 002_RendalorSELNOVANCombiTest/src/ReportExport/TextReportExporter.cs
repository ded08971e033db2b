using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

namespace Rendalor.SELNOVAN.CombiTest.ReportExport
{
    /// <summary>
    /// Exports the reports' text, all in one file or one file per report.
    /// </summary>
    public class TextReportExporter : ReportExporter
    {
        private const string Separator = "========================================";

        public override string FormatName
        {
            get { return "Text"; }
        }

        public override string FormatDescription
        {
            get { return "Plain text: plan, date, result, device ids and the text of each result."; }
        }

        public override string DefaultFileExtension
        {
            get { return ".txt"; }
        }

        public override IEnumerable<KeyValuePair<string, string>> FileTypes
        {
            get { return new[] { new KeyValuePair<string, string>("Text", ".txt") }; }
        }

        public override bool CanDisplayExportedReport
        {
            get { return true; }
        }

        /// <summary>
        /// Writes the texts, keyed by report name: with SaveAsHeader into the file at the path,
        /// after a header line; with SeparateFiles each into a file named after its report in the
        /// folder at the path. Returns the names of the written files.
        /// </summary>
        public Collection<string> Export(IList<KeyValuePair<string, string>> reportTexts, string exportPath, ExportMethod method)
        {
            Collection<string> files = new Collection<string>();

            if (method == ExportMethod.SeparateFiles)
            {
                foreach (KeyValuePair<string, string> reportText in reportTexts)
                {
                    string fileName = Path.Combine(exportPath, FileNameOf(reportText.Key) + DefaultFileExtension);
                    File.WriteAllText(fileName, reportText.Value);
                    files.Add(fileName);
                }
            }
            else
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "CombiTest reports: {0}, exported {1}",
                    reportTexts.Count, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
                foreach (KeyValuePair<string, string> reportText in reportTexts)
                {
                    text.AppendLine(Separator);
                    text.AppendLine(reportText.Key);
                    text.AppendLine(Separator);
                    text.AppendLine(reportText.Value);
                }
                File.WriteAllText(exportPath, text.ToString());
                files.Add(exportPath);
            }

            return files;
        }

        /// <summary>
        /// The report name with the characters that are not valid in a file name on some system
        /// (such as the colons of its time) replaced.
        /// </summary>
        private static string FileNameOf(string reportName)
        {
            StringBuilder name = new StringBuilder(reportName);
            foreach (char invalid in ":*?\"<>|\\/")
            {
                name.Replace(invalid, '-');
            }
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                name.Replace(invalid, '_');
            }
            return name.ToString();
        }
    }
}
