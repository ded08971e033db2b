/*
 * Drives the main window in-process as a user would. WithMainForm installs a Windows Forms
 * synchronization context, builds MainForm over a single aux plug-in instrument and shows it; each
 * test then adds capabilities, points the instrument at the shared device fixture's Ethernet
 * settings and presses toolbar buttons through Click, which pumps the message loop until a
 * condition holds. A Messages object replaces the form's user interaction so dialogs are recorded
 * instead of shown. Plug-in loading is checked against the built output folder found by walking up
 * to the solution file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AUXControlPlugIn;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.SendTask;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI;
using Xunit;
using DelayConfig = AUXControlPlugIn.WaitForDelay.Config;

namespace CombiTest.Tests
{
    /// <summary>
    /// The program's start and main window, driven the way the user drives them (needs a display).
    /// </summary>
    public class MainWindowTests : IClassFixture<DeviceFixture>
    {
        /// <summary>
        /// An xUnit class fixture, created once and shared by every test in this class.
        /// </summary>
        private readonly DeviceFixture device;

        public MainWindowTests(DeviceFixture device)
        {
            this.device = device;
        }

        [Fact]
        public void StartLoadsThePlugInsAndBuildsTheCapabilityTree()
        {
            string folder = Path.Combine(FindRoot(), "out", "PlugIns");

            // Single asserts the plug-in folder yields exactly one top-level capability.
            CapabilityTreeNode root = Program.CreateCapabilityTree(Program.LoadPlugIns(folder)).Single();

            Assert.Equal("Auxiliary Control", root.Name);
            // Each entry reads group name, colon, then its child capabilities in order.
            Assert.Equal(new[] { "Control: Clear, Wait for Time Delay, Wait for Service Request", "Communication: Send, Receive" },
                root.Nodes.Select(n => n.Name + ": " + string.Join(", ", n.Nodes.Select(c => c.Name))));
        }

        [Fact]
        public void DoubleClickAddCreatesTheParentsAndJoinsTheFactories()
        {
            WithMainForm(form =>
            {
                Capability communication = form.instruments[0].Capabilities["Communication"];
                // AddToTestPlan is the double-click path; the second call reuses the parents the
                // first one created.
                form.AddToTestPlan(communication.Capabilities["Send"]);
                form.AddToTestPlan(communication.Capabilities["Receive"]);

                Node aux = form.TestPlan.TestNodes.Single();
                Node[] tasks = aux.TestNodes.Single().TestNodes.ToArray();
                Assert.Equal("Auxiliary Control > Communication > Send, Receive",
                    aux.Name + " > " + aux.TestNodes[0].Name + " > " + string.Join(", ", tasks.Select(n => n.Name)));
                Assert.NotNull(AuxController(aux));
                // Every task reads the same controller object as the instrument node, showing the
                // factories were joined rather than each given its own.
                Assert.All(tasks, task => Assert.Same(AuxController(aux), AuxController(task)));
            });
        }

        [Fact]
        public void PlayRunsThePlanAgainstTheDevice()
        {
            WithMainForm(form =>
            {
                var messages = new Messages();
                form.userInteraction = messages;
                form.AddToTestPlan(form.instruments[0].Capabilities["Communication"].Capabilities["Send"]);
                Node aux = form.TestPlan.TestNodes[0];
                ((AUXControlConfig)aux.Configuration).XmlSettings = device.EthernetSettings;
                ((CommandList)aux.TestNodes[0].TestNodes[0].Configuration).Commands.Add(new Command("*IDN?\n"));

                // Presses Play and waits until Play is enabled again, which the test takes as the
                // run having ended.
                Click(form.runControlToolStrip, () => form.runControlToolStrip.Items[0].Enabled);

                // No recorded message means no error was shown to the user.
                Assert.Null(messages.Shown);
                Assert.Equal(StatusType.Complete, form.runController.Status);
            });
        }

        [Fact]
        public void LoopOfThreeStoresEachPassInItsOwnReport()
        {
            WithMainForm(form =>
            {
                var messages = new Messages();
                form.userInteraction = messages;
                form.AddToTestPlan(form.instruments[0].Capabilities["Communication"].Capabilities["Send"]);
                ((AUXControlConfig)form.TestPlan.TestNodes[0].Configuration).XmlSettings = device.EthernetSettings;
                form.runController.LoopConfiguration = new LoopSettings(LoopMode.Count, 3);
                // Opens the report database afresh on each call, so every count reflects what is
                // stored in the file.
                Func<int> storedReports = () => ReportDatabase.Create(form.facadeTestPlanControl.ReportDatabaseFileName,
                    form.instruments[0].ObjectTypes()).ListItems().Count;
                // The database file may already hold reports from earlier runs, so only the
                // increase is checked.
                int before = storedReports();

                Click(form.runControlToolStrip, () => form.runControlToolStrip.Items[0].Enabled);

                Assert.Null(messages.Shown);
                Assert.Equal(3, form.runController.LoopCounter);
                // Three passes add three reports, one per pass.
                Assert.Equal(before + 3, storedReports());
            });
        }

        [Fact]
        public void PlanAbortedByTheAbortButtonCanStillBeStored()
        {
            WithMainForm(form =>
            {
                form.userInteraction = new Messages();
                form.AddToTestPlan(form.instruments[0].Capabilities["Communication"].Capabilities["Send"]);
                form.AddToTestPlan(form.instruments[0].Capabilities["Control"].Capabilities["Wait for Time Delay"]);
                ((AUXControlConfig)form.TestPlan.TestNodes[0].Configuration).XmlSettings = device.EthernetSettings;
                Node wait = form.TestPlan.TestNodes[0].TestNodes.Single(n => n.Name == "Control").TestNodes[0];
                ((DelayConfig)wait.Configuration).delayTimeSpan = TimeSpan.FromSeconds(20);

                // Starts the run and waits until the delay step reports progress, so the next
                // press hits a running plan.
                Click(form.runControlToolStrip, () => wait.Task.CreateProgressObject().Progress > 0);
                // Presses the fourth toolbar item and waits until Play is enabled again.
                Click(form.runControlToolStrip, () => form.runControlToolStrip.Items[0].Enabled, 3);

                string file = Path.GetTempFileName();
                // The test passes as long as storing the plan after that run does not throw; the
                // temporary file is then removed.
                Catalog.Create(file, form.instruments[0].ObjectTypes()).Store(form.TestPlan);
                File.Delete(file);
            });
        }

        [Fact]
        public void PlayOnAnEmptyPlanShowsTheRefusal()
        {
            WithMainForm(form =>
            {
                var messages = new Messages();
                form.userInteraction = messages;

                // With nothing in the plan, pressing Play ends once a message has been recorded.
                Click(form.runControlToolStrip, () => messages.Shown != null);

                Assert.Equal("Cannot run an empty test plan. You must create a test plan first.", messages.Shown);
            });
        }

        [Fact]
        public void DiagnosticsFromTwoThreadsAreEachShownOnce()
        {
            WithMainForm(form =>
            {
                var display = new TextBoxTaskDiagnosticsDisplay();
                form.Controls.Add(display);
                // Each thread posts one message from outside the window thread.
                var senders = new[] { "first", "second" }.Select(text => new Thread(() =>
                    display.NewMessage(new DiagnosticsMessage(Severity.Debug, text)))).ToArray();
                foreach (Thread sender in senders)
                {
                    sender.Start();
                    // The pause between starts fixes the order in which the two messages are sent.
                    Thread.Sleep(200);
                }

                DateTime end = DateTime.Now.AddSeconds(20);
                // Keeps pumping window messages while either sender is alive, up to 20 seconds.
                while (senders.Any(t => t.IsAlive) && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                // Each message appears once, ending in a newline, so "first\nsecond\n" splits into
                // first, second and an empty string.
                Assert.Equal(new[] { "first", "second", string.Empty }, display.Text.Split('\n'));
            });
        }

        /// <summary>
        /// Reads the AUXController property by reflection; GetProperty returns null when no such
        /// property exists, and GetValue then throws.
        /// </summary>
        private static object AuxController(Node node)
        {
            return node.Task.GetType().GetProperty("AUXController").GetValue(node.Task);
        }

        /// <summary>
        /// Presses Play (or the given button) and keeps the window's messages flowing until the
        /// condition holds.
        /// </summary>
        private static void Click(RunControlToolStrip strip, Func<bool> done, int button = 0)
        {
            // PerformClick raises the click as the user would, on the calling thread.
            strip.Items[button].PerformClick();
            DateTime end = DateTime.Now.AddSeconds(20);
            // A do-while pumps at least once before the condition is first tested.
            do
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            while (!done() && DateTime.Now < end);
            // Checks the condition again, so a timeout fails with this message.
            Assert.True(done(), "The main window did not get there in time.");
        }

        private static void WithMainForm(Action<MainForm> test)
        {
            // The previous context is restored in the finally block, so later tests on the same
            // thread are not left with this one.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                var instruments = new ReadOnlyCollection<Instrument>(new Instrument[] { new PlugInEntry() });
                // The using block disposes the form even when the test throws.
                using (var form = new MainForm(instruments, Program.CreateCapabilityTree(instruments)))
                {
                    form.Show();
                    test(form);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static string FindRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries one folder at a time until the solution file is
            // found.
            while (!File.Exists(Path.Combine(folder, "CombiTest.sln")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            return folder;
        }

        /// <summary>
        /// Records the last message shown and answers every question with Cancel or No, so no
        /// dialog waits for a user.
        /// </summary>
        private sealed class Messages : IUserInteraction
        {
            public string Shown;

            public void DisplayMessage(IUserMessage message) => Shown = message.Message;

            public DialogResult DisplayYesNoCancelQuestion(IUserMessage message) => DialogResult.Cancel;

            public DialogResult DisplayYesNoQuestion(IUserMessage message) => DialogResult.No;
        }
    }
}
