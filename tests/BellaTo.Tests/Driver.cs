using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenvivo.TestSupport;

// BellaTo's local API listens on the fixed port 9876, so no two BellaTo processes may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BellaTo.Tests
{
    /// <summary>
    /// Starts the server replacement (stubs/UtopiaServer) under Mono on a free loopback port with a
    /// temp content folder (tests/Shared/ServerProcess.cs); optionally from a
    /// seed whose account requires file version comments (that seed has no installer files).
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string Alice = "alice@example.test";
        private static readonly HttpClient Http = new HttpClient();
        private readonly ServerProcess _process;

        public Server() : this(false)
        {
        }

        internal Server(bool fileVersionCommentRequired)
        {
            var folder = Path.Combine(Path.GetTempPath(), "zv-bellato-server-" + Guid.NewGuid().ToString("N"));
            var seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            Directory.CreateDirectory(folder);
            if (fileVersionCommentRequired)
            {
                var text = File.ReadAllText(seed).Replace("\"fileVersionCommentRequired\": false", "\"fileVersionCommentRequired\": true");
                File.WriteAllText(seed = Path.Combine(folder, "seed.json"), text);
            }
            _process = new ServerProcess(folder, seed);
        }

        public string Url => _process.Url;

        /// <summary>The token answer (access_token, refresh_token, ...) for a form of the token endpoint.</summary>
        public JObject Token(string form)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Url + "/token") { Content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded") };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("<CLIENT_ID>:<CLIENT_SECRET>")));
            return JObject.Parse(Http.SendAsync(request).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }

        public JObject Login() => Token($"grant_type=password&username={Alice}&password=Alice-Pass-1");

        /// <summary>Calls the server's API as the web client would, returning the answer's body.</summary>
        public string Call(HttpMethod method, string path, JObject token, object body = null)
        {
            var request = new HttpRequestMessage(method, Url + "/" + path);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return Http.SendAsync(request).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        public JObject Node(string id, JObject token) => JObject.Parse(Call(HttpMethod.Get, "api/Node/" + id, token));

        /// <summary>The current bytes of a file node, as text.</summary>
        public string Content(string id, JObject token) => Call(HttpMethod.Get, $"api/FileDownload/{id}/{JsonConvert.DeserializeObject<string>(Call(HttpMethod.Post, "api/OneTimeToken", token, new { }))}", token);

        public void Dispose() => _process.Dispose();
    }

    /// <summary>
    /// Runs BellaTo.exe under Mono on the macOS stand-in with temp XDG_CONFIG_HOME and HOME folders
    /// (ServerEndpoint.json written first when a server is given), and speaks the stand-in's
    /// terminal protocol (stubs/MacOS/Host.cs): the test plays the user and the web page.
    /// </summary>
    public sealed class App : IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Process _process;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public App(string serverUrl, Action<string> prepareConfig = null)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BellaTo.Tests-" + Guid.NewGuid())).FullName;
            Directory.CreateDirectory(Config);
            Directory.CreateDirectory(Home);
            if (serverUrl != null)
            {
                File.WriteAllText(Path.Combine(Config, "ServerEndpoint.json"), JsonConvert.SerializeObject(new { Url = serverUrl, UtopiaUrl = serverUrl }));
            }
            prepareConfig?.Invoke(Config);

            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BellaTo.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Folder, "config");
            startInfo.EnvironmentVariables["HOME"] = Home;
            _process = Process.Start(startInfo);
            new Thread(() =>
            {
                string line;
                while ((line = _process.StandardOutput.ReadLine()) != null)
                {
                    _lines.Add(line);
                }
                _lines.CompleteAdding();
            }) { IsBackground = true }.Start();
        }

        public string Folder { get; }
        /// <summary>The app data folder (SystemConfiguration.AppDataFolderPath).</summary>
        public string Config => Path.Combine(Folder, "config", "Zenvivo");
        public string Home => Path.Combine(Folder, "home");

        /// <summary>
        /// Reads standard output up to the first line starting with one of the prefixes, returning
        /// the lines read.
        /// </summary>
        public List<string> ReadUntil(params string[] prefixes)
        {
            var lines = new List<string>();
            while (_lines.TryTake(out var line, TimeSpan.FromSeconds(60)))
            {
                lines.Add(line);
                if (prefixes.Any(line.StartsWith))
                {
                    return lines;
                }
            }
            throw new Exception($"No \"{string.Join("\" or \"", prefixes)}\" after: {string.Join(" | ", lines)}");
        }

        /// <summary>Reads standard output up to the first line containing text, returning that line.</summary>
        public string WaitFor(string text)
        {
            string line;
            while (!(line = ReadUntil("")[0]).Contains(text))
            {
            }
            return line;
        }

        public void Send(string line) => _process.StandardInput.WriteLine(line);

        /// <summary>Types an answer (or a command) and reads up to the next line with one of the prefixes.</summary>
        public List<string> Answer(string answer, params string[] prefixes)
        {
            Send(answer);
            return ReadUntil(prefixes);
        }

        /// <summary>Posts a script message as the page would; an object body is sent as JSON.</summary>
        public void Post(string name, object body) => Send(name + " " + (body as string ?? JsonConvert.SerializeObject(body)));

        /// <summary>
        /// Dismisses the update offer (when the server has a newer installer), waits for the page
        /// load, tells the app the page loaded and hands a fresh sign-in of Alice to it, as the web
        /// client does; returns the token answer once the local API knows the user.
        /// </summary>
        public JObject Login(Server server)
        {
            if (ReadUntil("LOAD:", "ASK: ALERT").Last() == "ASK: ALERT")
            {
                Answer("Dismiss", "LOAD:");
            }
            Send("APP_LOADED");
            var token = server.Login();
            Post("SUCCESSFUL_LOGIN", token.ToString(Formatting.None));
            Eventually(() => LocalApi(HttpMethod.Get, "api/IsUserAuthenticated", token).Key == HttpStatusCode.OK);
            return token;
        }

        /// <summary>Calls the local API on localhost:9876, with the token when given.</summary>
        public static KeyValuePair<HttpStatusCode, string> LocalApi(HttpMethod method, string path, JObject token = null, string body = null)
        {
            var request = new HttpRequestMessage(method, "http://localhost:9876/" + path);
            request.Headers.ConnectionClose = true;
            if (token != null)
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            }
            if (method != HttpMethod.Get)
            {
                request.Content = new StringContent(body ?? "", Encoding.UTF8, "application/json");
            }
            var response = Http.SendAsync(request).Result;
            return new KeyValuePair<HttpStatusCode, string>(response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public static void Eventually(Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < until, "The condition was not met in time.");
                Thread.Sleep(200);
            }
        }

        public bool ExitsWithZero() => _process.WaitForExit(30000) && _process.ExitCode == 0;

        /// <summary>Ends the input (the app quits), then removes the temp folders.</summary>
        public void Dispose()
        {
            try
            {
                _process.StandardInput.Close();
            }
            catch (IOException)
            {
            }
            if (!_process.WaitForExit(15000))
            {
                _process.Kill();
                _process.WaitForExit(5000);
            }
            _process.Dispose();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>One server replacement for all tests of this project.</summary>
    [CollectionDefinition("BellaTo")]
    public class BellaToCollection : ICollectionFixture<Server>
    {
    }
}
