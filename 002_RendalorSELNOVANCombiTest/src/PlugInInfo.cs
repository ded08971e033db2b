using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// This class defines plugIn information.
    /// </summary>
    public class PlugInInfo
    {
        /// <summary>
        /// Fields are readonly and set only in the constructor, so an instance never changes after
        /// creation.
        /// </summary>
        private readonly string name;
        private readonly string partNumber;
        private readonly Version version;
        private readonly string information;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name">PlugIn name</param>
        /// <param name="partNumber">PlugIn part number</param>
        /// <param name="version">PlugIn version</param>
        /// <param name="information">PlugIn description</param> 
        public PlugInInfo(string name, string partNumber, Version version, string information)
        {
            // Arguments are stored as given with no null check, so any property may return null.
            this.name = name;
            this.partNumber = partNumber;
            // The Version reference is kept as passed; Version objects cannot be changed after
            // construction.
            this.version = version;
            this.information = information;
        }

        /// <summary>
        /// Name of the Plug-In file.
        /// </summary>
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// Part number of the Plug-In.
        /// </summary>
        public string PartNumber
        {
            get { return partNumber; }
        }
        /// <summary>
        /// Version number of the Plug-In.
        /// </summary>
        public Version Version
        {
            get { return version; }
        }
        /// <summary>
        /// Description of what functions are added by the PlugIn
        /// </summary>
        public string Information
        {
            get { return information; }
        }
    }
}
