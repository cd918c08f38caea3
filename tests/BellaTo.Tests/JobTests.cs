using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharedLogic.Classes;
using Xunit;

namespace BellaTo.Tests
{
    /// <summary>
    /// The Mac client's jobs, each run through BellaTo.exe on the macOS stand-in against the server
    /// replacement, the test acting as the user and as the web page.
    /// </summary>
    [Collection("BellaTo")]
    public class JobTests
    {
        private readonly Server _server;

        public JobTests(Server server)
        {
            _server = server;
        }

        /// <summary>Navigates to a download URL, picks the folder, returns the lines up to the next OPEN: or ASK:.</summary>
        private static string Download(App app, string url, string folder)
        {
            app.Answer("NAVIGATE " + url, "ASK: PANEL");
            return app.Answer(folder, "OPEN:", "ASK:").Last();
        }


        /// <summary>
        /// Leaves a file checked out in an earlier session: the record the app keeps in
        /// CheckedOutFileInfo.dat and the local copy, as CheckOutManager writes them.
        /// </summary>
        private static string CheckedOutEarlier(string config, JObject node, string text)
        {
            var path = Path.Combine(config, "CheckedOutFiles", $"{node["fileInfo"]["id"]}.{Path.GetFileNameWithoutExtension((string)node["name"])}", (string)node["name"]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            var info = new CheckedOutFileInfo { FilePath = path, CheckedOutOn = File.GetLastWriteTime(path), LastModified = File.GetLastWriteTime(path), Node = node.ToObject<NodeModel>() };
            File.WriteAllText(Path.Combine(config, "CheckedOutFileInfo.dat"), JsonConvert.SerializeObject(new Dictionary<string, CheckedOutFileInfo> { [(string)node["id"]] = info }));
            return path;
        }

        private static bool IsCheckedOut(Server server, string id, JObject token) => server.Node(id, token)["checkoutInfo"].Type != JTokenType.Null;

        [Fact]
        public void LoginHandOffTokenRefreshAndLogout()
        {
            using (var app = new App(_server.Url))
            {
                var first = app.Login(_server);

                // The page refreshes the token; the old one stops working on the server.
                app.Send("REFRESHING_ACCESS_TOKEN");
                var refreshed = _server.Token("grant_type=refresh_token&refresh_token=" + first["refresh_token"]);
                app.Post("REFRESH_TOKEN_COMPLETE", new { accessToken = refreshed["access_token"], expiresIn = 3600 });
                Assert.Equal("OPEN: " + Path.Combine(app.Home, "welcome.txt"), Download(app, _server.Url + "/api/filedownload?id=108", app.Home));
                Assert.Equal(_server.Content("108", refreshed), File.ReadAllText(Path.Combine(app.Home, "welcome.txt")));

                app.Send("LOGOUT");
                App.Eventually(() => App.LocalApi(HttpMethod.Get, "api/IsUserAuthenticated", refreshed).Key == HttpStatusCode.Unauthorized);
            }
        }

        [Fact]
        public void DownloadsFilesWithPasswordsZipsAndSystemLogs()
        {
            using (var app = new App(_server.Url))
            {
                var token = app.Login(_server);

                var refused = Download(app, _server.Url + "/api/filedownload?id=106&password=wrong", app.Home);
                Assert.Equal("ASK: ALERT", refused);
                app.Answer("Ok", "JS:");
                Assert.Equal("OPEN: " + Path.Combine(app.Home, "salaries.txt"), Download(app, _server.Url + "/api/filedownload?id=106&password=open-sesame", app.Home));
                Assert.Equal((long)_server.Node("106", token)["size"], new FileInfo(Path.Combine(app.Home, "salaries.txt")).Length);

                var zip = Path.Combine(app.Home, "ZenvivoDownloads.zip");
                Assert.Equal("OPEN: " + zip, Download(app, _server.Url + "/api/zipfiledownload?ids=104,105", app.Home));
                using (var archive = ZipFile.OpenRead(zip))
                {
                    Assert.Equal(new[] { "contract.txt", "notes.txt" }, archive.Entries.Select(e => e.Name).OrderBy(n => n));
                }

                app.Answer("DOWNLOAD_SYSTEM_LOGS line one\\nline two", "ASK: PANEL");
                app.Send(app.Home);
                App.Eventually(() => File.Exists(Path.Combine(app.Home, "SystemLogs.txt")) && File.ReadAllText(Path.Combine(app.Home, "SystemLogs.txt")).Length > 0);
                Assert.Equal("line one\\nline two", File.ReadAllText(Path.Combine(app.Home, "SystemLogs.txt")));
            }
        }

        [Fact]
        public void LocalApiRoutesRequestsToTheClient()
        {
            using (var app = new App(_server.Url))
            {
                var token = app.Login(_server);

                Assert.Equal(HttpStatusCode.Unauthorized, App.LocalApi(HttpMethod.Get, "api/IsUserAuthenticated").Key);
                var unknown = App.LocalApi(HttpMethod.Get, "api/NoSuchRoute");
                Assert.Equal(HttpStatusCode.NotFound, unknown.Key);
                Assert.Equal("\"API Endpoint doesn't exist\"", unknown.Value);
                Assert.Equal("{\"isAuthenticated\":true}", App.LocalApi(HttpMethod.Get, "api/IsUserAuthenticated", token).Value);

                Assert.Equal(HttpStatusCode.OK, App.LocalApi(HttpMethod.Post, "api/GoToNode", token, "{\"nodeID\":\"105\"}").Key);
                app.WaitFor("\"nodeID\":\"105\",\"operationName\":\"navigateToNode\"");
                Assert.Equal(HttpStatusCode.OK, App.LocalApi(HttpMethod.Post, "api/Search", null, "{\"searchType\":0,\"count\":5}").Key);
                app.WaitFor("\"operationName\":\"performSearch\"");
                Assert.Equal(HttpStatusCode.OK, App.LocalApi(HttpMethod.Post, "api/CacheNodeProfile", token, "{\"nodeID\":105,\"profileName\":\"Invoice\"}").Key);
                Assert.Contains("setStoreAreaProfile", app.WaitFor("\"profileName\":\"Invoice\""));
                Assert.Equal("\"Scanner is not installed.\"", App.LocalApi(HttpMethod.Post, "api/OpenScanner").Value);

                // Once the scanner is installed, a request after the login opens it at once.
                const string scanner = "/Applications/Zenvivo Scanner.app";
                bool hadApplications = Directory.Exists("/Applications");
                Directory.CreateDirectory(scanner);
                try
                {
                    Assert.Equal(HttpStatusCode.OK, App.LocalApi(HttpMethod.Post, "api/OpenScanner").Key);
                    Assert.Equal("OPEN: " + scanner, app.ReadUntil("OPEN:").Last());
                }
                finally
                {
                    Directory.Delete(hadApplications ? scanner : "/Applications", true);
                }

                // The async route answers only when the check-out has ended, here with its error
                // dialog for an unknown node.
                var checkOut = Task.Run(() => App.LocalApi(HttpMethod.Post, "api/CheckOutNode", null, "\"999\""));
                Assert.Contains("TEXT: An unexpected error occurred while checking out node with id 999.", app.ReadUntil("ASK: ALERT"));
                Assert.False(checkOut.Wait(500));
                app.Send("Ok");
                Assert.Equal(HttpStatusCode.OK, checkOut.Result.Key);
            }
        }

        [Fact]
        public void ChecksOutAndInWithTheCommentDialogAndTheWatcher()
        {
            using (var server = new Server(true))
            {
                var web = server.Login();
                server.Call(HttpMethod.Post, "api/FileCheckInOut", web, new { nodeID = 110, operation = 1 });
                server.Call(HttpMethod.Post, "api/FileCheckInOut", web, new { nodeID = 105, operation = 1 });
                string budget = null;
                using (var app = new App(server.Url, config => budget = CheckedOutEarlier(config, server.Node("110", web), "draft")))
                {
                    app.Login(server);

                    // The watcher offers an edited, released file for check-in.
                    File.WriteAllText(budget, "edited");
                    app.ReadUntil("NOTIFY: ReadyForCheckIn_110");
                    Assert.Contains("TEXT: Your file is available for check in.", app.ReadUntil("ACTION:"));
                    app.Answer("MENU Enable Automatic Check In", "ASK: ALERT");
                    app.Send("Yes");
                    File.WriteAllText(budget, "edited again");
                    app.ReadUntil("NOTIFY: AutomaticallyCheckedIn_110");
                    Assert.Contains("ALERT: File Version Comment Required", app.ReadUntil("ASK: FIELD"));
                    app.Answer("second draft", "ASK: ALERT");
                    app.Send("Ok");
                    app.ReadUntil("NOTIFY: SuccessfullyCheckedIn_110");
                    Assert.Equal("edited again", server.Content("110", web));
                    Assert.False(IsCheckedOut(server, "110", web));
                    Assert.False(Directory.Exists(Path.GetDirectoryName(budget)));

                    // Check out lands the file in the check-out folder (this host cannot open it).
                    app.Post("CHECK_OUT", server.Node("104", web));
                    var contract = Path.Combine(app.Config, "CheckedOutFiles", "1113.contract", "contract.txt");
                    Assert.Contains("ALERT: Failed To Check Out File", app.ReadUntil("ASK: ALERT"));
                    app.Send("Ok");
                    Assert.Equal(server.Content("104", web), File.ReadAllText(contract));
                    Assert.True(IsCheckedOut(server, "104", web));
                    app.Post("CHECK_IN", new { node = server.Node("104", web), checkInWithChanges = false });
                    App.Eventually(() => !IsCheckedOut(server, "104", web));

                    // Checking in changes of a file with no local copy asks for the file.
                    var picked = Path.Combine(app.Home, "notes.txt");
                    File.WriteAllText(picked, "picked notes");
                    app.Post("CHECK_IN", new { node = server.Node("105", web), checkInWithChanges = true });
                    app.ReadUntil("ASK: PANEL");
                    app.Answer(picked, "ASK: FIELD");
                    app.Answer("picked", "ASK: ALERT");
                    app.Send("Ok");
                    App.Eventually(() => !IsCheckedOut(server, "105", web));
                    Assert.Equal("picked notes", server.Content("105", web));
                }
            }
        }

        [Fact]
        public void UploadsPendingFilesFromTheWatchFolderAndOpenWith()
        {
            using (var app = new App(_server.Url))
            {
                var token = app.Login(_server);
                var watch = Directory.CreateDirectory(Path.Combine(app.Home, "Watch")).FullName;
                app.Answer("MENU Select Watch Folder", "ASK: PANEL");
                app.Send(watch);
                File.WriteAllText(Path.Combine(watch, "budget.txt"), "new budget");
                var pending = JObject.Parse(PostedOperation(app.WaitFor("\"Name\":\"budget.txt\"")))["fileItems"][0];

                var upload = JArray.Parse(_server.Call(HttpMethod.Post, "api/FileUpload", token, new[] { new { nodeID = "110", length = 10 } }))[0];
                app.Post("FILE_UPLOAD", new { node = _server.Node("110", token), pendingFileId = pending["Id"], fileUploadIdentifier = upload["uploadIdentifier"] });
                app.WaitFor("{\"nodeId\":\"110\",\"operationName\":\"onFileUploadCompleteOperation\"}");
                Assert.Equal("new budget", _server.Content("110", token));
                App.Eventually(() => !File.Exists(Path.Combine(watch, "budget.txt")));

                // A cancelled upload is offered again; deleting it removes it from the watch folder.
                // The upload starts on a worker thread, so the page repeats its cancel until the
                // upload, once registered, stops between chunks.
                File.WriteAllBytes(Path.Combine(watch, "big.bin"), new byte[20000000]);
                pending = JObject.Parse(PostedOperation(app.WaitFor("\"Name\":\"big.bin\"")))["fileItems"][0];
                upload = JArray.Parse(_server.Call(HttpMethod.Post, "api/FileUpload", token, new[] { new { nodeID = "110", length = 20000000 } }))[0];
                app.Post("FILE_UPLOAD", new { node = _server.Node("110", token), pendingFileId = pending["Id"], fileUploadIdentifier = upload["uploadIdentifier"] });
                var offeredAgain = Task.Run(() => app.WaitFor("\"Id\":\"" + pending["Id"] + "\""));
                while (!offeredAgain.Wait(10))
                {
                    app.Send("CANCEL_UPLOAD " + upload["uploadIdentifier"]);
                }
                Assert.Equal("new budget", _server.Content("110", token));
                app.Send("DELETE_PENDING_FILE " + pending["Id"]);
                App.Eventually(() => !File.Exists(Path.Combine(watch, "big.bin")));

                // A file opened with the app is appended to a node.
                var extra = Path.Combine(app.Home, "extra.txt");
                File.WriteAllText(extra, " and more");
                app.Send("OPENFILE " + extra);
                pending = JObject.Parse(PostedOperation(app.WaitFor("\"Name\":\"extra.txt\"")))["fileItems"][0];
                var before = _server.Content("104", token);
                app.Post("APPEND", new { appendOperationIdentifier = "a1", fileId = pending["Id"], destinationNode = _server.Node("104", token), deleteAppendedNode = false, isPrependOperation = false, comment = "" });
                Assert.Contains("\"operationName\":\"onNodeAppendComplete\"", app.WaitFor("\"identifier\":\"a1\""));
                Assert.Equal(before + " and more", _server.Content("104", token));
            }
        }

        /// <summary>The operation object of a JS: line posting one to the page.</summary>
        private static string PostedOperation(string line) => line.Substring(line.IndexOf('{'), line.LastIndexOf('}') - line.IndexOf('{') + 1);

        [Fact]
        public void DragToFinderExportsFoldersAndFiles()
        {
            using (var app = new App(_server.Url))
            {
                var token = app.Login(_server);
                var finder = Directory.CreateDirectory(Path.Combine(app.Home, "Desktop")).FullName;

                // A dragged folder comes with its files; the password-protected one asks.
                app.Send($"DRAG {finder} {{\"NodeId\":\"103\",\"SelectedNodeIds\":\"103\"}}");
                Assert.Contains("TEXT: Please enter password for salaries.txt.", app.ReadUntil("ASK: FIELD"));
                app.Answer("open-sesame", "ASK: ALERT");
                Assert.Equal("DROPPED: " + Path.Combine(finder, "Contracts"), app.Answer("Ok", "DROPPED:").Last());
                Assert.Equal(new[] { "contract.txt", "notes.txt", "salaries.txt" }, Directory.GetFiles(Path.Combine(finder, "Contracts")).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(_server.Content("105", token), File.ReadAllText(Path.Combine(finder, "Contracts", "notes.txt")));

                // A node dragged outside the selection is dragged alone.
                app.Send($"DRAG {finder} {{\"NodeId\":\"108\",\"SelectedNodeIds\":\"103,104\"}}");
                Assert.Equal("DROPPED: " + Path.Combine(finder, "welcome.txt"), app.ReadUntil("DROPPED:").Last());

                // A failed export (a file where the folder goes) is reported to the drop destination.
                var blocked = Directory.CreateDirectory(Path.Combine(app.Home, "Blocked")).FullName;
                File.WriteAllText(Path.Combine(blocked, "Contracts"), "");
                app.Send($"DRAG {blocked} {{\"NodeId\":\"103\",\"SelectedNodeIds\":\"103\"}}");
                Assert.Equal("DROPPED: error " + Path.Combine(blocked, "Contracts"), app.ReadUntil("DROPPED:").Last());
            }
        }

        [Fact]
        public void MenuJobsPageDialogsAndTheLostConnectionDialog()
        {
            using (var own = new Server())
            using (var app = new App(own.Url))
            {
                app.Login(own);
                app.Answer("MENU Enter Quick Link", "ASK: FIELD");
                app.Answer(own.Url + "/#/node/105", "ASK: ALERT");
                app.Send("Ok");
                app.ReadUntil("LOAD: " + own.Url + "/#/node/105");
                app.Send("APP_LOADED");
                app.Send("MENU Zoom In");
                app.WaitFor("zoom = 1.1");
                app.Send("MENU Normal Size");
                app.WaitFor("zoom = 1;");
                app.Send("MENU Zenvivo Help");
                Assert.StartsWith("OPEN: https://", app.ReadUntil("OPEN:").Last());

                // The page's confirm() and file input.
                app.Answer("JSCONFIRM Leave this page?", "ASK: ALERT");
                Assert.Equal("CONFIRMED: false", app.Answer("Cancel", "CONFIRMED:").Last());
                app.Answer("JSCONFIRM Leave this page?", "ASK: ALERT");
                Assert.Equal("CONFIRMED: true", app.Answer("Ok", "CONFIRMED:").Last());
                var picked = Path.Combine(app.Home, "picked.txt");
                File.WriteAllText(picked, "x");
                app.Answer("FILEINPUT", "ASK: PANEL");
                Assert.Equal("CHOSEN: " + new System.Uri(picked).AbsoluteUri, app.Answer(picked, "CHOSEN:").Last());
                app.Answer("FILEINPUT directories", "ASK: PANEL");
                Assert.Equal("CHOSEN: " + new System.Uri(app.Home).AbsoluteUri + "/", app.Answer(app.Home, "CHOSEN:").Last());

                // The server goes away: Retry, then Change Server, first to a wrong address.
                own.Dispose();
                app.Send("HOST_CONNECTION_LOST");
                Assert.Contains("BUTTON: 2 Change Server", app.ReadUntil("ASK: ALERT"));
                app.Answer("Retry", "ASK: ALERT");
                app.Answer("Change Server", "ASK: ALERT");
                app.Answer("Connect Manually", "ASK: FIELD");
                app.Answer("http://127.0.0.1:1", "ASK: ALERT");
                Assert.Contains("ALERT: Invalid Zenvivo Connection Address", app.Answer("Ok", "ASK: ALERT"));
                app.Answer("Ok", "ASK: FIELD");
                app.Answer(_server.Url, "ASK: ALERT");
                app.Send("Ok");
                App.Eventually(() => File.ReadAllText(Path.Combine(app.Config, "ServerEndpoint.json")).Contains(_server.Url));

                // The update comes from the new server; the app quits to install it. The offer
                // stays open past the 5 s check interval of the lost-connection dialogs, which
                // stopped checking when answered by hand.
                app.Answer("MENU Check for Updates", "ASK: ALERT");
                Thread.Sleep(6000);
                Assert.DoesNotContain("ENDED: ALERT", app.Answer("Update", "ASK: PANEL"));
                app.Send(app.Home);
                var installer = Path.Combine(app.Home, "ZenvivoInstaller.dmg");
                var lines = app.ReadUntil("CLOSED: Zenvivo");
                Assert.Contains("OPEN: " + installer, lines);
                Assert.Contains("WINDOW: Downloading Update", lines);
                Assert.True(new FileInfo(installer).Length > 0);
            }
        }

        [Fact]
        public void NotificationButtonsCheckInAndNavigate()
        {
            var web = _server.Login();
            _server.Call(HttpMethod.Post, "api/FileCheckInOut", web, new { nodeID = 108, operation = 1 });
            string welcome = null;
            using (var app = new App(_server.Url, config => welcome = CheckedOutEarlier(config, _server.Node("108", web), "hello")))
            {
                app.Login(_server);
                File.WriteAllText(welcome, "hello again");
                app.ReadUntil("NOTIFY: ReadyForCheckIn_108");
                Assert.Contains("ACTION: Check In Now", app.ReadUntil("ACTION:"));
                app.Send("CLICK ReadyForCheckIn_108 action");
                app.ReadUntil("NOTIFY: SuccessfullyCheckedIn_108");
                Assert.Contains("TEXT: Your file was checked in successfully.", app.ReadUntil("TEXT:"));
                Assert.Equal("hello again", _server.Content("108", web));
                app.Send("CLICK SuccessfullyCheckedIn_108");
                app.WaitFor("{\"nodeID\":\"108\",\"operationName\":\"navigateToNode\"}");
            }
        }
    }
}
