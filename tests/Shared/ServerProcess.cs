using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Zenvivo.TestSupport
{
    /// <summary>
    /// Runs the server replacement (stubs/UtopiaServer, copied into the test output) under Mono on a
    /// free loopback port, its content under the given folder and, when given, from another seed
    /// file. Dispose stops it and deletes the folder. Shared by the test projects that call it.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly Process _process;
        private readonly string _folder;
        private bool _disposed;

        public ServerProcess(string folder, string seed = null)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            var port = FreePort();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UtopiaServer.exe");
            var arguments = $"\"{exe}\" {port} \"{Path.Combine(folder, "content")}\"" + (seed == null ? "" : $" \"{seed}\"");
            _process = Process.Start(new ProcessStartInfo("mono", arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            var line = Task.Run(() => _process.StandardOutput.ReadLine());
            if (!line.Wait(30000) || line.Result == null || !line.Result.StartsWith("listening on"))
            {
                Dispose();
                throw new InvalidOperationException("The server replacement did not start: " + (line.IsCompleted ? line.Result : "timeout"));
            }

            Url = $"http://127.0.0.1:{port}";
        }

        public string Url { get; }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The server stops when its input ends.
            _process.StandardInput.Close();
            if (!_process.WaitForExit(5000))
            {
                _process.Kill();
            }
            _process.Dispose();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
