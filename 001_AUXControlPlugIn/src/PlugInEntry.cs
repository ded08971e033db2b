using System.Collections.ObjectModel;

using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

using AUXControlPlugIn.TaskFactories;
using AUXControlPlugIn.SendTask;
using System;
using AUXControlPlugIn.AUXControl;
using AUXControlPlugIn.ReceiveTask;


namespace AUXControlPlugIn {
    /// <summary>
    /// Plugin creation for the PlugIn Framework.
    /// </summary>
    public class PlugInEntry : Instrument {
        /// <summary>
        /// Constructor
        /// </summary>
        public PlugInEntry( )
            : 
            base( "Auxiliary Control", typeof( AUXControlPlugIn.TaskFactories.AUXControlTaskFactory ), new Version( 1, 1 ) ) {

            //Set the part number for this PlugIn
            base.PartNumber = "MX880004A";

            // Extension folders are resolved against the application base directory, not the
            // plug-in's own location.
            base.Information = "Auxiliary Control Plug-in allowing simple communication to an auxiliary device via various transports, NI VISA/Serial/Ethernet";

            base.HelpFileName = string.Empty;

            this.Floating = true;

            this.DontAllowFloatingInstrument = true;

            InitializeCapabilities( );

            // Must run at construction so that forms and tasks can later look up communication
            // types, formatters and verifiers through ExtensionDiscovery.
            LoadExtensions( );
        }

        /// <summary>
        /// Each extension kind is loaded separately so that a failure names the kind that failed;
        /// the original error is kept as the inner exception and the first failure stops the rest
        /// from loading.
        /// </summary>
        private void LoadExtensions( ) {
            try {
                string commsPath = System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "AuxControl", "CommunicationTypes" );
                ExtensionDiscovery<IAUXComms>.Initialize( commsPath );
            } catch ( Exception ex ) {
                throw new System.InvalidOperationException( "Could not add all communication types.", ex );
            }

            try {
                string formattersPath = System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "AuxControl", "Formatters" );
                ExtensionDiscovery<IReceivedDataFormatter>.Initialize( formattersPath );
            }
            catch ( Exception ex ) {
                throw new System.InvalidOperationException( "Could not add all Formatters.", ex );
            }
            
            try {
                string verifiersPath = System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "AuxControl", "Verifiers" );
                ExtensionDiscovery<IReceivedDataVerifier>.Initialize( verifiersPath );
            }
            catch ( Exception ex ) {
                throw new System.InvalidOperationException( "Could not add all Verifiers.", ex );
            }
        }


        /// <summary>
        /// This method is called by the CombiTest Framework when it is deserializing remote Tasks.
        /// </summary>
        /// <returns>A collection of types that the Framework does not know.</returns>
        /// <remarks>
        /// When a local request is received with remote Tasks it serializes the request to send to the
        /// ATF process, which creates a new App domain, loads the CombiTest.Common.dll file and then loads
        /// all of the PlugIn.dll files in the PlugIns directory including this PlugIn.
        /// <para>
        /// It then deserialize the request. Runtime exceptions will be thrown if this PlugIn does not know
        /// about any custom configuration object types contained as part of the Tasks, so these types are
        /// returned here.
        /// </para>
        /// </remarks>
        public override Collection<Type> ObjectTypes( ) {
            // These types must be listed so remote task configurations that contain them can be
            // deserialized in the other app domain.
            return new Collection<Type> {
                typeof(Command),
                typeof(CommandList)
            };
        }

        /// <summary>
        /// Builds two top-level groups, Control and Communication; child capabilities attach to
        /// their parent through the constructor, so only the two roots are added.
        /// </summary>
        private void InitializeCapabilities( ) {
            Capability control = new Capability( "Control", typeof( ControlTaskFactory ) );
            control.DontAllowFloatingInstrument = true;

            Capability clear = new Capability( "Clear", control, typeof( ClearTaskFactory ) );
            clear.DontAllowFloatingInstrument = true;

            Capability waitDelay = new Capability( "Wait for Time Delay", control, typeof( WaitForDelayTaskFactory ) );
            waitDelay.DontAllowFloatingInstrument = true;

            Capability waitSRQ = new Capability( "Wait for Service Request", control, typeof( WaitForSRQTaskFactory ) );
            waitSRQ.DontAllowFloatingInstrument = true;

            Capability communication = new Capability( "Communication", typeof( CommunicationTaskFactory ) );
            communication.DontAllowFloatingInstrument = true;

            Capability send = new Capability( "Send", communication, typeof( SendTaskFactory ) );
            send.DontAllowFloatingInstrument = true;

            Capability receive = new Capability( "Receive", communication, typeof( ReceiveTaskFactory ) );
            receive.DontAllowFloatingInstrument = true;

            this.Add( control );
            this.Add( communication );
        }
    }
}
