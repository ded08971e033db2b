using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public enum LoopMode
    {
        Disabled,
        Count,
        Fixed = Count,
        LoopCounter = Count,
        Continuous,
        Infinite = Continuous
    }

    /// <summary>
    /// How often a plan runs: once (the default), a number of passes, or until stopped.
    /// </summary>
    [Serializable]
    public class LoopSettings
    {
        public LoopSettings()
            : this(LoopMode.Disabled, 1)
        {
        }

        public LoopSettings(LoopMode mode, int loopCount)
        {
            this.Mode = mode;
            this.LoopCount = loopCount;
        }

        public LoopMode Mode { get; private set; }

        /// <summary>
        /// The total number of passes in Count mode.
        /// </summary>
        public int LoopCount { get; private set; }

        public bool Looping
        {
            get { return this.Mode != LoopMode.Disabled; }
        }
    }

    public interface IProperties
    {
        string Name { get; }
        string Description { get; set; }
        string Author { get; set; }
        DateTime Created { get; }
    }

    /// <summary>
    /// What the catalog lists of a plan.
    /// </summary>
    [Serializable]
    public class Properties : IProperties
    {
        public Properties(string name)
        {
            this.Name = name;
            this.Created = DateTime.Now;
            this.Description = string.Empty;
            this.Author = Environment.UserName;
        }

        public string Name { get; internal set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public DateTime Created { get; private set; }
    }

    /// <summary>
    /// Several plans that run together and report into one report.
    /// </summary>
    [Serializable]
    public class MultiPlan : IEnumerable<Plan>, ICatalogItem<Properties>
    {
        private readonly Collection<Plan> plans = new Collection<Plan>();

        public MultiPlan(string name)
        {
            this.Properties = new Properties(name);
        }

        public string Name
        {
            get { return this.Properties.Name; }
        }

        public Properties Properties { get; private set; }

        public int Count
        {
            get { return plans.Count; }
        }

        public void Add(Plan plan)
        {
            plans.Add(plan);
        }

        public IEnumerator<Plan> GetEnumerator()
        {
            return plans.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Ends what a node's task opened when the plan ran; a node whose task opened nothing has
    /// nothing to end.
    /// </summary>
    public class FinalizeElement
    {
        private readonly TaskFactory task;

        public FinalizeElement(TaskFactory task)
        {
            this.task = task;
        }

        public bool Execute()
        {
            if (task == null || !task.CanInitialize)
            {
                return true;
            }
            IInitialize initialize = task.CreateInitializeObject();
            if (initialize == null || !Execution.ExecutionRunner.Finalized(initialize))
            {
                return true;
            }
            try
            {
                return initialize.Finalize();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
