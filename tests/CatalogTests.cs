using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AUXControlPlugIn;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.ReceiveTask;
using AUXControlPlugIn.SendTask;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI;
using Xunit;

namespace CombiTest.Tests
{
    /// <summary>
    /// J11 and J13 through the main window's facade: its dialogs are stand-ins that answer as a
    /// user would, and "restarting the program" is a second main window over the same file.
    /// </summary>
    public class PlanCatalogTests : IClassFixture<DeviceFixture>, IDisposable
    {
        private readonly DeviceFixture device;
        /// <summary>
        /// Each test gets its own instance and so its own folder; Dispose removes it with
        /// everything the test saved into it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CatalogTests-" + Guid.NewGuid().ToString("N"));
        private readonly List<MainForm> forms = new List<MainForm>();
        /// <summary>
        /// One Answers serves every main window a test starts, so a second window sees the queues
        /// and file the first one left.
        /// </summary>
        private readonly Answers answers = new Answers();

        public PlanCatalogTests(DeviceFixture device)
        {
            this.device = device;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The forms are disposed before their folder is deleted.
            forms.ForEach(f => f.Dispose());
            Directory.Delete(folder, true);
        }

        private string Bench => Path.Combine(folder, "Bench.ctc");

        [Fact]
        public void PlanOfAuxNodesSavedOnceRunsTheSameWhenOpenedAfterARestart()
        {
            var (form, facade) = Start(new PlugInEntry());
            facade.NewCatalog();
            BuildAuxPlan(form);
            Report before = Run(form.TestPlan);

            // The save asks for a name once; with no name queued, Dequeue on the empty queue would
            // throw and fail the save.
            answers.Names.Enqueue("Bench");
            Assert.True(facade.SaveTestPlan());
            Assert.Equal("Bench", form.TestPlan.Name);
            Assert.False(form.TestPlan.DirtyNotSaved);
            Assert.True(facade.SaveTestPlan()); // the name is asked only the first time
            // The first save took the only queued name, so a second ask would have thrown.
            Assert.Empty(answers.Names);

            // Start keeps answers.File once set, so the restarted window saves and opens in Bench
            // as well.
            var (restarted, restartedFacade) = Start(new PlugInEntry());
            answers.Open = "Bench";
            Assert.True(restartedFacade.OpenTestPlanFromFile(Bench));

            Plan reopened = restarted.TestPlan;
            Assert.NotSame(form.TestPlan, reopened);
            Assert.Equal(Texts(form.TestPlan), Texts(reopened));
            Report after = Run(reopened);
            // The single expected result is pinned first so that two empty reports cannot pass the
            // comparison below.
            Assert.Equal(new[] { "Information BENCH-1" }, Results(before));
            Assert.Equal(Results(before), Results(after));
            Assert.Equal(before.Result, after.Result);
        }

        [Fact]
        public void EditedPropertiesAreStoredWithThePlan()
        {
            var (form, facade) = Start(new PlugInEntry());
            facade.NewCatalog();
            answers.Names.Enqueue("Bench");
            facade.SaveTestPlan();

            facade.ShowTestPlanProperties();
            Assert.True(form.TestPlan.DirtyNotSaved);
            // No name is queued, because the plan already has one.
            facade.SaveTestPlan();

            // A fresh catalog reads the file, so this checks what was written and not the open
            // plan.
            Properties stored = Catalog.Create(Bench, new Collection<Type>()).ListItems()["Bench"];
            Assert.Equal(new[] { "Bench Tester", "Echo check" }, new[] { stored.Author, stored.Description });
        }

        [Fact]
        public void PlanDeletedInTheCatalogViewerIsGoneFromTheFile()
        {
            var (form, facade) = Start(new PlugInEntry());
            facade.NewCatalog();
            answers.Names.Enqueue("Bench");
            facade.SaveTestPlan();
            // No question is queued: the plan was just saved, and a question here would dequeue
            // from an empty queue and throw.
            facade.NewTestPlan();
            answers.Names.Enqueue("Second");
            facade.SaveTestPlan();

            // The viewer lists the plans first, then deletes this one.
            answers.Delete = "Second";
            facade.ViewCatalog();

            Assert.Equal(new[] { "Bench" }, Catalog.Create(Bench, new Collection<Type>()).ListItems().Keys);
        }

