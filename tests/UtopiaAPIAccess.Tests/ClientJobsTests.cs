/*
 * Exercises the API client's controllers against the server replacement started by ServerFixture,
 * one test per area: tokens and refresh, nodes, chunked upload and append, downloads with file
 * passwords and zips, check-out, account features, roles and permissions, user sessions and
 * endpoint probing. Each test signs in through the fixture as Alice or Bob, whose role IDs the
 * assertions give as 10 and 11, and checks node IDs and names from the seeded content. Tests that
 * point EndpointSettingsManager at another URL restore it in finally, because every controller
 * used afterwards reads that shared setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Controllers;
using UtopiaAPIAccess.Managers;
using UtopiaAPIClient.Controllers;
using UtopiaAPIClient.Managers;
using Xunit;
using Zenvivo.TestSupport;
using static UtopiaAPIAccess.Tests.ServerFixture;

namespace UtopiaAPIAccess.Tests
{
    /// <summary>
    /// Each job group of the API client, called through its own controllers against the server
    /// replacement. The client holds one signed-in user per process, so the tests run one at a time
    /// and each signs in first.
    /// </summary>
    public class ClientJobsTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// xUnit gives every test in the class this same fixture, so they share one server and one
        /// set of content; nodes, check-outs and groups a test creates are still there for the next
        /// one.
        /// </summary>
        private readonly ServerFixture _server;

        public ClientJobsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Awaits the download, reads the whole stream as text, then disposes both the reader and
        /// the stream.
        /// </summary>
        private static async Task<string> ReadAsync(Task<Stream> download)
        {
            using (var stream = await download)
            using (var reader = new StreamReader(stream))
            {
                return await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Sends one check-in or check-out of a node through a fresh controller and returns the
        /// node as the server reports it afterwards.
        /// </summary>
        private static Task<Node> CheckInOutAsync(long nodeId, CheckInOutOperationEnum operation) =>
            new FileCheckInOutController().CheckInOutOperationAsync(new FileCheckInOutOperation { NodeID = nodeId, Operation = operation });

        [Fact]
        public async Task TokenAndWhoAmI()
        {
            // A wrong password fails as an Authentication error, not as Unauthorized.
            var wrong = await Assert.ThrowsAsync<UtopiaException>(() => _server.LoginAsync(Alice, "not-her-password"));
            Assert.Equal(ExceptionTypeEnum.Authentication, wrong.ExceptionType);

            await _server.LoginAsync(Alice, AlicePassword);
            var user = await new AuthenticationController().GetAuthUser();
            Assert.Equal("Alice Example", user.DisplayName);
            // Alice's account entry carries role ID 10.
            Assert.Equal(10, (await new AuthenticationController().GetAuthAccounts(user.AccessToken)).AuthAccount.RoleID);

            // An expired token is refreshed when it is next used; the old one is refused after that.
            await AuthenticationManager.Instance.SetTokenInfoAsync(new TokenInfo { AccessToken = user.AccessToken.ToString(), RefreshToken = user.RefreshToken.ToString(), Expiration = DateTime.UtcNow.AddMinutes(-1) });
            Assert.NotEqual(user.AccessToken, (await new AuthenticationController().GetAuthUser()).AccessToken);
            // Unauthorized replies raise the static ControllerBase.UnauthorizedReceived event; the
            // handler is removed in finally so it does not stay attached for later tests.
            var raised = false;
            EventHandler onUnauthorized = (sender, e) => raised = true;
            ControllerBase.UnauthorizedReceived += onUnauthorized;
            try
            {
                // The old token is passed explicitly instead of the stored refreshed one, so the
                // server sees a token it no longer accepts.
                var refused = await Assert.ThrowsAsync<UtopiaException>(() => new AuthenticationController().GetAuthUser(user.AccessToken));
                Assert.Equal(ExceptionTypeEnum.Unauthorized, refused.ExceptionType);
            }
            finally
            {
                ControllerBase.UnauthorizedReceived -= onUnauthorized;
            }
            // The flag is checked after unsubscribing; it was set while the refused call ran.
            Assert.True(raised);
        }

        [Fact]
        public async Task TokenEndpointWithAnEmptyReply()
        {
            // The endpoint is moved to a free port where a local HttpListener answers in place of
            // the server.
            var url = EndpointSettingsManager.Instance.UtopiaEndpointUrl;
            EndpointSettingsManager.Instance.UtopiaEndpointUrl = "http://127.0.0.1:" + ServerProcess.FreePort();
            var gateway = new System.Net.HttpListener();
            gateway.Prefixes.Add(EndpointSettingsManager.Instance.UtopiaEndpointUrl + "/");
            gateway.Start();
            try
            {
                // Answers the first request with status 502 and an empty body.
                var reply = gateway.GetContextAsync().ContinueWith(t => { t.Result.Response.StatusCode = 502; t.Result.Response.Close(); });
                // An empty 502 reply to the token request surfaces as an Authentication error.
                var failed = await Assert.ThrowsAsync<UtopiaException>(() => new OAuthController().AuthenticateAsync(Alice, AlicePassword, null, null, false));
                Assert.Equal(ExceptionTypeEnum.Authentication, failed.ExceptionType);
                // Awaiting the reply confirms the listener actually received the request and lets
                // any failure in the handler surface.
                await reply;
            }
            finally
            {
                gateway.Stop();
                EndpointSettingsManager.Instance.UtopiaEndpointUrl = url;
            }
        }

        [Fact]
        public async Task Nodes()
        {
            await _server.LoginAsync(Alice, AlicePassword);
            Assert.Equal(new[] { "Clients", "Internal" }, (await new NodeController().GetWorkspaces()).Select(n => n.Name));
            Assert.Equal(new[] { "notes.txt", "salaries.txt" }, (await new NodeController().GetChildren("103", 1, 5)).Select(n => n.Name));
            // The batch query returns nodes in the order the IDs were given.
            Assert.Equal(new[] { "contract.txt", "budget.txt" }, (await new NodeBatchController().Query(new List<string> { "104", "110" })).Select(n => n.Name));

            // Adds two items under node 109, matched back by client identifier: a new folder, and
            // a file whose name budget.txt is already used there.
            var added = await new NodeBatchController().Add(new List<BatchItem<Node>>
            {
                new BatchItem<Node>(new Node { ParentID = "109", Name = "Plans", SystemType = NodeEnum.Folder }, "new"),
                new BatchItem<Node>(new Node { ParentID = "109", Name = "budget.txt", SystemType = NodeEnum.File }, "taken")
            });
            Assert.Null(added.Single(a => a.ClientIdentifier == "new").Error);
            // The clash fails only its own item; the other item in the same batch is still added.
            Assert.NotNull(added.Single(a => a.ClientIdentifier == "taken").Error);
            var children = await new NodeBatchController().GetChildren(new List<BatchItem<Node>> { new BatchItem<Node>(new Node { Id = "109" }, "internal") });
            // Node 109 now lists the new folder before budget.txt.
            Assert.Equal(new[] { "Plans", "budget.txt" }, children.Select(c => c.BatchObject.Name));

            // Node 103 holds three files and one container in the seeded content.
            var totals = (await new NodeStatusController().GetNodeExportValidationInfoAsync(new[] { "103" })).TotalSizeCounts;
            Assert.Equal(3, totals.FileCount);
            Assert.Equal(1, totals.ContainerCount);
        }

        [Fact]
        public async Task UploadByChunksAndAppend()
        {
            await _server.LoginAsync(Alice, AlicePassword);
            // Creates an empty file node under 107 for the upload to fill.
            var node = (await new NodeBatchController().Add(new List<BatchItem<Node>> { new BatchItem<Node>(new Node { ParentID = "107", Name = "upload.txt", SystemType = NodeEnum.File }, "u") })).Single().BatchObject;
            // 24 bytes: "first chunk|" is 12, "second chunk" another 12.
            var content = Encoding.ASCII.GetBytes("first chunk|second chunk");
            // The request gives the full length up front and returns the identifier every chunk
            // call must use.
            var upload = (await new FileUploadController().RequestFileUploadAsync(new List<UploadRequest> { new UploadRequest { NodeID = node.Id, Length = content.Length, Comment = "v1" } })).Single();
            var controller = new FileUploadController();
            // First chunk: bytes 0 to 11 at offset 0.
            await controller.UploadChunkAsync(node.Id, upload.UploadIdentifier, 0, false, content.Take(12).ToArray());
            // Finishing at offset 24 when only 12 bytes have arrived is refused, and the upload
            // stays open for the missing chunk.
            await Assert.ThrowsAsync<UtopiaException>(() => controller.UploadChunkAsync(node.Id, upload.UploadIdentifier, content.Length, true, null));
            // Second chunk: the remaining 12 bytes at offset 12.
            await controller.UploadChunkAsync(node.Id, upload.UploadIdentifier, 12, false, content.Skip(12).ToArray());
            // The closing call passes finish true, the total length as offset and no data.
            await controller.UploadChunkAsync(node.Id, upload.UploadIdentifier, content.Length, true, null);
            // The stored file is 24 bytes long.
            Assert.Equal(content.Length, (await new NodeController().GetAsync(node.Id)).Size);

            // Appends the base64 of "|tail" to the end of the file as a new version with its own
            // comment.
            var appended = await new AppendController().PostAsync(new AppendOperation
            {
                DestNode = new AppendNode { NodeId = long.Parse(node.Id) },
                AppendNode = new AppendNode { FileData = Convert.ToBase64String(Encoding.ASCII.GetBytes("|tail")) },
                FileVersionComment = "v2"
            });
            // 24 + 5 = 29 bytes.
            Assert.Equal(content.Length + 5, appended.Size);
            Assert.Equal("first chunk|second chunk|tail", await ReadAsync(new FileDownloadController().DownloadAsync(node.Id)));
        }

        [Fact]
        public async Task DownloadZipAndFilePassword()
        {
            await _server.LoginAsync(Alice, AlicePassword);
            // Node 106 is password-protected, 104 is not.
            Assert.True(await new FilePasswordController().HasPasswordAsync("106"));
            Assert.False(await new FilePasswordController().HasPasswordAsync("104"));
            Assert.Equal("Contract between Acme Ltd and Example Account.\n", await ReadAsync(new FileDownloadController().DownloadAsync("104")));
            // The wrong password is refused.
            await Assert.ThrowsAsync<UtopiaException>(() => new FileDownloadController().DownloadAsync("106", "wrong"));
            // The current version ID is read from the node and passed along with the right
            // password.
            var version = (await new NodeController().GetAsync("106")).FileInfo.Id;
            Assert.Equal("Salaries 2026 (protected).\n", await ReadAsync(new FileDownloadController().DownloadAsync("106", "open-sesame", version)));

            // The zip is copied into memory and the download stream closed before the archive is
            // opened.
            var zipped = new MemoryStream();
            using (var stream = await new ZipFileDownloadController().DownloadAsync(new[] { "104", "108" }))
            {
                await stream.CopyToAsync(zipped);
            }
            using (var zip = new ZipArchive(zipped))
            {
                // Entries are plain file names in the order the IDs were given, without their
                // folder paths.
                Assert.Equal(new[] { "contract.txt", "welcome.txt" }, zip.Entries.Select(e => e.FullName));
            }
        }

        [Fact]
        public async Task CheckOutAndIn()
        {
            await _server.LoginAsync(Bob, BobPassword);
            // Bob checks out 108; the returned node records his role 11 as the holder.
            Assert.Equal(11, (await CheckInOutAsync(108, CheckInOutOperationEnum.CheckOut)).CheckoutInfo.CheckedOutByRoleID);
            // His check-out list holds only this file, with its full path from the workspace.
            Assert.Equal("/Clients/Acme Ltd/Letters/welcome.txt", (await new FileCheckInOutController().GetUserCheckoutFilesAsync()).Single().Path);

            // Another role can neither take the file nor check it in.
            await _server.LoginAsync(Alice, AlicePassword);
            // Alice's attempt fails with a message naming Bob as the holder.
            var taken = await Assert.ThrowsAsync<UtopiaException>(() => CheckInOutAsync(108, CheckInOutOperationEnum.CheckOut));
            Assert.Contains("Bob Example", taken.Message);
            await Assert.ThrowsAsync<UtopiaException>(() => CheckInOutAsync(108, CheckInOutOperationEnum.CheckIn));

            await _server.LoginAsync(Bob, BobPassword);
            // Bob's check-in clears CheckoutInfo, and his check-out list is then empty.
            Assert.Null((await CheckInOutAsync(108, CheckInOutOperationEnum.CheckIn)).CheckoutInfo);
            Assert.Empty(await new FileCheckInOutController().GetUserCheckoutFilesAsync());
        }

        [Fact]
        public async Task Account()
        {
            await _server.LoginAsync(Alice, AlicePassword);
            Assert.Contains(await new AccountFeatureController().GetAsync(), f => f.FeatureType == AccountFeatureEnum.CheckInOut);
            // The usage list is indexed by the feature's integer value; two full user licences are
            // in use.
            Assert.Equal(2, (await new AccountFeatureUsageController().GetAsync(1))[(int)AccountFeatureEnum.FullUserLicense].NumberUsed);
            Assert.True((await new AccountFeatureUsageController().GetAsync(1, AccountFeatureEnum.FileStorageSize)).NumberUsed > 0);
            // Asking for the usage of the Workflow feature fails.
            await Assert.ThrowsAsync<UtopiaException>(() => new AccountFeatureUsageController().GetAsync(1, AccountFeatureEnum.Workflow));
            // The account has exactly one settings entry, for account 1.
            var settings = (await new AccountSettingController().GetAsync()).Single();
            Assert.Equal(1, settings.AccountID);
            Assert.False(settings.FileVersionCommentRequired);
        }

        [Fact]
        public async Task RolesAndPermissions()
        {
            await _server.LoginAsync(Bob, BobPassword);
            // Before any permission is granted, Bob cannot read node 109.
            await Assert.ThrowsAsync<UtopiaException>(() => new NodeController().GetAsync("109"));

            await _server.LoginAsync(Alice, AlicePassword);
            // Lists account 1's user and group roles, which include Staff.
            Assert.Contains(await new RoleController().QueryAsync(1, new[] { RoleEnum.User, RoleEnum.Group }), r => r.Name == "Staff");
            // Role 20 has write permission on node 101.
            Assert.Contains(await new RolePermissionsController().QueryRolePermissionsAsync(20), p => p.NodeID == 101 && p.Write);
            // Creates the group Readers with role 11, Bob, as its only member.
            var group = await new RoleController().Add(new Role { RoleType = RoleEnum.Group, Name = "Readers", RoleMembers = new List<Role> { new Role { Id = 11 } } });
            var item = new List<BatchItem<Role>> { new BatchItem<Role>(new Role { Id = group.Id }, "readers") };
            // QueryFull returns the group with its members filled in by name.
            Assert.Equal("Bob Example", (await new RoleBatchController().QueryFull(item)).Single().RoleMembers.Single().Name);
            // Grants the new group view permission on node 109.
            var created = await new NodePermissionsBatchController().Create(new List<BatchItem<Permission>> { new BatchItem<Permission>(new Permission { NodeID = 109, RoleID = group.Id, View = true }, "p") });
            Assert.Null(created.Single().Error);
            // The permissions on 109 now include the group's role ID.
            Assert.Equal(group.Id, (await new NodePermissionsBatchController().Query(new List<BatchItem<long>> { new BatchItem<long>(109, "q") })).Single().BatchObject.RoleID);

            // Through the new group Bob now sees the cabinet, but he may not delete groups.
            await _server.LoginAsync(Bob, BobPassword);
            Assert.Equal("Internal", (await new NodeController().GetAsync("109")).Name);
            // Bob's delete fails inside the item rather than for the whole batch.
            Assert.NotNull((await new RoleBatchController().Delete(item)).Single().Error);

            await _server.LoginAsync(Alice, AlicePassword);
            // Alice's delete succeeds, so the group does not remain for later tests.
            Assert.Null((await new RoleBatchController().Delete(item)).Single().Error);
        }

        [Fact]
        public async Task UserSessions()
        {
            // Signs Bob in through a separate OAuthController, so his session exists while Alice
            // stays the signed-in user; his token is kept to test later.
            var bob = await new OAuthController().AuthenticateAsync(Bob, BobPassword, null, null, false);
            await _server.LoginAsync(Alice, AlicePassword);
            // A session search for "Bob" returns only sessions of role 11.
            var found = await new UserSessionsController().GetUserSessionsAsync(1, 0, 100, "Bob");
            Assert.NotEmpty(found);
            Assert.All(found, s => Assert.Equal(11, s.RoleID));
            // This query lists Bob's session but not Alice's own.
            var others = await new UserSessionsController().QueryUserSessionsAsync(1, 0, 100, "<CLIENT_ID>", true);
            Assert.Contains(others, s => s.RoleID == 11);
            Assert.DoesNotContain(others, s => s.RoleID == 10);

            // Deleting role 11's sessions ends Bob's session, so his token is now refused as
            // Unauthorized.
            await new UserSessionsController().DeleteUserSessionByRoleId(11);
            // The OAuth result holds the token as a string, while GetAuthUser takes a Guid, hence
            // the parse.
            var refused = await Assert.ThrowsAsync<UtopiaException>(() => new AuthenticationController().GetAuthUser(Guid.Parse(bob.AccessToken)));
            Assert.Equal(ExceptionTypeEnum.Unauthorized, refused.ExceptionType);
        }

        [Fact]
        public async Task ConfigurationProbe()
        {
            // The running server passes the probe; a free port with nothing listening makes it
            // return false rather than throw.
            Assert.True(await new SystemResourceController().CheckConfigurationAsync());
            var url = EndpointSettingsManager.Instance.UtopiaEndpointUrl;
            EndpointSettingsManager.Instance.UtopiaEndpointUrl = "http://127.0.0.1:" + ServerProcess.FreePort();
            try
            {
                Assert.False(await new SystemResourceController().CheckConfigurationAsync());
            }
            finally
            {
                EndpointSettingsManager.Instance.UtopiaEndpointUrl = url;
            }
        }

        [Fact]
        public void LegacyUkAddressMovesToTheUkHost()
        {
            // A settings file that only names the UK legacy address, read at the next start.
            var file = Path.Combine(UtopiaClientSharedResources.Configuration.SystemConfiguration.AppDataFolderPath, "ServerEndpoint.json");
            // The endpoint file the fixture wrote is saved and restored in finally, so later tests
            // still reach the server replacement.
            var saved = File.ReadAllText(file);
            File.WriteAllText(file, "{\"Url\":\"https://account-uk.legacyvault.example\"}");
            try
            {
                // The constructor is not public; Activator with nonPublic true builds a fresh
                // manager that reads the file now, while the shared Instance stays untouched.
                var started = (EndpointSettingsManager)Activator.CreateInstance(typeof(EndpointSettingsManager), true);
                // The legacy UK address is replaced by the UK host URL.
                Assert.Equal("https://utopia-uk.docsuite.example", started.UtopiaEndpointUrl);
            }
            finally
            {
                File.WriteAllText(file, saved);
            }
        }
    }
}
