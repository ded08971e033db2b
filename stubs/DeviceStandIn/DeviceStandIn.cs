// Stands in for the instrument that the Auxiliary Control plug-in talks to. It is not the
// instrument: it only answers enough of its line protocol (*CLS, *OPC, *STB?, echo) to run the
// plug-in and its tests without one.
namespace DeviceStandIn {
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Console stand-in for the instrument: listens on TCP 127.0.0.1 (port from the first argument,
    /// default 5025) and serves each client on a thread of its own. Messages are lines ended by
    /// "\n"; "*CLS" clears the status, "*OPC" makes a service request pending, "*STB?" answers the
    /// status byte (64 while a request is pending, else 0) and clears the request, and every other
    /// line is sent back as it came.
    /// </summary>
    public class Program {
        /// <summary>
        /// Latin-1 maps each byte to one char and back, so echoed lines keep every byte as sent.
        /// </summary>
        private static readonly Encoding Bytes = Encoding.GetEncoding( 28591 );

        private readonly object statusLock = new object( );

        private bool serviceRequestPending;

        /// <summary>
        /// Starts listening and accepts clients until the process is ended.
        /// </summary>
        /// <param name="args">Optional port number as the first argument.</param>
        /// <returns>Non-zero when the port argument is invalid.</returns>
        public static int Main( string[] args ) {
            int port = 5025;

            if ( args.Length > 0 && ( !int.TryParse( args[ 0 ], out port ) || port < 1 || port > 65535 ) ) {
                Console.Error.WriteLine( "Usage: DeviceStandIn [port]" );
                return 1;
            }

            new Program( ).Run( port );
            return 0;
        }

        private void Run( int port ) {
            TcpListener listener = new TcpListener( IPAddress.Loopback, port );
            listener.Start( );
            Console.WriteLine( "Device stand-in listening on 127.0.0.1:{0}", port );

            while ( true ) {
                TcpClient client = listener.AcceptTcpClient( );
                Thread thread = new Thread( ( ) => this.Serve( client ) );
                thread.IsBackground = true;
                thread.Start( );
            }
        }

        /// <summary>
        /// Reads lines until the client closes the connection. The status is shared by all
        /// clients, as it would be on the instrument.
        /// </summary>
        private void Serve( TcpClient client ) {
            string peer = client.Client.RemoteEndPoint.ToString( );
            Console.WriteLine( "Client connected: {0}", peer );

            try {
                using ( client )
                using ( NetworkStream stream = client.GetStream( ) )
                using ( StreamReader reader = new StreamReader( stream, Bytes ) ) {
                    string line;

                    while ( ( line = ReadLine( reader ) ) != null ) {
                        string reply = this.Handle( line );

                        if ( reply != null ) {
                            byte[] data = Bytes.GetBytes( reply + "\n" );
                            stream.Write( data, 0, data.Length );
                        }
                    }
                }
            } catch ( IOException ) {
                // The client dropped the connection; nothing to clean up beyond the usings.
            }

            Console.WriteLine( "Client disconnected: {0}", peer );
        }

        /// <summary>
        /// Reads up to the next "\n" and drops it and a "\r" before it; a lone "\r" stays in the
        /// line. Returns null at the end of the stream.
        /// </summary>
        private static string ReadLine( StreamReader reader ) {
            StringBuilder line = new StringBuilder( );
            int c;

            while ( ( c = reader.Read( ) ) != -1 ) {
                if ( c == '\n' ) {
                    if ( line.Length > 0 && line[ line.Length - 1 ] == '\r' ) {
                        line.Length--;
                    }

                    return line.ToString( );
                }

                line.Append( (char)c );
            }

            return line.Length > 0 ? line.ToString( ) : null;
        }

        /// <summary>
        /// Returns the reply to one message, or null when the message has none.
        /// </summary>
        private string Handle( string line ) {
            switch ( line.Trim( ).ToUpperInvariant( ) ) {
                case "*CLS":
                    lock ( this.statusLock ) { this.serviceRequestPending = false; }
                    return null;
                case "*OPC":
                    lock ( this.statusLock ) { this.serviceRequestPending = true; }
                    return null;
                case "*STB?":
                    lock ( this.statusLock ) {
                        bool pending = this.serviceRequestPending;
                        this.serviceRequestPending = false;
                        return pending ? "64" : "0";
                    }
                default:
                    return line;
            }
        }
    }
}
