using System;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    /// <summary>
    /// The results of one run of a plan or a multi-plan.
    /// </summary>
    [Serializable]
    public class Report : ICatalogItem<ReportProperties>
    {
        private readonly Collection<ResultController> results = new Collection<ResultController>();
        private readonly Collection<string> deviceIds = new Collection<string>();
        private readonly ReportProperties properties;

        public Report(Plan plan)
            : this(plan.Name)
        {
        }

        public Report(MultiPlan multiPlan)
            : this(multiPlan.Name)
        {
        }

        private Report(string planName)
        {
            this.PlanName = planName;
            this.Date = DateTime.Now;
            this.Status = StatusType.Running;
            this.properties = new ReportProperties(planName + " " + Date.ToString("yyyy-MM-dd HH:mm:ss.fff"), planName, Date);
        }

        public string Name
        {
            get { return properties.Name; }
        }

        public string PlanName { get; private set; }

        public DateTime Date { get; private set; }

        public StatusType Status { get; private set; }

        public bool Closed { get; private set; }

        public ReportProperties Properties
        {
            get
            {
                properties.Result = this.Result;
                return properties;
            }
        }

        public Collection<ResultController> Results
        {
            get { return results; }
        }

        public Collection<string> DeviceIds
        {
            get { return deviceIds; }
        }

        /// <summary>
        /// The most severe result: Fail over Warning over Pass over Information; NotExecuted when
        /// there is none.
        /// </summary>
        public ResultType Result
        {
            get
            {
                ResultType result = ResultType.NotExecuted;
                lock (results)
                {
                    foreach (ResultController controller in results)
                    {
                        if (controller.Status > result)
                        {
                            result = controller.Status;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The plans of a multi-plan run at the same time and add to one report, so adding is
        /// locked.
        /// </summary>
        public void Add(ResultController result)
        {
            lock (results)
            {
                results.Add(result);
            }
        }

        /// <summary>
        /// Inserts the result at the given position (instrument nodes put theirs first).
        /// </summary>
        public void Add(ResultController result, int index)
        {
            lock (results)
            {
                results.Insert(Math.Min(index, results.Count), result);
            }
        }

        public void Close(StatusType status)
        {
            this.Status = status;
            this.Closed = true;
        }
    }

    /// <summary>
    /// What the report database lists of a report.
    /// </summary>
    [Serializable]
    public class ReportProperties
    {
        public ReportProperties(string name, string planName, DateTime date)
        {
            this.Name = name;
            this.PlanName = planName;
            this.Date = date;
        }

        public string Name { get; private set; }

        public string PlanName { get; private set; }

        public DateTime Date { get; private set; }

        public ResultType Result { get; internal set; }
    }

    /// <summary>
    /// How reports are made and shown.
    /// </summary>
    [Serializable]
    public class ReportOptions
    {
        public bool FailuresOnly { get; set; }

        public bool ShowPassFailDialog { get; set; }

        public string ReportFolder { get; set; }
    }
}
