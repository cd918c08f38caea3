using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UtopiaClientSharedResources.Configuration;

namespace UtopiaAPIAccess.Tests
{
    /// <summary>
    /// Starts the server replacement (stubs/UtopiaServer) under Mono on a free loopback port with a
    /// temp content folder, and points the client at it through ServerEndpoint.json in a temp app
    /// data folder, as a user would.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Alice = "alice@example.test";
        public const string AlicePassword = "Alice-Pass-1";
        public const string Bob = "bob@example.test";
        public const string BobPassword = "Bob-Pass-1";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "zv-api-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process _server;

        public ServerFixture()
        {
            // Before anything reads SystemConfiguration.AppDataFolderPath.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_folder, "config"));
            Directory.CreateDirectory(SystemConfiguration.AppDataFolderPath);

            var port = FreePort();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UtopiaServer.exe");
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port} \"{Path.Combine(_folder, "content")}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            var line = Task.Run(() => _server.StandardOutput.ReadLine());
            if (!line.Wait(30000) || line.Result == null || !line.Result.StartsWith("listening on"))
            {
                Dispose();
                throw new InvalidOperationException("The server replacement did not start: " + (line.IsCompleted ? line.Result : "timeout"));
            }

            var url = $"http://127.0.0.1:{port}";
            File.WriteAllText(Path.Combine(SystemConfiguration.AppDataFolderPath, "ServerEndpoint.json"), JsonConvert.SerializeObject(new { Url = url, UtopiaUrl = url }));
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public Task LoginAsync(string user, string password) => UtopiaAPIClient.Managers.AuthenticationManager.Instance.AuthenticateAsync(user, password, null, null, false);

        public void Dispose()
        {
            // The server stops when its input ends.
            _server.StandardInput.Close();
            if (!_server.WaitForExit(5000))
            {
                _server.Kill();
            }
            _server.Dispose();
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
