// Stand-in for the Zenvivo document server: state, sign-in and the routing of every request the
// clients send (see GAPS.md "Server replacement"). State lives in memory, file bytes in a folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using BelsaVan.Classes;
using BelsaVan.Enums;
using Newtonsoft.Json;

namespace UtopiaServer
{
    /// <summary>An answer other than 200. A 409 carries the UtopiaError the client reads.</summary>
    public class ApiException : Exception
    {
        public int Status { get; }
        public UtopiaError Error { get; }

        public ApiException(int status, string message, ExceptionTypeEnum type = ExceptionTypeEnum.General) : base(message)
        {
            Status = status;
            Error = new UtopiaError(type, null, message);
        }
    }

    public class Seed
    {
        public int AccountID { get; set; }
        public string AccountName { get; set; }
        public Guid AccountIdentifier { get; set; }
        public bool FileVersionCommentRequired { get; set; }
        public int TokenLifetimeSeconds { get; set; } = 3600;
        public int MaxExportFileCount { get; set; }
        public long MaxExportTotalSize { get; set; }
        public List<ClientRecord> ClientApplications { get; set; } = new List<ClientRecord>();
        public List<AccountFeature> Features { get; set; } = new List<AccountFeature>();
        public List<RoleRecord> Roles { get; set; } = new List<RoleRecord>();
        public List<NodeRecord> Nodes { get; set; } = new List<NodeRecord>();
        public List<Permission> Permissions { get; set; } = new List<Permission>();
    }

    public class ClientRecord
    {
        public string Id { get; set; }
        public string Secret { get; set; }
        public string Name { get; set; }
        public bool AllowRefreshToken { get; set; }
    }

    /// <summary>A user or a group; groups list their member role ids.</summary>
    public class RoleRecord
    {
        public long Id { get; set; }
        public RoleEnum RoleType { get; set; }
        public long? UserID { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public UserLicenseEnum? License { get; set; }
        public List<SystemPermissionEnum> SystemPermissions { get; set; } = new List<SystemPermissionEnum>();
        public List<long> Members { get; set; } = new List<long>();
    }

    public class NodeRecord
    {
        public long Id { get; set; }
        public long? ParentID { get; set; }
        public string Name { get; set; }
        public NodeEnum SystemType { get; set; }
        public string Text { get; set; }
        public string Password { get; set; }
        public long CreatedByRoleID;
        public DateTime CreatedOn, ModifiedOn, CheckedOutOn;
        public long? CheckedOutBy;
        public List<VersionRecord> Versions = new List<VersionRecord>();
    }

    public class VersionRecord
    {
        public long Id, Size, RoleID;
        public DateTime CreatedOn;
        public string Comment, Identifier;
    }

    public class SessionRecord
    {
        public long Id, RoleID;
        public Guid AccessToken, RefreshToken;
        public ClientRecord Client;
        public string IpAddress;
        public DateTime Expires;
    }

    public partial class Server
    {
        private static readonly object NoBody = new object();
        private readonly Seed seed;
        private readonly string baseUrl, filesDir, uploadsDir, installersDir;
        private readonly Dictionary<long, NodeRecord> nodes;
        private readonly Dictionary<long, RoleRecord> roles;
        private readonly List<Permission> permissions;
        private readonly List<SessionRecord> sessions = new List<SessionRecord>();
        private readonly Dictionary<Guid, Tuple<long, DateTime>> oneTimeTokens = new Dictionary<Guid, Tuple<long, DateTime>>();
        private long nextId;

        public Server(string seedPath, string contentFolder, string baseUrl)
        {
            this.baseUrl = baseUrl;
            seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            filesDir = Path.Combine(contentFolder, "files");
            uploadsDir = Path.Combine(contentFolder, "uploads");
            foreach (var dir in new[] { filesDir, uploadsDir })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                Directory.CreateDirectory(dir);
            }

