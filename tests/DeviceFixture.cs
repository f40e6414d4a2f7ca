/*
 * Runs the Node.js device script from stubs/ember-device in a child process for the whole fixture
 * lifetime, and gives tests the loopback port it listens on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace atftestservice.Tests
{
    // Starts the Ember+ device stand-in of stubs/ember-device on a free loopback port.
    public class DeviceFixture : IDisposable
    {
        private readonly Process device;
        public int port { get; }

        public DeviceFixture()
        {
            port = freePort();
            string root = AppContext.BaseDirectory;
            // Walks upward from the test output folder, one parent per pass, until a folder holds
            // stubs/ember-device/device.js.
            while (!File.Exists(Path.Combine(root, "stubs", "ember-device", "device.js")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            ProcessStartInfo start = new ProcessStartInfo("node", Path.Combine(root, "stubs", "ember-device", "device.js") + " " + port);
            start.RedirectStandardOutput = true;
            device = Process.Start(start);
            // Blocks on the first line the script prints, so tests start only after it reports
            // that it is listening.
            if (!device.StandardOutput.ReadLine().Contains("listening"))
            {
                throw new Exception("The device stand-in did not start.");
            }
        }

        /// <summary>
        /// Binds port 0 so the OS picks a free loopback port, then releases it so the script can
        /// bind it.
        /// </summary>
        public static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            device.Kill();
        }
    }
}
