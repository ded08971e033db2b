namespace AUXControlPlugIn.AUXControl
{
    using System;

    /// <summary>
    /// Selects the Communication Interface in the communication plugins folder that is used and its configuration.
    /// </summary>
    [Serializable]
    public class AUXControlConfig
    {
        /// <summary>
        /// Returns null while Information is unset.
        /// </summary>
        public override string ToString()
        {
            return Information;
        }

        /// <summary>
        /// All three properties must be non-null; nothing in this class sets them, and a null one
        /// makes this throw.
        /// </summary>
        public override int GetHashCode()
        {
            return this.CommsInterfaceName.GetHashCode() ^ this.XmlSettings.GetHashCode() ^ this.Information.GetHashCode();
        }

        /// <summary>
        /// This returns name the Communication Interface in the communication plugins that is used to communicate with the AUXControl (DUT).
        /// </summary>
        public string CommsInterfaceName { get; set; }

        /// <summary>
        /// This returns the configuration string used for the selected Communication Interface.
        /// </summary>
        public string XmlSettings { get; set; }

        /// <summary>
        /// This returns additional information about the selected Communication Interface and its configuration.
        /// </summary>
        public string Information { get; set; }
    }
}