        [Fact]
        public void NewCatalogThenTheOldOneOpenedAgain()
        {
            var (form, facade) = Start(new PlugInEntry());
            facade.NewCatalog();
            answers.Names.Enqueue("Bench");
            facade.SaveTestPlan();

            // Counting starts here, so only the second NewCatalog and the OpenCatalog below make
            // up the 2.
            int updates = 0;
            facade.UpdateCatalogFile += (s, e) => updates++;

            answers.File = Path.Combine(folder, "Other.ctc");
            facade.NewCatalog();
            Assert.Equal(answers.File, facade.TestPlanCatalogFileName);
            facade.ViewCatalog();
            Assert.Empty(answers.Listed);

            answers.File = Bench;
            facade.OpenCatalog();
            Assert.Equal(Bench, facade.TestPlanCatalogFileName);
            facade.ViewCatalog();
            Assert.Equal(new[] { "Bench" }, answers.Listed);
            Assert.Equal(2, updates);
        }

        [Fact]
        public void ClearEmptiesThePlanAndNewAsksToSaveTheChangedPlan()
        {
            var (form, facade) = Start(new PlugInEntry());
            facade.NewCatalog();
            BuildAuxPlan(form);
            Plan plan = form.TestPlan;

            facade.ClearTestPlan();
            Assert.Empty(plan.TestNodes);
            Assert.True(plan.DirtyNotSaved);

            // Cancel must leave the changed plan in the window.
            answers.Questions.Enqueue(DialogResult.Cancel);
            facade.NewTestPlan();
            Assert.Same(plan, form.TestPlan);

            // Yes saves the old plan, which has no name yet and so takes "Cleared"; the new plan
            // gets the default name.
            answers.Questions.Enqueue(DialogResult.Yes);
            answers.Names.Enqueue("Cleared");
            facade.NewTestPlan();
            Assert.NotSame(plan, form.TestPlan);
            Assert.Equal("Test Plan", form.TestPlan.Name);
            Assert.True(Catalog.Create(Bench, new Collection<Type>()).Contains("Cleared"));
            // One question for each NewTestPlan, both on the changed plan.
            Assert.Equal(2, answers.Asked.Count);
            Assert.Empty(answers.Questions);
        }

