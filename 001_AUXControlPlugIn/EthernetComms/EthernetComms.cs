using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AUXControlPlugIn.EthernetComms {
    /// <summary>
    /// Communication type that talks to the instrument over a TCP connection. Messages are lines
    /// ended by "\n"; service requests are found by asking "*STB?" and testing bit 6 of the status
    /// byte, on a background timer while <see cref="ServiceRequest"/> has handlers.
    /// </summary>
    /// <remarks>
    /// MEF creates one shared instance, which several steps use one after another; Dispose closes
    /// the connection and a later Initialize opens it again. The poll reads the next line as the
    /// answer to "*STB?", so replies still pending when it runs must be received (or cleared)
    /// first.
    /// </remarks>
    [Export( typeof( IAUXComms ) )]
    public class EthernetComms : IAUXComms {
        /// <summary>
        /// The host used when the settings name none.
        /// </summary>
        private const string DefaultHost = "127.0.0.1";

        /// <summary>
        /// The port used when the settings name none.
        /// </summary>
        private const int DefaultPort = 5025;

        /// <summary>
        /// Longest wait, in milliseconds, for a connection or for data before giving up.
        /// </summary>
        private const int Timeout = 5000;

        /// <summary>
        /// Time between two service request polls, in milliseconds.
        /// </summary>
        private const int PollInterval = 100;

        /// <summary>
        /// Status byte bit that signals a service request (bit 6, value 64).
        /// </summary>
        private const int ServiceRequestBit = 0x40;

        /// <summary>
        /// Latin-1 maps each byte to one char and back, so a received line keeps every byte.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding( 28591 );

        /// <summary>
        /// Guards the connection and every exchange on it, so a poll never splits a transfer.
        /// </summary>
        private readonly object ioLock = new object( );

        private readonly object eventLock = new object( );

        /// <summary>
        /// Bytes read from the socket but not yet handed to a caller.
        /// </summary>
        private readonly MemoryStream pending = new MemoryStream( );

        private string host = DefaultHost;

        private int port = DefaultPort;

        private TcpClient client;

        private NetworkStream stream;

        private System.Threading.Timer pollTimer;

        private EventHandler serviceRequest;

        /// <summary>
        /// Raised, on a timer thread, when a poll finds a service request pending. Polling runs
        /// only while this event has handlers and the connection is open.
        /// </summary>
        public event EventHandler ServiceRequest {
            add {
                lock ( this.eventLock ) {
                    this.serviceRequest += value;
                }
            }
            remove {
                lock ( this.eventLock ) {
                    this.serviceRequest -= value;
                }
            }
        }

        /// <summary>
        /// Always true: service requests are found by polling the status byte.
        /// </summary>
        public bool ProvidesServiceRequests {
            get { return true; }
        }

        /// <summary>
        /// Short description of the settings, e.g. "TCP 127.0.0.1:5025".
        /// </summary>
        public string SettingsInfo {
            get { return string.Format( CultureInfo.InvariantCulture, "TCP {0}:{1}", this.host, this.port ); }
        }

        /// <summary>
        /// The settings as XML, e.g. &lt;Ethernet&gt;&lt;Host&gt;127.0.0.1&lt;/Host&gt;&lt;Port&gt;5025&lt;/Port&gt;&lt;/Ethernet&gt;.
        /// </summary>
        public string XmlSettings {
            get { return ToXml( this.host, this.port ); }
        }

        /// <summary>
        /// Takes the host and port from the settings and connects, closing any earlier connection.
        /// </summary>
        /// <param name="xmlSettings">Settings XML; null or empty means the defaults.</param>
        /// <returns>False when the settings cannot be read; true once connected.</returns>
        /// <exception cref="InvalidOperationException">The connection could not be opened; the
        /// message names the host and port.</exception>
        public bool Initialize( string xmlSettings ) {
            string newHost;
            int newPort;

            if ( !TryParse( xmlSettings, out newHost, out newPort ) ) {
                return false;
            }

            lock ( this.ioLock ) {
                this.Close( );

                this.host = newHost;
                this.port = newPort;

                TcpClient newClient = new TcpClient( );

                try {
                    IAsyncResult connecting = newClient.BeginConnect( this.host, this.port, null, null );

                    if ( !connecting.AsyncWaitHandle.WaitOne( Timeout ) ) {
                        throw new TimeoutException( string.Format( "No answer within {0} ms.", Timeout ) );
                    }

                    newClient.EndConnect( connecting );
                } catch ( Exception ex ) {
                    newClient.Close( );
                    throw new InvalidOperationException( string.Format( "Could not connect to {0}:{1}. {2}", this.host, this.port, ex.Message ), ex );
                }

                newClient.NoDelay = true;
                this.client = newClient;
                this.stream = newClient.GetStream( );
                this.pollTimer = new System.Threading.Timer( this.PollTimerTick, null, PollInterval, PollInterval );
            }

            return true;
        }

        /// <summary>
        /// Discards the bytes already received and those waiting on the connection.
        /// </summary>
        public void Clear( ) {
            lock ( this.ioLock ) {
                NetworkStream connection = this.GetStream( );
                byte[] buffer = new byte[ 4096 ];

                this.pending.SetLength( 0 );

                while ( connection.DataAvailable ) {
                    if ( connection.Read( buffer, 0, buffer.Length ) == 0 ) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the data as given; nothing is appended.
        /// </summary>
        /// <param name="data">Data to write to the instrument.</param>
        public void Send( byte[] data ) {
            if ( data == null ) {
                throw new ArgumentNullException( "data" );
            }

            lock ( this.ioLock ) {
                this.GetStream( ).Write( data, 0, data.Length );
            }
        }

        /// <summary>
        /// Returns what has arrived, up to bufferSize bytes, waiting up to <see cref="Timeout"/>
        /// for the first byte.
        /// </summary>
        /// <param name="bufferSize">Largest number of bytes to return.</param>
        /// <returns>Between 1 and bufferSize bytes.</returns>
        /// <exception cref="TimeoutException">Nothing arrived in time.</exception>
        public byte[] Receive( int bufferSize ) {
            if ( bufferSize <= 0 ) {
                throw new ArgumentOutOfRangeException( "bufferSize", "The buffer size must be positive." );
            }

            lock ( this.ioLock ) {
                if ( this.pending.Length == 0 ) {
                    this.ReadMore( );
                }

                return this.Take( (int)Math.Min( bufferSize, this.pending.Length ), 0 );
            }
        }

        /// <summary>
        /// Reads one line and returns it without its "\n" (and a "\r" before it), waiting up to
        /// <see cref="Timeout"/> for each part of it.
        /// </summary>
        /// <returns>The line received.</returns>
        /// <exception cref="TimeoutException">No complete line arrived in time.</exception>
        public string Receive( ) {
            lock ( this.ioLock ) {
                return this.ReadLine( );
            }
        }

        /// <summary>
        /// Shows a dialog for host and port, starting from the given settings. On OK the new
        /// settings also become this instance's <see cref="XmlSettings"/> and
        /// <see cref="SettingsInfo"/>; an open connection is kept until the next Initialize.
        /// </summary>
        /// <param name="xmlSettings">Settings to start from; unreadable settings show the defaults.</param>
        /// <returns>The new settings XML, or an empty string when cancelled.</returns>
        public string ShowDialog( string xmlSettings ) {
            string shownHost;
            int shownPort;

            if ( !TryParse( xmlSettings, out shownHost, out shownPort ) ) {
                shownHost = DefaultHost;
                shownPort = DefaultPort;
            }

            using ( EthernetSettingsForm form = new EthernetSettingsForm( shownHost, shownPort ) ) {
                if ( form.ShowDialog( ) != DialogResult.OK ) {
                    return string.Empty;
                }

                this.host = form.Host;
                this.port = form.Port;
            }

            return this.XmlSettings;
        }

        /// <summary>
        /// Asks the status byte with "*STB?" and tests bit 6.
        /// </summary>
        /// <returns><see langword="true"/> if a service request is pending; otherwise, <see langword="false"/>.</returns>
        /// <exception cref="FormatException">The answer was not a number.</exception>
        public bool PollServiceRequest( ) {
            lock ( this.ioLock ) {
                byte[] query = Encoding.ASCII.GetBytes( "*STB?\n" );
                this.GetStream( ).Write( query, 0, query.Length );

                string answer = this.ReadLine( ).Trim( );
                int status;

                if ( !int.TryParse( answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out status ) ) {
                    throw new FormatException( string.Format( "'{0}' is not a status byte.", answer ) );
                }

                return ( status & ServiceRequestBit ) != 0;
            }
        }

        /// <summary>
        /// Closes the connection and stops polling. The instance can be initialized again.
        /// </summary>
        public void Dispose( ) {
            lock ( this.ioLock ) {
                this.Close( );
            }
        }

        /// <summary>
        /// The name shown to users; extensions are found by it.
        /// </summary>
        public override string ToString( ) {
            return "Ethernet (TCP)";
        }

        /// <summary>
        /// Reads host and port; missing elements keep their defaults. Null or empty settings are
        /// the defaults; anything that is not XML, or a port outside 1 to 65535, fails.
        /// </summary>
        private static bool TryParse( string xmlSettings, out string host, out int port ) {
            host = DefaultHost;
            port = DefaultPort;

            if ( string.IsNullOrWhiteSpace( xmlSettings ) ) {
                return true;
            }

            XElement root;

            try {
                root = XElement.Parse( xmlSettings );
            } catch ( System.Xml.XmlException ) {
                return false;
            }

            XElement hostElement = root.Element( "Host" );
            XElement portElement = root.Element( "Port" );

            if ( hostElement != null && !string.IsNullOrWhiteSpace( hostElement.Value ) ) {
                host = hostElement.Value.Trim( );
            }

            if ( portElement != null ) {
                if ( !int.TryParse( portElement.Value.Trim( ), NumberStyles.Integer, CultureInfo.InvariantCulture, out port ) || port < 1 || port > 65535 ) {
                    return false;
                }
            }

            return true;
        }

        private static string ToXml( string host, int port ) {
            XElement root = new XElement( "Ethernet", new XElement( "Host", host ), new XElement( "Port", port ) );

            return root.ToString( SaveOptions.DisableFormatting );
        }

        /// <summary>
        /// Polls on a timer thread. A tick that finds the connection busy, or no handlers, does
        /// nothing; a failed poll is only traced, so the next tick tries again.
        /// </summary>
        private void PollTimerTick( object state ) {
            EventHandler handlers;

            lock ( this.eventLock ) {
                handlers = this.serviceRequest;
            }

            if ( handlers == null || !Monitor.TryEnter( this.ioLock ) ) {
                return;
            }

            bool requested = false;

            try {
                if ( this.stream != null ) {
                    requested = this.PollServiceRequest( );
                }
            } catch ( Exception ex ) {
                Trace.WriteLine( "Ethernet service request poll failed: " + ex.Message );
            } finally {
                Monitor.Exit( this.ioLock );
            }

            if ( requested ) {
                handlers( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Called with ioLock held.
        /// </summary>
        private void Close( ) {
            if ( this.pollTimer != null ) {
                this.pollTimer.Dispose( );
                this.pollTimer = null;
            }

            if ( this.client != null ) {
                this.client.Close( );
                this.client = null;
                this.stream = null;
            }

            this.pending.SetLength( 0 );
        }

        private NetworkStream GetStream( ) {
            if ( this.stream == null ) {
                throw new InvalidOperationException( "The Ethernet connection is not open." );
            }

            return this.stream;
        }

        /// <summary>
        /// Called with ioLock held. Waits up to <see cref="Timeout"/> and appends what arrives to
        /// the pending bytes.
        /// </summary>
        private void ReadMore( ) {
            NetworkStream connection = this.GetStream( );

            if ( !this.client.Client.Poll( Timeout * 1000, SelectMode.SelectRead ) ) {
                throw new TimeoutException( string.Format( "Nothing received from {0}:{1} within {2} ms.", this.host, this.port, Timeout ) );
            }

            byte[] buffer = new byte[ 4096 ];
            int count = connection.Read( buffer, 0, buffer.Length );

            if ( count == 0 ) {
                throw new IOException( string.Format( "The connection to {0}:{1} was closed.", this.host, this.port ) );
            }

            this.pending.Seek( 0, SeekOrigin.End );
            this.pending.Write( buffer, 0, count );
        }

        /// <summary>
        /// Called with ioLock held.
        /// </summary>
        private string ReadLine( ) {
            int searched = 0;

            while ( true ) {
                byte[] data = this.pending.GetBuffer( );
                int length = (int)this.pending.Length;
                int end = Array.IndexOf( data, (byte)'\n', searched, length - searched );

                if ( end >= 0 ) {
                    byte[] line = this.Take( end, 1 );
                    int count = line.Length;

                    if ( count > 0 && line[ count - 1 ] == '\r' ) {
                        count--;
                    }

                    return Latin1.GetString( line, 0, count );
                }

                searched = length;
                this.ReadMore( );
            }
        }

        /// <summary>
        /// Removes count bytes, plus skip bytes after them, from the front of the pending bytes
        /// and returns the count bytes.
        /// </summary>
        private byte[] Take( int count, int skip ) {
            byte[] data = this.pending.GetBuffer( );
            int length = (int)this.pending.Length;
            byte[] taken = new byte[ count ];
            int rest = length - count - skip;

            Buffer.BlockCopy( data, 0, taken, 0, count );
            Buffer.BlockCopy( data, count + skip, data, 0, rest );
            this.pending.SetLength( rest );

            return taken;
        }
    }
}
