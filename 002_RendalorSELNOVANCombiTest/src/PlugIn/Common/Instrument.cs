using System;
using System.Collections.ObjectModel;

namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Common
{
    /// <summary>
    /// The root capability of a plug-in. The program creates one of each public Instrument subclass
    /// it finds in the plug-in folder.
    /// </summary>
    public abstract class Instrument : Capability
    {
        private readonly Version version;

        protected Instrument(string name, Type taskFactoryType, Version version)
            : base(name, taskFactoryType)
        {
            this.version = version;
        }

        public Version Version
        {
            get { return version; }
        }

        public string PartNumber { get; set; }

        public string Information { get; set; }

        public string HelpFileName { get; set; }

        public bool Floating { get; set; }

        public override bool IsInstrument
        {
            get { return true; }
        }

        public void Add(Capability root)
        {
            AddChild(root);
        }

        /// <summary>
        /// Types of the plug-in's configuration objects that the framework must know to store and
        /// load them.
        /// </summary>
        public virtual Collection<Type> ObjectTypes()
        {
            return new Collection<Type>();
        }
    }
}
