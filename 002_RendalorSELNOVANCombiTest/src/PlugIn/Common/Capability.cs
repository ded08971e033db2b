using System;
using System.Collections.Generic;

namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Common
{
    /// <summary>
    /// One thing a plug-in can do. Capabilities form a tree under their instrument; each one names
    /// the task factory that a test node made from it uses.
    /// </summary>
    public class Capability : ITreeItem
    {
        private readonly string name;
        private readonly Type taskFactoryType;
        private readonly Dictionary<string, Capability> capabilities = new Dictionary<string, Capability>();
        private Capability parent;

        public Capability(string name, Type taskFactoryType)
        {
            this.name = name;
            this.taskFactoryType = taskFactoryType;
            this.EnabledDefault = true;
        }

        /// <summary>
        /// A child capability registers itself with its parent.
        /// </summary>
        public Capability(string name, Capability parent, Type taskFactoryType)
            : this(name, taskFactoryType)
        {
            if (parent != null)
            {
                parent.AddChild(this);
            }
        }

        public string Name
        {
            get { return name; }
        }

        public Capability Parent
        {
            get { return parent; }
        }

        public Dictionary<string, Capability> Capabilities
        {
            get { return capabilities; }
        }

        public Type TaskFactoryType
        {
            get { return taskFactoryType; }
        }

        public bool DontAllowFloatingInstrument { get; set; }

        public bool AutoCreateChildren { get; set; }

        public bool EnabledDefault { get; set; }

        public bool Locked { get; set; }

        public bool SingleInstanceOnly { get; set; }

        public bool SeparatorOnly { get; set; }

        public virtual bool IsInstrument
        {
            get { return false; }
        }

        /// <summary>
        /// The instrument at the top of this capability's tree.
        /// </summary>
        public Instrument Instrument
        {
            get
            {
                Capability capability = this;
                while (capability != null && !capability.IsInstrument)
                {
                    capability = capability.parent;
                }
                return capability as Instrument;
            }
        }

        /// <summary>
        /// The path of the plug-in's dynamic library.
        /// </summary>
        public string PathName
        {
            get
            {
                Instrument instrument = this.Instrument;
                return instrument != null ? instrument.GetType().Assembly.Location : string.Empty;
            }
        }

        /// <summary>
        /// Finds this capability or the nearest of its ancestors with the given name.
        /// </summary>
        public Capability FindParent(string name)
        {
            Capability capability = this;
            while (capability != null && capability.Name != name)
            {
                capability = capability.parent;
            }
            return capability;
        }

        protected void AddChild(Capability child)
        {
            child.parent = this;
            capabilities.Add(child.Name, child);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
