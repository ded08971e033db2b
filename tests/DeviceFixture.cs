using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CombiTest.Tests
{
    /// <summary>
    /// Hosts the device stand-in (stubs/DeviceStandIn) on a background thread at a free loopback
    /// port, for as long as the test process runs.
    /// </summary>
    public sealed class DeviceFixture
    {
        public DeviceFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string port = Port.ToString(CultureInfo.InvariantCulture);
            new Thread(() => DeviceStandIn.Program.Main(new[] { port })) { IsBackground = true }.Start();

            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            throw new InvalidOperationException("The device stand-in did not start on port " + port + ".");
        }

        public int Port { get; }

        /// <summary>The Ethernet communication type's settings for this stand-in.</summary>
        public string EthernetSettings
        {
            get { return string.Format(CultureInfo.InvariantCulture, "<Ethernet><Host>127.0.0.1</Host><Port>{0}</Port></Ethernet>", Port); }
        }
    }
}
