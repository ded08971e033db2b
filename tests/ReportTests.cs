/*
 * Stores reports in a `ReportDatabase` file in a per-instance temporary folder and reopens the
 * file to check what persisted. The tests also render reports with `ReportText` and export them
 * through `ReportExportHandler`. `MakeReport` builds closed reports whose results hold
 * `ReceivedDataResult` objects, with the Receive factory type from the plug-in's assembly. A reply
 * containing "BAD" makes its result Fail. The XSL prints "Model=" and the second CSV part, so
 * assertions find each reply by that part. `Dispose` deletes the folder and all it holds.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AUXControlPlugIn;
using AUXControlPlugIn.ReceiveTask;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.ReportExport;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI;
using Xunit;

namespace CombiTest.Tests
{
    /// <summary>
    /// Reports with Receive results, formatted by the CSV to XML/XSL formatter from AuxControl.
    /// </summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Produces text output: "Model=" followed by `Part1` of the root element. For example, the
        /// reply "c,SAVED" gives "Model=SAVED".
        /// </summary>
        private const string Xsl = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
            "<xsl:output method=\"text\"/><xsl:template match=\"/\">Model=<xsl:value-of select=\"*/Part1\"/></xsl:template></xsl:stylesheet>";
        /// <summary>
        /// Looked up by full name in the plug-in's assembly, so it is null if no type has that
        /// name.
        /// </summary>
        private static readonly Type ReceiveFactory = typeof(PlugInEntry).Assembly.GetType("AUXControlPlugIn.TaskFactories.ReceiveTaskFactory");
        /// <summary>
        /// The same collection is passed on every create, reopen and save in these tests.
        /// </summary>
        private static readonly Collection<Type> ObjectTypes = new Collection<Type> { typeof(ReceivedDataResult) };
        /// <summary>
        /// A GUID makes the folder unique for each test instance.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ReportTests " + Guid.NewGuid().ToString("N"));
        private readonly ReportDatabase database;

        static ReportTests()
        {
            // Runs once for the type, before the first test instance is built, and creates and
            // discards a `PlugInEntry`.
            new PlugInEntry();
        }

        public ReportTests()
        {
            Directory.CreateDirectory(folder);
            // Each test starts with an empty database file in its own folder.
            database = ReportDatabase.Create(Path.Combine(folder, ReportDatabase.DefaultFileName), ObjectTypes);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The smallest result the report accepts: it carries the `ReceivedDataResult` and status
        /// that `ResultController` wraps. Its own `GenerateReport` returns null.
        /// </summary>
        private class Received : IResultData
        {
            public object Result { get; set; }
            public ResultType Status { get; set; }
            public string Title { get { return string.Empty; } }
            public Collection<string> DeviceIds { get { return new Collection<string>(); } }
            public ReportFormat ReportFormat { get { return ReportFormat.None; } }
            public void DisplayResult() { }
            public string GenerateReport(string reportFolderPath, bool failuresOnly) { return null; }
        }

        private static Report MakeReport(params string[] replies)
        {
            Thread.Sleep(5);
            var report = new Report(new Plan("Receive plan"));
            foreach (string reply in replies)
            {
                var data = new ReceivedDataResult("Meas", Encoding.ASCII.GetBytes(reply), "CSV List to XML/XSL Transform", Xsl);
                // "x,BAD" gives a Fail result, while "x,GOOD" and every reply without "BAD" give
                // Pass.
                var status = reply.Contains("BAD") ? ResultType.Fail : ResultType.Pass;
                // Every reply adds its own result to the report, in the order given.
                report.Add(new ResultController(ReceiveFactory, new Received { Result = data, Status = status }));
            }
            // The report is closed as Complete before it is returned for storing or rendering.
            report.Close(Rendalor.SELNOVAN.CombiTest.Task.StatusType.Complete);
            return report;
        }

        private ReportDatabase Reopen(string fileName)
        {
            // A separate instance reads the file back, so assertions see what was written rather
            // than the in-memory database.
            return ReportDatabase.Create(fileName, ObjectTypes);
        }

        [Fact]
        public void StoredReportIsReloadedWithItsReceiveResult()
        {
            Report report = MakeReport("Rendalor,MT8860C,7.32");
            database.Store(report);

            ReportDatabase reloaded = Reopen(database.FileName);
            // `ListItems` is keyed by report name and gives each report's overall result.
            Assert.Equal(ResultType.Pass, reloaded.ListItems()[report.Name].Result);
            var result = (ReceivedDataResult)reloaded.Item(report.Name).Results.Single().Result;
            Assert.Equal("Rendalor,MT8860C,7.32", Encoding.ASCII.GetString(result.ReceivedData));
        }

        [Fact]
        public void ReportTextHasPlanResultAndTheFormattersOutput()
        {
            database.Store(MakeReport("Rendalor,MT8860C,7.32"));
            // The single stored report, read back from the file before it is rendered.
            Report report = Reopen(database.FileName).Item(database.ListItems().Keys.Single());

            string text = ReportText.Create(report, folder, false);
            Assert.Contains("Test plan: Receive plan", text);
            Assert.Contains("Model=MT8860C", text);
        }

        [Fact]
        public void DeletedReportIsGone()
        {
            Report first = MakeReport("a,b");
            Report second = MakeReport("c,d");
            database.Store(first);
            database.Store(second);
            // Deleting by name must leave only the second report in the file.
            database.Delete(first.Name);

            Assert.Equal(new[] { second.Name }, Reopen(database.FileName).ListItems().Keys);
        }

        [Fact]
        public void SelectionIsSavedIntoANewDatabase()
        {
            Report first = MakeReport("a,b");
            Report second = MakeReport("c,SAVED");
            database.Store(first);
            database.Store(second);
            string newFile = Path.Combine(folder, "Saved.crd");

            ReportDatabase.SaveReports(database, new Collection<string> { second.Name }, newFile, ObjectTypes);

            ReportDatabase saved = Reopen(newFile);
            Assert.Equal(new[] { second.Name }, saved.ListItems().Keys);
            Assert.Contains("Model=SAVED", ReportText.Create(saved.Item(second.Name), folder, false));
            Assert.Equal(2, database.ListItems().Count);
        }

        [Fact]
        public void ExportWritesOneFileOrSeparateFiles()
        {
            Report first = MakeReport("x,FIRST");
            Report second = MakeReport("x,SECOND");
            database.Store(first);
            database.Store(second);
            var handler = new ReportExportHandler(database, new Collection<string> { first.Name, second.Name }, folder);
            // The handler fills in its defaults first; the test then overrides only the exporter
            // type, path and method.
            ReportExportConfiguration configuration = handler.UpdateConfiguration(new ReportExportConfiguration());
            configuration.ExportType = typeof(TextReportExporter);

            configuration.ExportPath = Path.Combine(folder, "all.txt");
            // `SaveAsHeader` puts both reports into the single file at `ExportPath`.
            configuration.ExportMethod = ExportMethod.SaveAsHeader;
            Assert.Equal(ReportExportStatus.Complete, handler.StartExport(configuration));
            string all = File.ReadAllText(configuration.ExportPath);
            Assert.Contains("Model=FIRST", all);
            Assert.Contains("Model=SECOND", all);

            string separate = Directory.CreateDirectory(Path.Combine(folder, "separate")).FullName;
            configuration.ExportPath = separate;
            // `SeparateFiles` treats `ExportPath` as a folder and writes one file per report, two
            // here.
            configuration.ExportMethod = ExportMethod.SeparateFiles;
            Assert.Equal(ReportExportStatus.Complete, handler.StartExport(configuration));
            string[] files = Directory.GetFiles(separate);
            Assert.Equal(2, files.Length);
            Assert.Single(files, file => File.ReadAllText(file).Contains("Model=FIRST"));
            Assert.Single(files, file => File.ReadAllText(file).Contains("Model=SECOND"));
        }

        [Fact]
        public void ExportSettingsGivenAnotherObjectHaveNothingToShowOrReturn()
        {
            var settings = new ReportExportSettings(new ReportExportPropertiesConfiguration());
            Assert.NotNull(settings.UserControl);

            // Assigning an object that isn't a configuration clears both the control and the
            // settings.
            settings.Settings = "not a configuration";

            Assert.Null(settings.UserControl);
            Assert.Null(settings.Settings);
        }

        [Fact]
        public void FailuresOnlyLeavesPassedResultsOut()
        {
            Report report = MakeReport("x,GOOD", "x,BAD");

            string all = ReportText.Create(report, folder, false);
            // With `failuresOnly` true, the Pass result from "x,GOOD" is left out and only the
            // Fail result remains.
            string failures = ReportText.Create(report, folder, true);

            Assert.Contains("Model=GOOD", all);
            Assert.Contains("Model=BAD", all);
            Assert.DoesNotContain("Model=GOOD", failures);
            Assert.Contains("Model=BAD", failures);
        }
    }
}