            // Installer files are copied once; files already in the content folder are kept, so they
            // can be replaced there.
            installersDir = Path.Combine(contentFolder, "ClientApplicationInstallers");
            var installersSource = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedPath)), "ClientApplicationInstallers");
            if (Directory.Exists(installersSource))
            {
                foreach (var file in Directory.GetFiles(installersSource, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(installersDir, file.Substring(installersSource.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (!File.Exists(target))
                    {
                        File.Copy(file, target);
                    }
                }
            }

            roles = seed.Roles.ToDictionary(r => r.Id);
            nodes = seed.Nodes.ToDictionary(n => n.Id);
            permissions = seed.Permissions;
            nextId = 1000 + roles.Keys.Concat(nodes.Keys).Concat(permissions.Select(p => p.Id)).DefaultIfEmpty().Max();
            var owner = roles.Values.FirstOrDefault(r => r.RoleType == RoleEnum.User)?.Id ?? 0;
            foreach (var permission in permissions)
            {
                permission.Id = permission.Id == 0 ? NextId() : permission.Id;
                permission.AccountID = seed.AccountID;
                permission.CreatedOn = DateTime.UtcNow;
            }
            foreach (var node in nodes.Values)
            {
                node.CreatedOn = node.ModifiedOn = DateTime.UtcNow;
                node.CreatedByRoleID = owner;
                if (node.SystemType == NodeEnum.File && node.Text != null)
                {
                    AddVersion(node, Encoding.UTF8.GetBytes(node.Text), "Seeded", owner);
                }
            }
        }

        private long NextId() => ++nextId;

        #region HTTP

        public void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            int status;
            string contentType = "application/json";
            var bytes = new byte[0];
            try
            {
                object result;
                lock (this)
                {
                    result = Route(context.Request, response);
                }
                status = response.StatusCode;
                if (result is byte[] raw)
                {
                    contentType = "application/octet-stream";
                    bytes = raw;
                }
                else if (result != NoBody)
                {
                    bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
                }
            }
            catch (ApiException e)
            {
                status = e.Status;
                contentType = e.Status == 409 ? contentType : "text/plain";
                bytes = Encoding.UTF8.GetBytes(e.Status == 409 ? JsonConvert.SerializeObject(e.Error) : e.Message);
            }
            catch (Exception e)
            {
                status = e is JsonException || e is FormatException ? 400 : 500;
                contentType = "text/plain";
                bytes = Encoding.UTF8.GetBytes(e.Message);
            }

            // The listener may have answered and closed the response itself (e.g. a POST without
            // a length), so writing can fail; that request is then done.
            try
            {
                response.StatusCode = status;
                response.ContentType = contentType;
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        private static byte[] ReadBytes(HttpListenerRequest request)
        {
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static T Body<T>(HttpListenerRequest request)
        {
            var value = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(ReadBytes(request)));
            if (value == null)
            {
                throw new ApiException(400, "A request body is required.");
            }
            return value;
        }

        private static ApiException NotFound() => new ApiException(404, "No such resource.");

        private object Route(HttpListenerRequest request, HttpListenerResponse response)
        {
            var seg = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            var method = request.HttpMethod.ToUpperInvariant();
            var q = request.QueryString;
            if (seg.Length == 0)
            {
                return "Zenvivo document server stand-in";
            }
            switch (seg[0].ToLowerInvariant())
            {
                case "token" when method == "POST": return Token(request, response);
                case "clientapplicationinstallers": return Installer(seg);
                case "api" when seg.Length > 1: break;
                default: throw NotFound();
            }

            var controller = seg[1].ToLowerInvariant();
            var sub = seg.Length > 2 ? seg[2] : null;
            var subLower = sub?.ToLowerInvariant();
            // These three carry no bearer token of their own: the probe is anonymous, a download
            // brings a one-time token, a zip brings the access token in its query.
            switch (controller)
            {
                case "systemresource" when method == "GET" && subLower == "configuration":
                    return new { serverTime = DateTime.UtcNow, accountName = seed.AccountName, fileVersionCommentRequired = seed.FileVersionCommentRequired };
                case "filedownload" when method == "GET" && seg.Length == 4:
                    return Download(seg[2], seg[3], q);
                case "zipfiledownload" when method == "GET":
                    return Zip(SessionFor(q["accessToken"]), q["ids"]);
            }

            var s = SessionFor(BearerToken(request));
            switch (controller + " " + method)
            {
                case "authentication GET": return sub == null ? (object)AuthUserFor(s) : AuthAccountsFor(SessionFor(sub));
                case "authentication DELETE": sessions.Remove(s); return NoBody;
                case "onetimetoken POST": return OneTimeToken(s);
                case "usersessions GET": return Sessions(s, sub, Int(q["start"]), Int(q["count"]), q["search"], null, false);
                case "usersessions POST" when subLower == "deletebyrolesids": return DeleteSessions(s, Body<List<long>>(request));
                case "usersessions POST" when seg.Length > 3:
                    var query = Body<ActiveSessionQueryRequest>(request);
                    return Sessions(s, sub, query.Start, query.Count, query.Search, query.ApplicationID, query.ExcludeCurrentUser);
                case "node GET" when subLower == "children": return Children(Visible(q["id"], s), s).Skip(Int(q["start"])).Take(Int(q["count"])).Select(n => ToNode(n, s)).ToList();
                case "node GET" when subLower == "data": return Workspaces(s);
                case "node GET" when sub != null: return ToNode(Visible(sub, s), s);
                case "nodebatch POST" when subLower == "query": return Body<List<string>>(request).Where(id => IsVisible(id, s)).Select(id => ToNode(nodes[long.Parse(id)], s)).ToList();
                case "nodebatch POST" when subLower == "add": return Batch(Body<List<BatchItem<Node>>>(request), n => new[] { AddNode(n, s) });
                case "nodebatch POST" when subLower == "getchildren": return Batch(Body<List<BatchItem<Node>>>(request), n => Children(Visible(n?.Id, s), s).Select(c => ToNode(c, s)));
                case "nodestatus POST" when subLower == "exportvalidation": return ExportValidation(Body<List<string>>(request), s);
                case "fileupload POST": return RequestUploads(Body<List<UploadRequest>>(request), s);
                case "fileupload PUT": return UploadChunk(q, ReadBytes(request), s);
                case "fileupload DELETE": return CancelUpload(q, s);
                case "append POST": return Append(Body<AppendOperation>(request), s);
                case "filepassword GET" when sub != null: return Visible(sub, s).Password != null;
                case "filecheckinout GET": return CheckedOutFiles(s);
                case "filecheckinout POST": return CheckInOut(Body<FileCheckInOutOperation>(request), s);
                case "accountfeature GET": return seed.Features.Select(Feature).ToList();
                case "accountfeatureusage GET" when sub != null: return FeatureUsage(sub, seg.Length > 3 ? seg[3] : null);
                case "accountsetting GET": return new[] { new AccountSettings { AccountID = seed.AccountID, FileVersionCommentRequired = seed.FileVersionCommentRequired } };
                case "role GET" when sub != null: return ToRole(FindRole(Long(sub)), true);
                case "role GET": return QueryRoles(q["accountId"], q["roleTypes"]);
                case "role POST": return AddRole(Body<Role>(request), s);
                case "rolebatch POST" when subLower == "query" || subLower == "queryfull":
                    return Body<List<BatchItem<Role>>>(request).Where(i => i.BatchObject != null && roles.ContainsKey(i.BatchObject.Id))
                        .Select(i => ToRole(roles[i.BatchObject.Id], subLower == "queryfull")).ToList();
                case "rolebatch POST" when subLower == "add": return Batch(Body<List<BatchItem<Role>>>(request), r => new[] { AddRole(r, s) });
                case "rolebatch POST" when subLower == "update": return Batch(Body<List<BatchItem<Role>>>(request), r => new[] { UpdateRole(r, s) });
                case "rolebatch POST" when subLower == "delete": return Batch(Body<List<BatchItem<Role>>>(request), r => new[] { DeleteRole(r, s) });
                case "rolepermissions GET": return permissions.Where(p => p.RoleID == FindRole(Long(q["roleId"])).Id).Select(ToPermission).ToList();
                case "nodepermissionbatch POST" when subLower == "query":
                    return Batch(Body<List<BatchItem<long>>>(request), id => permissions.Where(p => p.NodeID == Visible(id.ToString(), s).Id).Select(ToPermission));
                case "nodepermissionbatch POST" when subLower == "create": return Batch(Body<List<BatchItem<Permission>>>(request), p => new[] { SetPermission(p, s) });
            }
            throw NotFound();
        }

        private static int Int(string value) => int.TryParse(value, out var i) ? i : throw new ApiException(400, $"'{value}' is not a number.");

        private static long Long(string value) => long.TryParse(value, out var i) ? i : throw new ApiException(400, $"'{value}' is not a number.");

        /// <summary>One answer per result of each item; a failed item answers with its error.</summary>
        private static List<BatchItemResponse<TOut>> Batch<TIn, TOut>(List<BatchItem<TIn>> items, Func<TIn, IEnumerable<TOut>> work)
        {
            var result = new List<BatchItemResponse<TOut>>();
            foreach (var item in items)
            {
                try
                {
                    result.AddRange(work(item.BatchObject).Select(o => new BatchItemResponse<TOut> { BatchObject = o, ClientIdentifier = item.ClientIdentifier }).ToList());
                }
                catch (ApiException e)
                {
                    result.Add(new BatchItemResponse<TOut> { ClientIdentifier = item.ClientIdentifier, Error = e.Error });
                }
            }
            return result;
        }

        private byte[] Installer(string[] seg)
        {
            var path = Path.Combine(new[] { installersDir }.Concat(seg.Skip(1)).ToArray());
            if (seg.Length < 2 || seg.Contains("..") || !File.Exists(path))
            {
                throw NotFound();
            }
            return File.ReadAllBytes(path);
        }

        #endregion

        #region Sign-in, tokens, sessions

        private static string BearerToken(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }

        private SessionRecord SessionFor(string token)
        {
            Guid.TryParse(token, out var guid);
            var session = sessions.FirstOrDefault(x => x.AccessToken == guid && guid != Guid.Empty && x.Expires > DateTime.UtcNow);
            return session ?? throw new ApiException(401, "The access token is missing, unknown or expired.");
        }

        /// <summary>
        /// POST token: the client application comes as HTTP Basic, the grant as a form. Errors answer
        /// the OAuth way, with a UtopiaError as the description.
        /// </summary>
        private object Token(HttpListenerRequest request, HttpListenerResponse response)
        {
            var form = new NameValueCollection();
            foreach (var pair in Encoding.UTF8.GetString(ReadBytes(request)).Split('&').Where(p => p.Length > 0))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                form[Uri.UnescapeDataString(parts[0].Replace('+', ' '))] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }

            var basic = request.Headers["Authorization"] ?? "";
            string credentials = null;
            try
            {
                credentials = basic.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6).Trim())) : null;
            }
            catch (FormatException) { }
            var client = seed.ClientApplications.FirstOrDefault(c => credentials == c.Id + ":" + c.Secret);
            if (client == null)
            {
                return OAuthError(response, 401, "invalid_client", "The client application is not known.");
            }

            SessionRecord session;
            switch (form["grant_type"])
            {
                case "password":
                    var role = roles.Values.FirstOrDefault(r => r.RoleType == RoleEnum.User && r.Password != null && r.Password == form["password"]
                        && string.Equals(r.UserName, form["username"], StringComparison.OrdinalIgnoreCase));
                    if (role == null)
                    {
                        return OAuthError(response, 400, "invalid_grant", "The user name or password is incorrect.");
                    }
                    session = new SessionRecord { Id = NextId(), RoleID = role.Id, Client = client, IpAddress = request.RemoteEndPoint?.Address.ToString() };
                    sessions.Add(session);
                    break;
                case "refresh_token":
                    Guid.TryParse(form["refresh_token"], out var refresh);
                    session = sessions.FirstOrDefault(x => x.RefreshToken == refresh && refresh != Guid.Empty && x.Client == client);
                    if (session == null || !client.AllowRefreshToken)
                    {
                        return OAuthError(response, 400, "invalid_grant", "The refresh token is not valid.");
                    }
                    break;
                default:
                    return OAuthError(response, 400, "unsupported_grant_type", $"The grant type '{form["grant_type"]}' is not supported.");
            }

            // Each grant issues a fresh pair; the old access and refresh tokens stop working.
            session.AccessToken = Guid.NewGuid();
            session.RefreshToken = Guid.NewGuid();
            session.Expires = DateTime.UtcNow.AddSeconds(seed.TokenLifetimeSeconds);
            return new
            {
                access_token = session.AccessToken.ToString(),
                token_type = "bearer",
                refresh_token = session.RefreshToken.ToString(),
                expires_in = seed.TokenLifetimeSeconds,
                utopia_url = baseUrl
            };
        }

        private static object OAuthError(HttpListenerResponse response, int status, string code, string message)
        {
            response.StatusCode = status;
            return new { error = code, error_description = JsonConvert.SerializeObject(new UtopiaError(ExceptionTypeEnum.Authentication, null, message)) };
        }

        private AuthUser AuthUserFor(SessionRecord s)
        {
            var role = roles[s.RoleID];
            return new AuthUser
            {
                AccountID = seed.AccountID,
                UserID = role.UserID ?? 0,
                AccessToken = s.AccessToken,
                RefreshToken = s.RefreshToken,
                ExpiresIn = (int)(s.Expires - DateTime.UtcNow).TotalSeconds,
                UserType = role.RoleType,
                LicenseType = role.License ?? UserLicenseEnum.Unassigned,
                DisplayName = role.Name,
                SystemPermissions = new List<SystemPermissions> { SystemPermissionsOf(role) },
                UserRoles = new[] { role }.Concat(GroupsOf(role.Id)).Select(r => ToRole(r, false)).ToList()
            };
        }

        private SelectAuthAccounts AuthAccountsFor(SessionRecord s)
        {
            var role = roles[s.RoleID];
            var account = new AuthAccount
            {
                UserID = role.UserID ?? 0,
                RoleID = role.Id,
                AccountID = seed.AccountID,
                AccountName = seed.AccountName,
                UserType = role.RoleType.ToString(),
                LicenseType = role.License ?? UserLicenseEnum.Unassigned,
                AccessToken = s.AccessToken,
                SystemPermissions = SystemPermissionsOf(role),
                Identifier = seed.AccountIdentifier
            };
            return new SelectAuthAccounts { AuthAccount = account, AuthAccounts = new List<AuthAccount> { account } };
        }

        private string OneTimeToken(SessionRecord s)
        {
            var token = Guid.NewGuid();
            oneTimeTokens[token] = Tuple.Create(s.RoleID, DateTime.UtcNow.AddMinutes(5));
            return token.ToString();
        }

        private List<ActiveSession> Sessions(SessionRecord s, string accountId, int start, int count, string search, string applicationId, bool excludeCurrentUser)
        {
            RequireAccount(accountId);
            // Managers of users see every session; anyone else sees their own.
            var manager = roles[s.RoleID].SystemPermissions.Contains(SystemPermissionEnum.UserManagement);
            return sessions.Where(x => x.Expires > DateTime.UtcNow && (manager || x.RoleID == s.RoleID)
                    && (string.IsNullOrEmpty(search) || (roles[x.RoleID].Name + " " + roles[x.RoleID].UserName).IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                    && (string.IsNullOrEmpty(applicationId) || x.Client.Id == applicationId)
                    && !(excludeCurrentUser && x.RoleID == s.RoleID))
                .OrderBy(x => x.Id).Skip(start).Take(count)
                .Select(x => new ActiveSession
                {
                    Id = x.Id,
                    RoleID = x.RoleID,
                    RoleName = roles[x.RoleID].Name,
                    Application = new ClientApplication { Id = x.Client.Id, Name = x.Client.Name, IsEnabled = true, AllowRefreshToken = x.Client.AllowRefreshToken },
                    IpAddress = x.IpAddress
                }).ToList();
        }

        private int DeleteSessions(SessionRecord s, List<long> roleIds)
        {
            RequireManage(RoleEnum.User, s);
            return sessions.RemoveAll(x => roleIds.Contains(x.RoleID));
        }

        #endregion
    }
}
