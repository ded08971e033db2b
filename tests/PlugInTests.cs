/*
 * Runs the Auxiliary Control plug-in end to end and checks its task forms. Each test builds a tree
 * under the `aux` node that the constructor creates. `Add` converts a capability from
 * `PlugInEntry` and inserts it. `Configure` edits the node's configuration and pushes it through
 * the task's configure object. `Run` executes the plan once and collects diagnostics, errors,
 * progress, statuses and abort signals into a `RunResult`. The aux node gets
 * `DeviceFixture.EthernetSettings`, so every run connects with the fixture's settings. Form tests
 * use `Drive`, which shows a dialog modally and plays queued edit steps from a WinForms timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AUXControlPlugIn;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.ReceiveTask;
using AUXControlPlugIn.SendTask;
using AUXControlPlugIn.WaitForDelay;
using AUXControlPlugIn.WaitForSRQTask;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers;
using Xunit;
using DelayConfig = AUXControlPlugIn.WaitForDelay.Config;
using StatusType = Rendalor.SELNOVAN.CombiTest.Task.StatusType;
using SrqConfig = AUXControlPlugIn.WaitForSRQTask.Config;

namespace CombiTest.Tests
{
    /// <summary>
    /// The Auxiliary Control plug-in against the device stand-in: the PlugInEntry instrument's
    /// capabilities made into nodes by the CapabilityConverter, configured through each task's
    /// IConfigure and run by a RunController.
    /// </summary>
    public class PlugInTests : IClassFixture<DeviceFixture>, IDisposable
    {
        /// <summary>
        /// Sent as a command and expected back unchanged as the received reply. Its four
        /// comma-separated parts feed the Splitter verifications and the XSL format.
        /// </summary>
        private const string Idn = "Rendalor,MT8852B,6k00000000,1.6";
        /// <summary>
        /// Provider names must match the names the plug-in knows; unknown names lead to the errors
        /// checked in `UnknownVerifierOrFormatterNameIsAnError`.
        /// </summary>
        private const string Splitter = "Splitter with various comparers";
        private const string Csv = "CSV List to XML/XSL Transform";
        /// <summary>
        /// The formatter exposes the reply's parts as `Part0`, `Part1` and so on. Traced with
        /// `Idn`, the output is the bold first part, a space, the second part, then "v" and the
        /// fourth part; the third part is left out.
        /// </summary>
        private const string Xsl =
            "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
            "<xsl:template match='/*'><b><xsl:value-of select='Part0'/></b><xsl:text> </xsl:text><xsl:value-of select='Part1'/> v<xsl:value-of select='Part3'/></xsl:template>" +
            "</xsl:stylesheet>";
        /// <summary>
        /// Bounds the waits for `Finished` and `Aborted`, so a hung run fails the test instead of
        /// blocking it forever.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own entry,
        /// plan, controller and aux node.
        /// </summary>
        private readonly PlugInEntry entry = new PlugInEntry();
        private readonly Plan plan = new Plan("aux plan");
        private readonly RunController controller;
        private readonly Node aux;

        public PlugInTests(DeviceFixture device)
        {
            // The controller is bound to the plan before any node exists; `Run` later creates a
            // runner from it for the finished tree.
            controller = new RunController(plan);
            // The instrument capability itself becomes the plan's first node; the Communication
            // and Control group nodes are added beneath it.
            aux = Add(entry, plan);
            Configure<AUXControlConfig>(aux, c => c.XmlSettings = device.EthernetSettings);
        }

        public void Dispose()
        {
            // `Runner` stays null when a test never calls `Run`, as the form tests don't, and then
            // there is nothing to finalize.
            if (controller.Runner != null)
            {
                controller.FinalizeTestPlan();
            }
        }

        [Fact]
        public void AuxiliaryControlOpensTheConnectionAndFinalizingClosesIt()
        {
            Assert.Equal("Ethernet (TCP)", ((AUXControlConfig)aux.Configuration).CommsInterfaceName);
            Run();
            // The live connection is only read after `Run` has opened it; the echoed "ping" shows
            // it works.
            IAUXComms comms = CommsOf(aux);
            comms.Send(Encoding.ASCII.GetBytes("ping\n"));
            Assert.Equal("ping", comms.Receive());

            controller.FinalizeTestPlan();
            // After finalizing, the same comms object throws on `Send`, which shows the connection
            // was closed.
            Assert.Throws<InvalidOperationException>(() => comms.Send(Encoding.ASCII.GetBytes("ping\n")));
        }

        [Fact]
        public void ClearDiscardsWhatTheDeviceSentBefore()
        {
            // This first Communication node sends "stale" and leaves the echo unread. The 300 ms
            // wait gives it time to arrive before Clear discards it.
            Send(Communication(), "stale");
            Node control = Control();
            Wait(control, 300);
            Add(Cap("Control", "Clear"), control);
            Node communication = Communication();
            Send(communication, "fresh");
            // Only this Receive saves to the report, which is why the assertion below can take
            // `Single()`.
            Receive(communication, c => c.SaveToReport = true);

            Report report = Run().Report;

            Assert.Equal("fresh", report.Results.Single().GenerateReport(string.Empty, false));
        }

        [Fact]
        public void SendSendsTwoCommandsAndReceiveVerifiesAndFormatsTheEcho()
        {
            Node communication = Communication();
            // Both commands are `Idn`, so the two Receive nodes below each get one echo.
            Send(communication, Idn, Idn);
            Receive(communication, c =>
            {
                c.Name = "IDN";
                c.SaveToReport = c.FormatDataToReport = true;
                c.FormatProvider = Csv;
                c.Format = Xsl;
                // The pairs check the four parts in order: text on the first, a regex on each of
                // the second and third, and a numeric range expression "1,2" on the fourth. All
                // four must pass for the first result to be Pass.
                Verify(c, "StraightTextCompare", "Rendalor", "RegExCompare", "^MT88\\d\\dB$", "RegExCompare", "^6k\\d{8}$", "NumericRangeCheck", "1,2");
            });
            // The second part of `Idn` does not match this regex, so the second result is Fail.
            Receive(communication, c => { c.SaveToReport = true; Verify(c, "StraightTextCompare", "Rendalor", "RegExCompare", "^MT8860C$"); });

            RunResult run = Run();

            // Each sent command yields its own "Send: " diagnostic, so two commands give two.
            Assert.Equal(2, run.Messages.Count(m => m == "Send: " + Idn));
            Assert.Contains(StatusType.Complete, run.Statuses);
            Assert.Equal(new[] { ResultType.Pass, ResultType.Fail }, run.Report.Results.Select(r => r.Status).ToArray());
            Assert.Equal("<b>Rendalor</b> MT8852B v1.6", run.Report.Results[0].GenerateReport(string.Empty, false));
            // This Receive does not set `FormatDataToReport`, so its report is the raw reply.
            Assert.Equal(Idn, run.Report.Results[1].GenerateReport(string.Empty, false));
        }

        [Fact]
        public void WaitForTimeDelayWaitsAboutItsDelay()
        {
            Wait(Control(), 600);

            TimeSpan elapsed = Run().Elapsed;

            // The upper bound leaves room for runner start-up and connection time on top of the
            // 600 ms delay.
            Assert.InRange(elapsed.TotalMilliseconds, 600, 3000);
        }

        [Fact]
        public void WaitForTimeDelayOfNoTimeReportsProgressFromZeroToHundred()
        {
            // A zero delay must still report progress, and every reported value must lie in
            // 0..100.
            Wait(Control(), 0);

            RunResult run = Run();

            Assert.NotEmpty(run.Progress);
            Assert.All(run.Progress, p => Assert.InRange(p, 0, 100));
        }

        [Fact]
        public void WaitForTimeDelayFormKeepsADigitTypedOverZero()
        {
            var form = new WaitForDelayTaskForm(new DelayConfig());

            // Setting `Text` rather than `Value` imitates typing. The expected 7500 ms is the
            // typed 7 s plus 500 ms, as in the form test below, where 2 gives 2500 ms.
            Find<NumericUpDown>(form, "secondsUpDown").Text = "7";

            Assert.Equal(TimeSpan.FromMilliseconds(7500), form.Configuration.delayTimeSpan);
        }

        [Theory]
        [InlineData("*OPC", "Service Request received, continuing...")]
        [InlineData("*CLS", "Service Request was not received.")]
        public void WaitForServiceRequestEndsWithWhetherOneCame(string command, string message)
        {
            Send(Communication(), command);
            Node srq = Add(Cap("Control", "Wait for Service Request"), Control());
            // The timeout is in milliseconds, as the lower bound of 1000 in the elapsed check
            // shows.
            Configure<SrqConfig>(srq, c => c.TimeOut = 1000);

            RunResult run = Run();

            Assert.Contains(message, run.Messages);
            // With "*OPC" the wait may end at once. With "*CLS" it must run out the full 1000 ms
            // timeout before reporting that no request came.
            Assert.InRange(run.Elapsed.TotalMilliseconds, command == "*OPC" ? 0 : 1000, 5000);
        }

        [Fact]
        public void UnknownVerifierOrFormatterNameIsAnError()
        {
            Node communication = Communication();
            Send(communication, Idn, Idn);
            // The unknown formatter is not used during the run; it only fails when this saved
            // result's report is generated.
            Receive(communication, c => { c.SaveToReport = c.FormatDataToReport = true; c.FormatProvider = "No such formatter"; });
            // The unknown verifier fails during the run itself. It is the single error, and this
            // Receive adds no report result.
            Receive(communication, c => { c.VerifyReceivedData = true; c.VerifyProvider = "No such verifier"; });

            RunResult run = Run();

            Assert.StartsWith("Unknown verifier No such verifier", run.Errors.Single().Message);
            var error = Assert.Throws<InvalidOperationException>(() => run.Report.Results.Single().GenerateReport(string.Empty, false));
            Assert.StartsWith("Unknown formatter No such formatter", error.Message);
        }

        [Fact]
        public void NoCommunicationMethodIsAnError()
        {
            // The configured interface name is looked up when the run starts, so the run reports
            // exactly one error naming it.
            Configure<AUXControlConfig>(aux, c => c.CommsInterfaceName = "No such method");

            Assert.Equal("Communication method 'No such method' not found in list.", Run().Errors.Single().Message);
        }

        [Fact]
        public void WrongConfigurationObjectIsRejected()
        {
            Node communication = Communication();
            Node control = Control();
            var nodes = new[]
            {
                aux, Send(communication), Receive(communication, c => { }), Wait(control, 1),
                Add(Cap("Control", "Wait for Service Request"), control),
            };

            Assert.All(nodes, n => Assert.Throws<ArgumentException>(() => n.Task.CreateConfigureObject().SetConfig(new object())));
        }

        [Fact]
        public void FailedVerificationWithAbortStopsTheRun()
        {
            Node communication = Communication();
            Send(communication, Idn);
            Receive(communication, c =>
            {
                // With abort set, a failed check stops the whole plan instead of just marking the
                // result.
                c.AbortTestPlanVerifyFails = true;
                // "Other" does not match the first part of `Idn`, so verification fails.
                Verify(c, "StraightTextCompare", "Other");
            });
            // This Receive should never run; the absence of any "Received:" diagnostic proves the
            // abort came first.
            Receive(communication, c => c.DisplayInProgressWindow = true);

            RunResult run = Run();

            // `TestNodes[1]` is the first Receive, because `TestNodes[0]` is the Send node.
            Assert.Equal("Verification failed." + Environment.NewLine + "Expression: " + ((ReceiveConfig)communication.TestNodes[1].Configuration).VerifyExpression
                + Environment.NewLine + "Received Data: " + Idn, run.Errors.Single().Message);
            Assert.True(run.Aborted.WaitOne(Timeout));
            Assert.DoesNotContain(run.Messages, m => m.StartsWith("Received:"));
        }

        [Fact]
        public void EachFormOpensWithItsConfigurationAndReturnsTheEditedOneOnOk()
        {
            // `CommandForm` appends "\n" to the typed text, as the expected "*IDN?\n" shows.
            var command = new CommandForm(new Command("*RST\n"));
            Drive(command, Step("CommandForm", f => Find<TextBox>(f, "commandTextBox").Text = "*IDN?"));
            Assert.Equal("*IDN?\n", command.Configuration.ToString());

            var list = new CommandList();
            list.Commands.Add(new Command("*RST\n"));
            var send = new SendTaskForm(list);
            // The first step clicks Add without pressing OK, so `SendTaskForm` stays open while
            // the nested `CommandForm` is edited and accepted. The last step just presses OK on
            // `SendTaskForm`.
            Drive(send, Step("SendTaskForm", f => Find<Button>(f, "addButton").PerformClick(), false),
                Step("CommandForm", f => Find<TextBox>(f, "commandTextBox").Text = "*OPC"), Step("SendTaskForm", f => { }));
            Assert.Equal(new[] { "*RST\n", "*OPC\n" }, send.Configuration.Commands.Select(c => c.ToString()));

            // The form starts with format settings already set. The assertions check that these
            // survive alongside the edited name and verification fields.
            var receive = new ReceiveTaskForm(new ReceiveConfig { Name = "Rx", SaveToReport = true, FormatDataToReport = true, FormatProvider = Csv, Format = Xsl });
            Drive(receive, Step("ReceiveTaskForm", f =>
            {
                Find<TextBox>(f, "nameTextBox").Text = "IDN";
                Find<CheckBox>(f, "verifyCheckBox").Checked = true;
                Find<ComboBox>(f, "verifyProviderComboBox").SelectedItem = Splitter;
            }));
            ReceiveConfig received = receive.Configuration;
            Assert.Equal(new[] { "IDN", Csv, Xsl, Splitter }, new[] { received.Name, received.FormatProvider, received.Format, received.VerifyProvider });
            Assert.True(received.VerifyReceivedData && received.SaveToReport);

            var delay = new WaitForDelayTaskForm(new DelayConfig());
            Drive(delay, Step("WaitForDelayTaskForm", f => Find<NumericUpDown>(f, "secondsUpDown").Value = 2));
            Assert.Equal(TimeSpan.FromMilliseconds(2500), delay.Configuration.delayTimeSpan);

            var srq = new WaitForSRQTaskForm(new SrqConfig());
            // Zero is accepted as a timeout and comes back unchanged.
            Drive(srq, Step("WaitForSRQTaskForm", f => Find<NumericUpDown>(f, "timeOutUpDown").Value = 0));
            Assert.Equal(0, srq.Configuration.TimeOut);

            var auxForm = new AUXControlForm((AUXControlConfig)aux.Configuration);
            // Clicking Settings opens `EthernetSettingsForm`. Its only `NumericUpDown` is set to
            // 6001, and that port then shows up in both `Information` and the XML settings.
            Drive(auxForm, Step("AUXControlForm", f => Find<Button>(f, "settingsButton").PerformClick(), false),
                Step("EthernetSettingsForm", f => f.Controls.OfType<NumericUpDown>().Single().Value = 6001), Step("AUXControlForm", f => { }));
            Assert.Equal("TCP 127.0.0.1:6001", auxForm.Configuration.Information);
            Assert.Contains("<Port>6001</Port>", auxForm.Configuration.XmlSettings);
        }

        /// <summary>
        /// Collects what the runner's events report. Those events may fire on other threads, which
        /// is why `Run` locks the lists; `Statuses` shares the lock of `Progress`. `Aborted` is set
        /// only by the runner's `Aborted` event.
        /// </summary>
        private sealed class RunResult
        {
            public Report Report;
            public TimeSpan Elapsed;
            public readonly List<string> Messages = new List<string>();
            public readonly List<Exception> Errors = new List<Exception>();
            public readonly List<int> Progress = new List<int>();
            public readonly List<StatusType> Statuses = new List<StatusType>();
            public readonly ManualResetEvent Aborted = new ManualResetEvent(false);
        }

        /// <summary>
        /// Creates a fresh report per call and subscribes to the events before `runner.Run`, so
        /// none is missed. It blocks until `Finished` or `Timeout` and measures elapsed time from
        /// start until that wait returns.
        /// </summary>
        private RunResult Run()
        {
            var result = new RunResult { Report = new Report(plan) };
            var finished = new ManualResetEvent(false);
            // A new handler is added on every call, and each call sets only its own event.
            controller.Finished += (s, e) => finished.Set();
            var runner = controller.CreateRunner(null, result.Report);
            runner.TaskDiagnosticsUpdated += (s, e) => { lock (result.Messages) result.Messages.Add(e.DiagnosticsMessage.Message); };
            runner.TestNodeError += (s, e) => { lock (result.Errors) result.Errors.Add(e.Exception); };
            runner.TaskInfoUpdated += (s, e) =>
            {
                lock (result.Progress)
                {
                    result.Progress.Add(e.TaskInfoBlock.Progress);
                    result.Statuses.Add(e.TaskInfoBlock.Status);
                }
            };
            runner.Aborted += (s, e) => result.Aborted.Set();
            var watch = Stopwatch.StartNew();
            runner.Run(1);
            // The report and lists are only complete once `Finished` fires, so results are read
            // after this wait.
            Assert.True(finished.WaitOne(Timeout), "The run did not finish.");
            result.Elapsed = watch.Elapsed;
            return result;
        }

        private Capability Cap(string group, string name = null)
        {
            // Looks up a top-level group such as "Communication"; when `name` is given, it returns
            // that group's child instead.
            Capability capability = entry.Capabilities[group];
            return name == null ? capability : capability.Capabilities[name];
        }

        /// <summary>
        /// Converts the capability with its direct parent's node selected and places it as the
        /// parent's last child (first child when it has none), as dropping it there would.
        /// </summary>
        private Node Add(Capability capability, Node parent)
        {
            Node node = new CapabilityConverter().Convert(capability, parent);
            return parent.TestNodes.Count == 0
                ? plan.AddTestNodeAtPosition(node, parent, InsertNodeLocation.Before)
                : plan.AddTestNodeAtPosition(node, parent.TestNodes.Last(), InsertNodeLocation.After);
        }

        /// <summary>
        /// Each call adds a new group node under `aux`. A test can hold several Communication or
        /// Control nodes, and their order follows the order they were added.
        /// </summary>
        private Node Communication() => Add(Cap("Communication"), aux);

        private Node Control() => Add(Cap("Control"), aux);

        /// <summary>
        /// Edits the configuration the node got from its task's SetDefault (Node offers no public
        /// setter) and hands it to the task, as Plan.EditTestNode does with a dialog's result.
        /// </summary>
        private static T Configure<T>(Node node, Action<T> edit)
        {
            // The cast fails if `T` is not the type the task's `SetDefault` produced.
            var config = (T)node.Configuration;
            edit(config);
            // The assertion makes a rejected configuration fail while the tree is being built, not
            // later during the run.
            Assert.True(node.Task.CreateConfigureObject().SetConfig(config));
            return config;
        }

        private Node Send(Node communication, params string[] commands)
        {
            Node node = Add(Cap("Communication", "Send"), communication);
            // Each command gets a trailing newline, the same ending `CommandForm` appends to typed
            // text.
            Configure<CommandList>(node, c => { foreach (string text in commands) c.Commands.Add(new Command(text + "\n")); });
            return node;
        }

        private Node Receive(Node communication, Action<ReceiveConfig> edit)
        {
            Node node = Add(Cap("Communication", "Receive"), communication);
            Configure(node, edit);
            return node;
        }

        private Node Wait(Node control, int milliseconds)
        {
            Node node = Add(Cap("Control", "Wait for Time Delay"), control);
            // The delay is taken in milliseconds; for example, 600 becomes a 0.6 s `TimeSpan`.
            Configure<DelayConfig>(node, c => c.delayTimeSpan = TimeSpan.FromMilliseconds(milliseconds));
            return node;
        }

        /// <summary>Sets a Splitter verification with (comparer, expression) pairs for the comma-separated parts.</summary>
        private static void Verify(ReceiveConfig config, params string[] parts)
        {
            config.VerifyReceivedData = true;
            config.VerifyProvider = Splitter;
            // The reply is split on commas with trimming, and each part entry applies to the part
            // at the same position. `Verify(c, "StraightTextCompare", "Other")` yields one entry,
            // for the first part. An odd number of strings makes `parts[i + 1]` throw
            // `IndexOutOfRangeException`.
            var xml = new StringBuilder("<Config><Seperators><string>,</string></Seperators><Trim>true</Trim><SplitOptions>None</SplitOptions><Parts>");
            for (int i = 0; i < parts.Length; i += 2)
            {
                xml.AppendFormat("<PartVerifyConfig><Verifier>{0}</Verifier><Expression>{1}</Expression></PartVerifyConfig>", parts[i], parts[i + 1]);
            }
            config.VerifyExpression = xml.Append("</Parts></Config>").ToString();
        }

        private static IAUXComms CommsOf(Node auxNode)
        {
            // The aux task's configure object exposes the live connection as a "Communication"
            // property. If there were no such property, `GetProperty` would return null and the
            // call would throw `NullReferenceException`.
            object control = auxNode.Task.CreateConfigureObject();
            return (IAUXComms)control.GetType().GetProperty("Communication").GetValue(control, null);
        }

        /// <summary>
        /// The search includes nested controls, and `Single` throws unless exactly one control has
        /// that name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// `pressOk` is false for a step whose edit opens another dialog, so the current form stays
        /// open for the steps that follow.
        /// </summary>
        private static Tuple<string, Action<Form>, bool> Step(string formType, Action<Form> edit, bool pressOk = true)
            => Tuple.Create(formType, edit, pressOk);

        /// <summary>
        /// Shows the form modally; a timer on the UI thread takes the steps in turn, each on the
        /// topmost visible form of the named type: it edits the form and presses its OK button.
        /// </summary>
        private static void Drive(Form form, params Tuple<string, Action<Form>, bool>[] steps)
        {
            // Steps are taken strictly in order; a tick that doesn't find the form the next step
            // names does nothing.
            var pending = new Queue<Tuple<string, Action<Form>, bool>>(steps);
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The most recently opened visible form is taken as the one in front, such as
                    // a nested dialog over its owner.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    // Waits for a later tick while the expected form has not appeared yet or all
                    // steps are done.
                    if (pending.Count == 0 || top == null || top.GetType().Name != pending.Peek().Item1)
                    {
                        return;
                    }
                    // Dequeuing before posting keeps a later tick from repeating this step while a
                    // nested dialog's loop is running.
                    var step = pending.Dequeue();
                    // Posting lets the tick return at once. A click that opens a nested modal
                    // dialog then runs from the message queue, and the timer keeps ticking inside
                    // that dialog's loop.
                    top.BeginInvoke((Action)(() =>
                    {
                        step.Item2(top);
                        if (step.Item3)
                        {
                            ((IButtonControl)top.AcceptButton).PerformClick();
                        }
                    }));
                };
                timer.Start();
                // Blocks until the last step's OK closes the form; any other result fails the
                // test.
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
            // Every step must have been used; a form that never appeared leaves its step in the
            // queue.
            Assert.Empty(pending);
        }
    }
}
