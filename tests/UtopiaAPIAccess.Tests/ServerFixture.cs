using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UtopiaClientSharedResources.Configuration;
using Zenvivo.TestSupport;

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
        private readonly ServerProcess _server;

        public ServerFixture()
        {
            // Before anything reads SystemConfiguration.AppDataFolderPath.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_folder, "config"));
            Directory.CreateDirectory(SystemConfiguration.AppDataFolderPath);

            _server = new ServerProcess(_folder);
            File.WriteAllText(Path.Combine(SystemConfiguration.AppDataFolderPath, "ServerEndpoint.json"), JsonConvert.SerializeObject(new { Url = _server.Url, UtopiaUrl = _server.Url }));
        }

        public Task LoginAsync(string user, string password) => UtopiaAPIClient.Managers.AuthenticationManager.Instance.AuthenticateAsync(user, password, null, null, false);

        public void Dispose() => _server.Dispose();
    }
}
