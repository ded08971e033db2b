/*
 * Runs every plan of a MultiPlan, one runner per plan, and raises Finished once all the runners
 * have reported back. InitializeRun must be called first: it checks the multi plan, creates one
 * Report shared by all runners, and builds a NodeExecution runner for each plan. Run checks again
 * that the set of plans still matches those runners, then starts each runner. Each runner's
 * Finished event arrives at RunnerFinishedHandler, which folds the runner's result into the
 * overall result and adds the runner to finishedRunners. That collection's change event ends the
 * multi-run when its count reaches the number of runners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;

using Rendalor.SELNOVAN.CombiTest.Common;
using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Execution.Exceptions;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public class MultiRunController : IEnumerable<ITestPlanRunner>
    {
        private MultiPlan multiPlan;
        /// <summary>
        /// Null until InitializeRun; GetEnumerator and Run depend on it being set.
        /// </summary>
        private Dictionary<Plan, ITestPlanRunner> runners;
        /// <summary>
        /// Runners that have finished in the current run. Its CollectionChanged event is what
        /// detects the end of the whole run.
        /// </summary>
        private ObservableCollection<ITestPlanRunner> finishedRunners;
        private Report report;
        private StatusType status;
        private ResultType result;

        public MultiRunController(MultiPlan multiPlan)
            : this()
        {
            this.multiPlan = multiPlan;
        }

        protected MultiRunController()
        {
            finishedRunners = new ObservableCollection<ITestPlanRunner>();
            finishedRunners.CollectionChanged += FinishedRunnerCollectionChangedHandler;
        }

        /// <summary>
        /// The empty default delegate means OnFinished can raise this without a null check.
        /// </summary>
        public event EventHandler Finished = delegate { };

        public Report Report { get { return report; } }
        public StatusType Status { get { return status; } }
        public ResultType Result { get { return result; } }
        public Dictionary<Plan, ITestPlanRunner> Runners { get { return runners; } }

        public IEnumerator<ITestPlanRunner> GetEnumerator()
        {
            // Before InitializeRun, runners is null, so enumerating throws NullReferenceException.
            return runners.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Intialize the test plan runner.
        /// </summary>
        public void InitializeRun()
        {
            CheckMultiPlanIsValid();

            // A fresh dictionary each time, so calling InitializeRun again drops runners built for
            // plans that have since been removed.
            runners = new Dictionary<Plan, ITestPlanRunner>();

            // A single report receives the results of every plan.
            report = new Report(multiPlan);

            foreach (Plan plan in multiPlan)
            {
                // If a plan has invalid nodes this throws partway through the loop, leaving
                // runners with only the plans before it; a later Run then fails the per-plan
                // check.
                var testPlanRunner = CreateTestPlanRunner(plan, this.report);
                // Dictionary.Add throws ArgumentException if the multi plan yields the same Plan
                // twice.
                runners.Add(plan, testPlanRunner);
                testPlanRunner.Finished += this.RunnerFinishedHandler;
            }
        }
        
        public void Run()
        {
            CheckMultiPlanIsValid();
            // This catches plans that were added after InitializeRun, and a runners collection
            // that is null or empty.
            CheckRunnersAreStillValid();

            // Clear raises CollectionChanged with a count of 0, while runners holds at least one
            // entry here, so clearing never ends the run by itself.
            this.finishedRunners.Clear();
            status = StatusType.Running;
            // The result starts at Pass and only moves to Warning or Fail.
            result = ResultType.Pass;

            foreach (ITestPlanRunner runner in runners.Values)
            {
                // Each runner reports completion through its Finished event, which is unhooked when
                // it finishes, so it is hooked again for each run. If runners finish
                // synchronously, the whole run can complete inside this loop.
                runner.Finished -= this.RunnerFinishedHandler;
                runner.Finished += this.RunnerFinishedHandler;
                runner.Run(0);
            }
        }

        protected virtual void OnFinished ()
        {
            Finished(this, EventArgs.Empty);
        }
        
        /// <exception cref="ValidationFailedException">Occurs when the TestPlan passed in
        /// contains invalid nodes</exception>
        private static ITestPlanRunner CreateTestPlanRunner(Plan plan, Report report)
        {
            // Starts from an empty collection, so the returned count covers only this plan's
            // invalid nodes.
            var invalidNodes = RunController.CheckAllNodesAreValid(plan, new Collection<Node>());
            if (invalidNodes.Count > 0)
            {
                throw new ValidationFailedException(
                    string.Format(CultureInfo.InvariantCulture, 
                    "Invalid nodes are present in the test plan." + Environment.NewLine + 
                    Environment.NewLine +
                    "To run the test plan you must disable or remove the nodes shown in italic and greyed out.")
                    );
            }

            // Every runner gets the same report, so FinishMultiRunner can read the combined result
            // from it.
            return new NodeExecution(plan, report);
        }

        private void CheckRunnersAreStillValid()
        {
            if (runners == null)
            {
                throw new InvalidOperationException("You have not initialized the MultiPlan Runner. Please call the InitializeRun method first.");
            }

            if (runners.Count == 0)
            {
                throw new InvalidOperationException("There are not runners to be run. Please call the InitializeRun method first");
            }

            CheckEachPlanHasARunnerDefined();
        }

        private void CheckEachPlanHasARunnerDefined()
        {
            foreach (var plan in multiPlan)
            {
                // The check runs one way only: a plan removed from the multi plan since
                // InitializeRun still has its runner, and it is still run.
                if (!runners.ContainsKey(plan))
                {
                    throw new InvalidOperationException("The Mutli Plan has been modified since this Multi Runner has been initialized. Please call InitializeRun method again after modifying the MultiPlan object.");
                }
            }
        }
        
        private void RunnerFinishedHandler(object sender, EventArgs e)
        {
            var runner = sender as ITestPlanRunner;
            // Runners finish on their own threads, so one finishes at a time here and the last
            // one alone ends the multi-run.
            lock (this.finishedRunners)
            {
                if (runner != null)
                {
                    // A second Finished from the same runner within one run throws here, inside
                    // that runner's raise of its event.
                    if (finishedRunners.Contains(runner))
                    {
                        throw new InvalidOperationException("A runner should not 'finish' more than once");
                    }

                    System.Diagnostics.Trace.WriteLine(string.Format("{0} has finished", runner.TestPlan.Name));
                    // The result is updated before the Add below, because the Add can end the
                    // whole run synchronously, and the final result must already include this
                    // runner.
                    this.UpdateResult(runner.Result);
                    // Add raises CollectionChanged synchronously, so for the last runner
                    // FinishMultiRunner runs on this thread while the lock is still held.
                    this.finishedRunners.Add(runner);
                    // Run hooks the runner again for the next run.
                    runner.Finished -= this.RunnerFinishedHandler;
                }
            }
        }

        private void UpdateResult(ResultType result)
        {
            // Severity only rises: Pass plus Warning gives Warning, Warning plus Pass stays
            // Warning, and any Fail gives Fail. Any other result value leaves the overall result
            // unchanged.
            if (result == ResultType.Fail)
            {
                this.result = ResultType.Fail;
            }
            else if (result == ResultType.Warning && this.result == ResultType.Pass)
            {
                this.result = ResultType.Warning;
            }
        }

        private void FinishedRunnerCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Example with three plans: the third Add brings the count to 3, which equals
            // runners.Count, so the run ends; the Clear in Run gives 0 and is ignored.
            if (this.runners != null && this.finishedRunners.Count == this.runners.Count)
            {
                FinishMultiRunner();
            }
        }

        private void FinishMultiRunner()
        {
            // Only a running multi-run becomes Complete; any other status is kept and passed to
            // the report as it is.
            if (this.status == StatusType.Running)
            {
                status = StatusType.Complete;
            }
            // Every plan has written its results into the one report by now; the most severe of
            // them counts too.
            this.UpdateResult(report.Result);
            // The report is closed before Finished is raised, so Finished listeners see a closed
            // report.
            report.Close(status);

            this.OnFinished();
        }

        private void CheckMultiPlanIsValid()
        {
            // An empty multi plan, or any plan without test nodes, stops both InitializeRun and
            // Run before any runner is touched.
            if (multiPlan.Count == 0)
            {
                throw new EmptyTestPlanException("The multi test plan does not contain any test plans to run.");
            }

            foreach(var plan in multiPlan)
            {
                if (plan.TestNodes.Count == 0)
                {
                    throw new EmptyTestPlanException(string.Format("The plan '{0}' contains no test nodes. Can't execute test plan",plan.Name));
                }
            }
        }

    }

}
