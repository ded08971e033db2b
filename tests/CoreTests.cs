/*
 * Exercises the test-plan core without a window, through three xUnit classes. PlanBuilder appends
 * steps backed by TestTaskFactory, whose TestTask exposes its recorded Calls plus Started and
 * Release events that let a test hold a step mid-run. RunTests drives runs through RunController,
 * NodeExecution and MultiRunController, waiting on event-backed ManualResetEvents bounded by one
 * shared timeout. PlanTests checks where dropped capabilities land and how plans lock and
 * duplicate, and CatalogTests stores, reloads, lists and deletes plans in a temporary catalog
 * file. xUnit builds a fresh class instance per test, so the plan, controller and file fields
 * start anew each time.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Rendalor.SELNOVAN.CombiTest;
using Rendalor.SELNOVAN.CombiTest.Execution.Exceptions;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugInSys;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers;
using Xunit;

namespace CombiTest.Tests
{
    /// <summary>
    /// Extension helpers shared by the test classes to build plans and wait on events.
    /// </summary>
    internal static class PlanBuilder
    {
        /// <summary>
        /// Upper bound for every WaitOne here, so a hung run fails the assertion instead of hanging
        /// the test process.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Appends a step whose factory is a TestTaskFactory; with block set, its task can be held
        /// until the test sets Release.
        /// </summary>
        public static Node AddStep(this Node parent, string name, bool block = false)
        {
            var node = new Node(new TestTaskFactory { Block = block }, true, name, false, false, false);
            // AddTestNodeChild sets the parent and puts the node first: move it to the end.
            parent.AddTestNodeChild(node);
            // Adding first and then second thus yields [first, second] rather than [second,
            // first], which the result-order assertions rely on.
            parent.TestNodes.RemoveAt(0);
            parent.TestNodes.Add(node);
            return node;
        }

        /// <summary>
        /// Casts the node's factory, so it throws InvalidCastException for any node not built by
        /// AddStep.
        /// </summary>
        public static TestTask TaskOf(this Node node)
        {
            return ((TestTaskFactory)node.Task).Task;
        }

        /// <summary>
        /// The handler is attached before the caller triggers the event, so a fast event cannot be
        /// missed; being a ManualResetEvent, it stays set and later waits return at once.
        /// </summary>
        public static ManualResetEvent Signal(Action<EventHandler> hook)
        {
            var signal = new ManualResetEvent(false);
            hook((s, e) => signal.Set());
            return signal;
        }
    }

    public class RunTests
    {
        private readonly Plan plan = new Plan("run plan");
        private readonly RunController controller;
        /// <summary>
        /// Subscribed in the constructor so every test can wait for the end of the run, whatever
        /// the outcome.
        /// </summary>
        private readonly ManualResetEvent finished;

        public RunTests()
        {
            controller = new RunController(plan);
            finished = PlanBuilder.Signal(h => controller.Finished += h);
        }

        /// <summary>
        /// Passes null as the selected node, unlike RefusesADisabledSelectedNode, which passes a
        /// node; exceptions from creating the runner reach the caller.
        /// </summary>
        private Report Start()
        {
            var report = new Report(plan);
            controller.CreateRunner(null, report).Run(1);
            return report;
        }

        [Fact]
        public void PlanRunsToCompleteWithItsResultsInTheReport()
        {
            Node first = plan.AddStep("first");
            Node second = plan.AddStep("second");
            ((TestTaskFactory)second.Task).ResultStatus = ResultType.Fail;

            Report report = Start();

            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(StatusType.Complete, controller.Status);
            Assert.Equal(new[] { "Configure", "Initialize", "Execute", "CleanUp" }, first.TaskOf().Calls);
            // Results appear in step order, one per step, so the Fail set on the second step is
            // the second entry.
            Assert.Equal(new object[] { "result Pass", "result Fail" }, report.Results.Select(r => r.Result));
            // One failing step among passing ones makes the whole report Fail.
            Assert.Equal(ResultType.Fail, report.Result);

            // Subscribes before calling FinalizeTestPlan so the completion event is caught even if
            // it fires at once.
            var finalized = PlanBuilder.Signal(h => controller.FinalizeComplete += h);
            controller.FinalizeTestPlan();
            Assert.True(finalized.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(1, second.TaskOf().Count("Finalize"));
        }

        [Fact]
        public void PausedRunHoldsTheNextStepUntilResumed()
        {
            Node first = plan.AddStep("first", block: true);
            Node second = plan.AddStep("second");
            Start();
            // Waiting for Started puts the Pause request in the middle of the first step, not
            // before it.
            Assert.True(first.TaskOf().Started.WaitOne(PlanBuilder.Timeout));

            Assert.True(controller.Pause());
            first.TaskOf().Release.Set();
            // Gives the runner time to move on to the second step if the pause were ignored; the
            // count check below then shows it held.
            Thread.Sleep(300);
            Assert.Equal(StatusType.Paused, controller.Status);
            Assert.Equal(0, second.TaskOf().Count("Execute"));

            Assert.True(controller.Resume());
            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(StatusType.Complete, controller.Status);
            Assert.Equal(1, second.TaskOf().Count("Execute"));
        }

        [Fact]
        public void StopRequestEndsTheRunStoppedWithoutTheRemainingSteps()
        {
            Node first = plan.AddStep("first", block: true);
            Node second = plan.AddStep("second");
            Start();
            // The runner only exists once Start has created it, so Stopped can be hooked no
            // earlier.
            var stopped = PlanBuilder.Signal(h => controller.Runner.Stopped += h);
            Assert.True(first.TaskOf().Started.WaitOne(PlanBuilder.Timeout));

            // The first step's Release is never set here; the test expects the stop request itself
            // to end the run, recording Stop on that step.
            controller.Runner.StopRequest();

            Assert.True(stopped.WaitOne(PlanBuilder.Timeout));
            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(StatusType.Stopped, controller.Status);
            Assert.Contains("Stop", first.TaskOf().Calls);
            Assert.Equal(0, second.TaskOf().Count("Execute"));
        }

        [Fact]
        public void AbortEndsTheRunAborted()
        {
            Node first = plan.AddStep("first", block: true);
            Node second = plan.AddStep("second");
            Start();
            var aborted = PlanBuilder.Signal(h => controller.Runner.Aborted += h);
            Assert.True(first.TaskOf().Started.WaitOne(PlanBuilder.Timeout));

            // As with stop, the blocked step is never released; Abort must still end the run and
            // be recorded on that step.
            Assert.True(controller.Abort());

            Assert.True(aborted.WaitOne(PlanBuilder.Timeout));
            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(StatusType.Aborted, controller.Status);
            Assert.Contains("Abort", first.TaskOf().Calls);
            Assert.Equal(0, second.TaskOf().Count("Execute"));
        }

        [Fact]
        public void TaskErrorAbortsTheRun()
        {
            ((TestTaskFactory)plan.AddStep("failing").Task).Throw = true;
            Node second = plan.AddStep("second");
            // Builds the runner by hand so TestNodeError is hooked before Run starts the failing
            // step.
            var runner = controller.CreateRunner(null, new Report(plan));
            var error = new ManualResetEvent(false);
            runner.TestNodeError += (s, e) => error.Set();
            runner.Run(1);

            Assert.True(error.WaitOne(PlanBuilder.Timeout));
            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            // A task that throws ends the run Aborted, and the following step never executes.
            Assert.Equal(StatusType.Aborted, controller.Status);
            Assert.Equal(0, second.TaskOf().Count("Execute"));
        }

        [Fact]
        public void PauseOnARunAgainHoldsTheNodesOwnStepAndResumeGoesOnToItsChild()
        {
            Node parent = plan.AddStep("parent", block: true);
            Node child = parent.AddStep("child");
            // Runs the parent node directly through NodeExecution rather than through the
            // controller.
            var runner = new NodeExecution(parent, new Report(plan));
            // AutoResetEvent so each WaitOne consumes one Finished, letting the second wait below
            // see only the second run.
            var done = new AutoResetEvent(false);
            runner.Finished += (s, e) => done.Set();
            // Releasing beforehand lets the first run pass through the blocking parent without the
            // test stepping in.
            parent.TaskOf().Release.Set();
            runner.Run(1);
            Assert.True(done.WaitOne(PlanBuilder.Timeout));
            // Both events are reset so the second run blocks again and Started reflects that run's
            // start.
            parent.TaskOf().Release.Reset();
            parent.TaskOf().Started.Reset();

            runner.Run(2);
            Assert.True(parent.TaskOf().Started.WaitOne(PlanBuilder.Timeout));
            Assert.True(runner.Pause());
            parent.TaskOf().Release.Set();
            Thread.Sleep(300);
            // The child still shows only the first run's Execute: the pause holds the parent's own
            // step before the child.
            Assert.Equal(1, child.TaskOf().Count("Execute"));
            runner.Resume();

            Assert.True(done.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(1, parent.TaskOf().Count("Pause"));
            // Two Executes on the child, one per run, and a single Pause on the parent confirm the
            // resume went on to the child.
            Assert.Equal(2, child.TaskOf().Count("Execute"));
        }

        [Fact]
        public void StopLoopEndsAContinuousLoopAfterTheCurrentPass()
        {
            Node step = plan.AddStep("step");
            // StopLoop is called with no run going, ahead of the loop settings; the test then only
            // needs a pass to complete and the loop to end.
            controller.StopLoop();
            // Continuous mode with a count of 0.
            controller.LoopConfiguration = new LoopSettings(LoopMode.Continuous, 0);
            var passed = PlanBuilder.Signal(h => controller.TestPlanComplete += h);
            Start();
            Assert.True(passed.WaitOne(PlanBuilder.Timeout));

            controller.StopLoop();

            Assert.True(finished.WaitOne(PlanBuilder.Timeout));
            // Samples the count, waits, and checks it again, so no pass may start after Finished
            // has fired.
            int executions = step.TaskOf().Count("Execute");
            Thread.Sleep(200);
            Assert.Equal(executions, step.TaskOf().Count("Execute"));
            // With a single step, each pass runs Execute once, so the loop counter must equal the
            // Execute count.
            Assert.Equal(controller.LoopCounter, executions);
        }

        [Fact]
        public void RefusesAnEmptyPlan()
        {
            // An empty plan is refused synchronously, before any run thread starts.
            Assert.Throws<EmptyTestPlanException>(() => Start());
        }

        [Fact]
        public void RefusesADisabledSelectedNode()
        {
            Node step = plan.AddStep("step");
            step.Enabled = false;
            // Selecting a disabled node is refused when the runner is created.
            Assert.Throws<SelectedNodeDisabledException>(() => controller.CreateRunner(step, new Report(plan)));
        }

        [Fact]
        public void RefusesAnInvalidNode()
        {
            ((TestTaskFactory)plan.AddStep("step").Task).Valid = false;
            // A task factory reporting itself invalid makes starting the plan throw
            // ValidationFailedException.
            Assert.Throws<ValidationFailedException>(() => Start());
        }

        [Fact]
        public void RefusesASecondRunWhileRunningAndKeepsTheUsersStop()
        {
            Node step = plan.AddStep("step", block: true);
            // Continuous looping means the run would not end by itself without StopLoop.
            controller.LoopConfiguration = new LoopSettings(LoopMode.Continuous, 0);
            Start();
            Assert.True(step.TaskOf().Started.WaitOne(PlanBuilder.Timeout));
            controller.StopLoop();

            // A second runner is refused while the first run is still going.
            Assert.Throws<AlreadyRunningException>(() => controller.CreateRunner(null, new Report(plan)));

            step.TaskOf().Release.Set();
            // The wait result is kept and Abort is called before asserting, so a run that failed
            // to stop is still shut down before the test ends.
            bool ended = finished.WaitOne(PlanBuilder.Timeout);
            controller.Abort();
            Assert.True(ended);
            // Exactly one Execute shows the earlier StopLoop still held after the refused second
            // start, ending the loop after the current pass.
            Assert.Equal(1, step.TaskOf().Count("Execute"));
        }

        [Fact]
        public void MultiRunControllerMergesTwoPlansIntoOneReport()
        {
            var other = new Plan("other plan");
            plan.AddStep("a");
            other.AddStep("b");
            var multiPlan = new MultiPlan("both");
            multiPlan.Add(plan);
            multiPlan.Add(other);
            var multiRun = new MultiRunController(multiPlan);
            var done = PlanBuilder.Signal(h => multiRun.Finished += h);

            // InitializeRun comes before each Run, including the second one below.
            multiRun.InitializeRun();
            multiRun.Run();

            Assert.True(done.WaitOne(PlanBuilder.Timeout));
            Assert.Equal(StatusType.Complete, multiRun.Status);
            Assert.Equal(ResultType.Pass, multiRun.Result);
            // One result per plan, each plan holding one step, gathered into the single merged
            // report.
            Assert.Equal(2, multiRun.Report.Results.Count);
            Assert.True(multiRun.Report.Closed);

            ((TestTaskFactory)other.TestNodes[0].Task).ResultStatus = ResultType.Fail;
            // The ManualResetEvent stays set from the first run and must be reset to wait for the
            // second.
            done.Reset();
            multiRun.InitializeRun();
            multiRun.Run();

            Assert.True(done.WaitOne(PlanBuilder.Timeout));
            // A failing step in either plan makes the merged result Fail.
            Assert.Equal(ResultType.Fail, multiRun.Result);
        }
    }

    public class PlanTests
    {
        private readonly Plan plan = new Plan("plan");
        private readonly TestInstrument aux = new TestInstrument();

        /// <summary>
        /// Performs a drop the way the UI does: CheckAddPossible may replace both item and target
        /// by reference, a chain of required nodes is built from the capability up to the parent
        /// named by the resulting item, and that chain is inserted. The returned node is the
        /// dropped capability's own node.
        /// </summary>
        private Node Drop(Capability capability)
        {
            ITreeItem item = capability;
            Node target = plan;
            InsertNodeLocation location = plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop);
            Node chainEnd = new CreateRequiredTestNodeTree(target.Task).CreateTree(capability, capability.FindParent(item.Name));
            plan.AddTestNodeAtPosition(chainEnd, target, location);
            return chainEnd;
        }

        [Fact]
        public void SendDroppedOnAnEmptyPlanBecomesItsInstrument()
        {
            ITreeItem item = aux.Send;
            Node target = plan;

            // On an empty plan the Send drop is redirected: the item becomes the instrument
            // itself, the target stays the plan.
            Assert.Equal(InsertNodeLocation.Before, plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop));
            Assert.Same(aux, item);
            Assert.Same(plan, target);
        }

        [Fact]
        public void SendDroppedOnAPlanHoldingCommunicationTargetsCommunication()
        {
            Node communication = Drop(aux.Communication);
            ITreeItem item = aux.Send;
            Node target = plan;

            // Once a Communication node exists, Send is kept as the item and the existing
            // Communication node becomes the target.
            Assert.Equal(InsertNodeLocation.Before, plan.CheckAddPossible(ref item, ref target, InsertionType.DropAndDrop));
            Assert.Same(aux.Send, item);
            Assert.Same(communication, target);
        }

        [Fact]
        public void SendDroppedOnClearIsRefused()
        {
            Node clear = Drop(aux.Clear);
            ITreeItem item = aux.Send;

            // A Clear node does not accept a Send, so the drop is refused.
            Assert.Equal(InsertNodeLocation.NotPossible, plan.CheckAddPossible(ref item, ref clear, InsertionType.DropAndDrop));
        }

        [Fact]
        public void DroppedCapabilityIsPlacedWithItsRequiredParentsAndJoinedFactories()
        {
            Node send = Drop(aux.Send);

            // A single Send drop creates the whole chain: instrument, then Communication, then
            // Send, one node per level.
            Node instrument = Assert.Single(plan.TestNodes);
            Node communication = Assert.Single(instrument.TestNodes);
            Assert.Equal(new[] { "Auxiliary Control", "Communication", "Send" }, new[] { instrument.Name, communication.Name, send.Name });
            Assert.True(instrument.IsInstrument);
            Assert.Same(send, Assert.Single(communication.TestNodes));
            Assert.Same(plan, send.GetTestPlan());
            // Each factory's Selected points at its parent node's factory, linking Send through
            // Communication up to the instrument.
            Assert.Same(communication.Task, ((TestTaskFactory)send.Task).Selected);
            Assert.Same(instrument.Task, ((TestTaskFactory)communication.Task).Selected);
        }

        [Fact]
        public void LockedPlanStaysLockedOnAWrongPassword()
        {
            plan.Lock("secret");

            // A wrong password returns false and leaves the plan locked; the right one then
            // unlocks it.
            Assert.False(plan.Unlock("wrong"));
            Assert.True(plan.Locked);
            Assert.True(plan.Unlock("secret"));
            Assert.False(plan.Locked);
        }

        [Fact]
        public void DuplicateTestNodeAddsACopyWithChildrenAfterTheOriginal()
        {
            Node original = plan.AddStep("original");
            original.AddStep("child");
            plan.AddStep("last");

            Node copy = plan.DuplicateTestNode(original);

            // The copy goes right after the original, ahead of the last step, keeping the name.
            Assert.Equal(new[] { "original", "original", "last" }, plan.TestNodes.Select(n => n.Name));
            Assert.Same(copy, plan.TestNodes[1]);
            Assert.Equal("child", Assert.Single(copy.TestNodes).Name);
            // The child is copied rather than shared between the two nodes.
            Assert.NotSame(original.TestNodes[0], copy.TestNodes[0]);
            Assert.Equal(original.Configuration, copy.Configuration);
        }

        [Fact]
        public void LockedPlanRefusesToDuplicate()
        {
            Node original = plan.AddStep("original");
            plan.Lock("secret");

            // Locking the plan turns off duplication: the node reports it, the call returns null
            // and no node is added.
            Assert.False(original.Duplicatable);
            Assert.Null(plan.DuplicateTestNode(original));
            Assert.Single(plan.TestNodes);
        }
    }

    public class CatalogTests : IDisposable
    {
        /// <summary>
        /// A unique file per test instance, from a new Guid, so tests never share catalog contents.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "CoreTests " + Guid.NewGuid().ToString("N") + ".ctc");

        /// <summary>
        /// Runs after each test and removes that test's catalog file.
        /// </summary>
        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>
        /// Each call opens the file anew, so reads below go through the stored file rather than an
        /// object already holding the plan; TestTaskFactory is passed as the one extra type, and
        /// the reload checks tasks come back as that type.
        /// </summary>
        private Catalog Open()
        {
            return Catalog.Create(file, new Collection<Type> { typeof(TestTaskFactory) });
        }

        [Fact]
        public void StoredPlanIsReloadedListedAndDeleted()
        {
            var plan = new Plan("stored");
            plan.AddStep("first").AddStep("child");
            plan.AddStep("second");
            Open().Store(plan);

            Plan loaded = Open().Item("stored");
            Assert.Equal(new[] { "first", "second" }, loaded.TestNodes.Select(n => n.Name));
            Assert.Equal("child", Assert.Single(loaded.TestNodes[0].TestNodes).Name);
            // Parent links are rebuilt on load: the grandchild reaches the loaded plan, not the
            // stored one.
            Assert.Same(loaded, loaded.TestNodes[0].TestNodes[0].GetTestPlan());
            Assert.IsType<TestTaskFactory>(loaded.TestNodes[1].Task);
            Assert.Contains("stored", Open().ListItems().Keys);

            // After deletion, listing is empty and Item returns null for the missing name.
            Open().Delete("stored");
            Assert.Empty(Open().ListItems());
            Assert.Null(Open().Item("stored"));
        }

        [Fact]
        public void PropertiesEditedAfterStoringStayOutOfTheCatalogUntilStoredAgain()
        {
            var plan = new Plan("stored");
            Catalog catalog = Open();
            catalog.Store(plan);

            // Edits the live plan after storing it; storing a different plan must not write this
            // change.
            plan.Properties.Author = "unsaved";
            catalog.Store(new Plan("other"));

            Assert.NotEqual("unsaved", catalog.ListItems()["stored"].Author);
            // Checked both through the same catalog object and through a freshly opened one.
            Assert.NotEqual("unsaved", Open().ListItems()["stored"].Author);
        }

        [Fact]
        public void StoresAPlanOfAuxPlugInNodes()
        {
            var aux = new AUXControlPlugIn.PlugInEntry();
            var converter = new CapabilityConverter();
            var plan = new Plan("aux plan");
            Node instrument = converter.ConvertFull(aux, plan);
            plan.AddTestNodeAtPosition(instrument, plan, InsertNodeLocation.Before);
            Node send = converter.ConvertFull(aux.Capabilities["Communication"].Capabilities["Send"], instrument);
            plan.AddTestNodeAtPosition(send, instrument, InsertNodeLocation.Before);
            // The plug-in's ObjectTypes are passed when storing and when loading, so its own
            // factory and configuration types round-trip.
            Catalog.Create(file, aux.ObjectTypes()).Store(plan);

            Plan loaded = Catalog.Create(file, aux.ObjectTypes()).Item("aux plan");

            // Send is expected three levels down, under the instrument and a Communication-level
            // node.
            Node loadedSend = loaded.TestNodes[0].TestNodes[0].TestNodes[0];
            Assert.Equal("Send", loadedSend.Name);
            Assert.Equal("SendTaskFactory", loadedSend.Task.GetType().Name);
            Assert.Equal(send.Configuration.GetType(), loadedSend.Configuration.GetType());
        }
    }
}