        [Fact]
        public void AboutListsTheAuxPlugInAndTheHelpMenuItsManual()
        {
            var (form, facade) = Start(new PlugInEntry(), new TestInstrument { HelpFileName = "Manual.pdf" });

            facade.ShowAbout();

            PlugInInfo aux = answers.About.First();
            Assert.Equal(new object[] { "Auxiliary Control", "MX880004A", "1.1" }, new object[] { aux.Name, aux.PartNumber, aux.Version.ToString() });
            var manuals = (HelpToolStripMenuItem)form.helpMenu.DropDownItems[0];
            Assert.Equal(new[] { "Auxiliary Control" }, manuals.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal("&About...", form.helpMenu.DropDownItems[2].Text);
        }

        private (MainForm, FacadeTestPlanControl) Start(params Instrument[] plugIns)
        {
            var instruments = new ReadOnlyCollection<Instrument>(plugIns);
            var form = new MainForm(instruments, Program.CreateCapabilityTree(instruments));
            forms.Add(form);
            form.userInteraction = answers;
            // Set only once, so a later Start in the same test keeps a file an earlier step chose.
            if (answers.File == null)
            {
                answers.File = Bench;
            }
            // The one Answers object stands in for all six dialogs the facade uses.
            return (form, new FacadeTestPlanControl(form, answers, answers, answers, answers, answers, answers));
        }

        /// <summary>
        /// Auxiliary Control (to the device stand-in) > Communication > Send "BENCH-1", Receive
        /// kept for the report, added the way a double-click adds them.
        /// </summary>
        private void BuildAuxPlan(MainForm form)
        {
            // Index 0 is the AUX plug-in because Start was given only it.
            Instrument aux = form.instruments[0];
            Capability communication = aux.Capabilities["Communication"];
            form.AddToTestPlan(communication.Capabilities["Send"]);
            form.AddToTestPlan(communication.Capabilities["Receive"]);

            // AddToTestPlan created the instrument and Communication parents; Send is child 0 and
            // Receive child 1 because they were added in that order.
            Node auxNode = form.TestPlan.TestNodes[0];
            Configure<AUXControlConfig>(auxNode, c => c.XmlSettings = device.EthernetSettings);
            Node communicationNode = auxNode.TestNodes[0];
            Configure<CommandList>(communicationNode.TestNodes[0], c => c.Commands.Add(new Command("BENCH-1\n")));
            Configure<ReceiveConfig>(communicationNode.TestNodes[1], c => { c.Name = "Reply"; c.SaveToReport = true; });
        }

        private static void Configure<T>(Node node, Action<T> edit)
        {
            // Throws if the node holds another configuration type.
            var config = (T)node.Configuration;
            edit(config);
            // The edited object is handed back through the task's configure object, and the test
            // fails if it is refused.
            Assert.True(node.Task.CreateConfigureObject().SetConfig(config));
        }

        private static Report Run(Plan plan)
        {
            var controller = new RunController(plan);
            var finished = new ManualResetEvent(false);
            // Subscribed before the run starts so a fast run cannot finish unseen.
            controller.Finished += (s, e) => finished.Set();
            var report = new Report(plan);
            controller.CreateRunner(null, report).Run(1);
            Assert.True(finished.WaitOne(TimeSpan.FromSeconds(20)), "The run did not finish.");
            controller.FinalizeTestPlan();
            return report;
        }

        private static string[] Results(Report report)
        {
            // Status joined with the report text, so both must match between runs.
            return report.Results.Select(r => r.Status + " " + r.GenerateReport(string.Empty, false)).ToArray();
        }

        private static IEnumerable<string> Texts(Node node)
        {
            // Pre-order list of the node and all descendants, so a changed name or tree shape
            // shows up in the comparison.
            return new[] { node.ToString() }.Concat(node.TestNodes.SelectMany(Texts));
        }

        /// <summary>
        /// The user: answers the name, file and save questions from its queues, edits the
        /// properties, and in the catalog viewer deletes or opens the plan it is told to.
        /// </summary>
        private sealed class Answers : IUserInteraction, ISimpleInputBox, ITestPlanCatalogViewer, ITestPlanPropertiesViewer,
            ISaveFileDialog, IOpenFileDialog, IAboutPlugInsList
        {
            public readonly Queue<string> Names = new Queue<string>();
            public readonly Queue<DialogResult> Questions = new Queue<DialogResult>();
            public readonly List<string> Asked = new List<string>();
            public string File;
            public string Open;
            public string Delete;
            public string[] Listed;
            public ReadOnlyCollection<PlugInInfo> About;
            private Plan loaded;

            public event EventHandler CreateNewTestPlanCatalog;
            public event EventHandler OpenTestPlanCatalog;

            /// <summary>
            /// Any plain message fails the test with the message text.
            /// </summary>
            public void DisplayMessage(IUserMessage message) => throw new InvalidOperationException(message.Message);

            public DialogResult DisplayYesNoCancelQuestion(IUserMessage message)
            {
                Asked.Add(message.Message);
                // Dequeue throws on an empty queue, so a question nobody queued an answer for
                // fails the test.
                return Questions.Dequeue();
            }

            public DialogResult DisplayYesNoQuestion(IUserMessage message) => DisplayYesNoCancelQuestion(message);

            public string UserText { get; private set; }

            public string ShowInputDialog(string title, string message, string defaultAnswer) => UserText = Names.Dequeue();

            public DialogResult ReturnDialogResult(string title, string message, string defaultAnswer) => throw new NotSupportedException();

            public ICatalog<Plan, Properties> SelectedCatalog { get; set; }

            public Plan LoadedTestPlan => loaded;

            public bool ShowCatalog(ICatalog<Plan, Properties> catalog)
            {
                SelectedCatalog = catalog;
                // Taken before the delete, so the list still holds the deleted plan.
                Listed = catalog.ListItems().Keys.ToArray();
                if (Delete != null)
                {
                    catalog.Delete(Delete);
                }
                // Stays null when Open is unset, and ShowCatalog then returns false.
                loaded = Open != null ? catalog.Item(Open) : null;
                return loaded != null;
            }

            public bool ShowProperties(IProperties properties)
            {
                properties.Author = "Bench Tester";
                properties.Description = "Echo check";
                return true;
            }

            public string FileName => File;

            public bool SaveFileDialog(string initialDirectory, string title, string filter, string defaultExt) => true;

            public bool SaveFileDialog(string initialDirectory, string title, string filter, string defaultExt, string defaultFileName) => true;

            public bool OpenFileDialog(OpenFileDialogSettings settings) => true;

            public void ShowAboutDialog(ReadOnlyCollection<PlugInInfo> plugInInfoList) => About = plugInInfoList;
        }
    }
}
