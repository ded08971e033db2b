namespace AUXControlPlugIn
{
    using System;

    /// <summary>
    /// Contract for a communication plugin, selected by AUXControlConfig.CommsInterfaceName and set
    /// up from its XmlSettings. It extends IDisposable, so whoever creates an implementation must
    /// dispose it. Service requests arrive through the ServiceRequest event when
    /// ProvidesServiceRequests is true; otherwise they have to be found with PollServiceRequest.
    /// ShowDialog takes the current settings and returns the edited string.
    /// </summary>
    public interface IAUXComms : IDisposable
    {
        /// <summary>
        /// This event is raised when an SRQ message is received.
        /// </summary>
        event EventHandler ServiceRequest;

        /// <summary>
        /// Initializes the Communications Plugin with the xmlSettings.
        /// </summary>
        /// <param name="xmlSettings">String containing the XML with settings.</param>
        /// <returns>True if the Communications Plugin Initializes correctly with the xmlSettings; False if not.</returns>
        bool Initialize(string xmlSettings);

        /// <summary>
        /// Clears the DUT port.
        /// </summary>
        void Clear();

        /// <summary>
        /// Writes the data to the DUT.
        /// </summary>
        /// <param name="data">Data to write to the DUT.</param>
        void Send(byte[] data);

        /// <summary>
        /// Receives the data from the DUT.
        /// </summary>
        /// <param name="bufferSize">Size of the receive buffer.</param>
        /// <returns>Data received from the DUT.</returns>
        byte[] Receive(int bufferSize);

        /// <summary>
        /// Receives a string from the DUT.
        /// </summary>
        /// <returns>String received from the DUT.</returns>
        string Receive();

        /// <summary>
        /// This method is called to create and display the configuration form for modifying the settings of the Communication Plugin.
        /// </summary>
        /// <returns>A string containing the settings from the form.</returns>
        string ShowDialog(string xmlSettings);

        /// <summary>
        /// Indicates if the Communication interface provides access to instrument's service requests. If it does not, <see cref="IAUXComms.PollServiceRequest()"/> can be called to poll the instrument for service requests.
        /// </summary>
        bool ProvidesServiceRequests { get; }

        /// <summary>
        /// The Settings Information String.
        /// </summary>
        string SettingsInfo { get; }

        /// <summary>
        /// The XML Settings String
        /// </summary>
        string XmlSettings { get; }

        /// <summary>
        /// Poll the instrument to see if a service request is pending.
        /// </summary>
        /// <returns><see langword="true"/> if a service request is pending; otherwise, <see langword="false"/>.</returns>
        bool PollServiceRequest();
    }
}
