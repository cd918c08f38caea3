// Stand-in for the Zenvivo document server: folders and files, uploads, downloads, zips, file
// passwords and check-in/out, worked out from the in-memory state and the files in the content folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BelsaVan.Classes;
using BelsaVan.Enums;

namespace UtopiaServer
{
    /// <summary>
    /// Imitates a document server's node API using in-memory dictionaries of nodes, roles,
    /// permissions and uploads, with file bytes stored on disk. Effective rights combine the grants
    /// to a role and its groups on a node and on every ancestor up the parent chain; operations
    /// resolve a node by id, check those rights, and only then make changes. A file's content is
    /// its list of versions, each written to a file named by its version id. Chunked uploads gather
    /// bytes in a separate file until a closing call turns them into a new version. Downloads need
    /// a one-time token, zips refuse password-protected files, and check-out lets one role hold a
    /// file.
    /// </summary>
    public class UploadRecord
    {
        public string Identifier, Path, Comment;
        public long NodeID, Length, Received, RoleID;
        public DateTime CreatedOn;
    }

    public partial class Server
    {
        private readonly Dictionary<string, UploadRecord> uploads = new Dictionary<string, UploadRecord>();

        #region Nodes and permissions

        private NodeRecord GetNode(string id)
        {
            if (!long.TryParse(id, out var key) || !nodes.TryGetValue(key, out var node))
            {
                throw new ApiException(404, $"Item {id} was not found.");
            }
            return node;
        }

        private NodeRecord Parent(NodeRecord node) => node.ParentID.HasValue && nodes.TryGetValue(node.ParentID.Value, out var parent) ? parent : null;

        private IEnumerable<RoleRecord> GroupsOf(long roleId) => roles.Values.Where(g => g.RoleType == RoleEnum.Group && g.Members.Contains(roleId));

        /// <summary>
        /// Permissions given to the role or its groups on the node or any node above it add up;
        /// Admin grants everything.
        /// </summary>
        private Permission Effective(NodeRecord node, long roleId)
        {
            var roleIds = GroupsOf(roleId).Select(g => g.Id).Concat(new[] { roleId }).ToList();
            var found = new List<Permission>();
            for (var n = node; n != null; n = Parent(n))
            {
                found.AddRange(permissions.Where(p => p.NodeID == n.Id && p.RoleID.HasValue && roleIds.Contains(p.RoleID.Value)));
            }
            bool Any(Func<Permission, bool> flag) => found.Any(p => p.Admin || flag(p));
            return new Permission
            {
                NodeID = node.Id,
                RoleID = roleId,
                AccountID = seed.AccountID,
                View = Any(p => p.View),
                Download = Any(p => p.Download),
                UploadFiles = Any(p => p.UploadFiles),
                CreateDirectories = Any(p => p.CreateDirectories),
                Write = Any(p => p.Write),
                Delete = Any(p => p.Delete),
                Admin = Any(p => false)
            };
        }

        private static void Require(bool allowed, string what)
        {
            if (!allowed)
            {
                throw new ApiException(409, $"You do not have permission to {what}.", ExceptionTypeEnum.Unauthorized);
            }
        }

        private bool IsVisible(string id, SessionRecord s) => long.TryParse(id, out var key) && nodes.TryGetValue(key, out var node) && Effective(node, s.RoleID).View;

        private NodeRecord Visible(string id, SessionRecord s)
        {
            var node = GetNode(id);
            Require(Effective(node, s.RoleID).View, $"view item {id}");
            return node;
        }

        private IEnumerable<NodeRecord> Children(NodeRecord node, SessionRecord s) =>
            nodes.Values.Where(n => n.ParentID == node.Id && Effective(n, s.RoleID).View)
                .OrderBy(n => n.SystemType == NodeEnum.File).ThenBy(n => n.Name, StringComparer.OrdinalIgnoreCase);

        private List<Node> Workspaces(SessionRecord s) =>
            nodes.Values.Where(n => n.SystemType == NodeEnum.Account).SelectMany(a => Children(a, s)).Select(n => ToNode(n, s)).ToList();

        private Node ToNode(NodeRecord n, SessionRecord s)
        {
            var version = n.Versions.LastOrDefault();
            var creator = roles.TryGetValue(n.CreatedByRoleID, out var role) ? role : null;
            return new Node
            {
                Id = n.Id.ToString(),
                AccountID = seed.AccountID,
                ParentID = n.ParentID?.ToString(),
                Name = n.Name,
                Size = version?.Size ?? 0,
                Permission = Effective(n, s.RoleID),
                CreatedBy = creator?.Name,
                CreatedByUserID = creator?.UserID ?? 0,
                CreatedOn = n.CreatedOn,
                ModifiedOn = n.ModifiedOn,
                FileInfo = version == null ? null : new BelsaVan.Classes.FileInfo
                {
                    Id = version.Id,
                    FileExtension = Path.GetExtension(n.Name),
                    SizeInBytes = version.Size,
                    CreatedOn = version.CreatedOn,
                    UploadSuccessful = true,
                    UploadIdentifier = version.Identifier,
                    CheckedOutByRoleID = n.CheckedOutBy
                },
                SystemType = n.SystemType,
                HasChildren = Children(n, s).Any(),
                NodeProvider = NodeProviderEnum.Utopia,
                CheckoutInfo = n.CheckedOutBy == null ? null : new CheckoutInfo { NodeId = n.Id, CheckedOutByRoleID = n.CheckedOutBy.Value, CheckedOutOn = n.CheckedOutOn }
            };
        }

        private Node AddNode(Node request, SessionRecord s)
        {
            var parent = Visible(request?.ParentID, s);
            var isFile = request.SystemType == NodeEnum.File;
            var permission = Effective(parent, s.RoleID);
            Require(isFile ? permission.UploadFiles : permission.CreateDirectories, $"add {(isFile ? "files" : "folders")} to {parent.Name}");
            if (string.IsNullOrWhiteSpace(request.Name) || parent.SystemType == NodeEnum.File)
            {
                throw new ApiException(409, "An item needs a name and a folder to be in.");
            }
            if (nodes.Values.Any(n => n.ParentID == parent.Id && string.Equals(n.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ApiException(409, $"{parent.Name} already holds an item named {request.Name}.");
            }
            var node = new NodeRecord { Id = NextId(), ParentID = parent.Id, Name = request.Name, SystemType = request.SystemType, CreatedByRoleID = s.RoleID };
            node.CreatedOn = node.ModifiedOn = DateTime.UtcNow;
            nodes[node.Id] = node;
            return ToNode(node, s);
        }

        private void DeleteNode(NodeRecord node)
        {
            foreach (var child in nodes.Values.Where(n => n.ParentID == node.Id).ToList())
            {
                DeleteNode(child);
            }
            nodes.Remove(node.Id);
            permissions.RemoveAll(p => p.NodeID == node.Id);
            node.Versions.ForEach(v => File.Delete(VersionPath(v)));
        }

        private NodeExportValidationInfo ExportValidation(List<string> ids, SessionRecord s)
        {
            var totals = new NodeDetails { TemplateNames = new List<string>() };
            void Tally(NodeRecord n)
            {
                if (n.SystemType == NodeEnum.File)
                {
                    totals.FileCount++;
                    totals.Size += n.Versions.LastOrDefault()?.Size ?? 0;
                }
                else
                {
                    totals.ContainerCount++;
                    Children(n, s).ToList().ForEach(Tally);
                }
            }
            ids.ForEach(id => Tally(Visible(id, s)));
            return new NodeExportValidationInfo { TotalSizeCounts = totals, MaxFileCount = seed.MaxExportFileCount, MaxTotalSize = seed.MaxExportTotalSize };
        }

        #endregion

        #region File versions, uploads and appends

        private string VersionPath(VersionRecord version) => Path.Combine(filesDir, version.Id.ToString());

        private void AddVersion(NodeRecord node, byte[] bytes, string comment, long roleId, string identifier = null)
        {
            var version = new VersionRecord { Id = NextId(), Size = bytes.Length, RoleID = roleId, CreatedOn = DateTime.UtcNow, Comment = comment, Identifier = identifier ?? Guid.NewGuid().ToString() };
            File.WriteAllBytes(VersionPath(version), bytes);
            node.Versions.Add(version);
            node.ModifiedOn = version.CreatedOn;
        }

        private byte[] CurrentBytes(NodeRecord node) => node.Versions.Count == 0 ? new byte[0] : File.ReadAllBytes(VersionPath(node.Versions.Last()));

        /// <summary>A file to be changed must exist as a file and not be held by another role.</summary>
        private NodeRecord WritableFile(string id, SessionRecord s, string password = null, bool checkPassword = false)
        {
            var node = Visible(id, s);
            if (node.SystemType != NodeEnum.File)
            {
                throw new ApiException(409, $"{node.Name} is not a file.");
            }
            var permission = Effective(node, s.RoleID);
            Require(permission.Write || (permission.UploadFiles && node.Versions.Count == 0), $"change {node.Name}");
            if (node.CheckedOutBy.HasValue && node.CheckedOutBy != s.RoleID)
            {
                throw new ApiException(409, $"{node.Name} is checked out by {roles[node.CheckedOutBy.Value].Name}.");
            }
            if (checkPassword)
            {
                CheckPassword(node, password);
            }
            return node;
        }

        private static void CheckPassword(NodeRecord node, string password)
        {
            if (node.Password != null && node.Password != password)
            {
                throw new ApiException(409, $"{node.Name} is protected by a password, and the password given is not correct.");
            }
        }

        private void RequireComment(string comment)
        {
            if (seed.FileVersionCommentRequired && string.IsNullOrWhiteSpace(comment))
            {
                throw new ApiException(409, "This account requires a comment for every new file version.");
            }
        }

        private List<UploadFileResponse> RequestUploads(List<UploadRequest> requests, SessionRecord s)
        {
            var result = new List<UploadFileResponse>();
            foreach (var request in requests)
            {
                var node = WritableFile(request.NodeID, s);
                RequireComment(request.Comment);
                if (request.Length < 0)
                {
                    throw new ApiException(409, "An upload cannot have a negative length.");
                }
                // An existing identifier of the same node and role resumes that upload.
                if (request.ExistingIdentifier == null || !uploads.TryGetValue(request.ExistingIdentifier, out var upload) || upload.NodeID != node.Id || upload.RoleID != s.RoleID)
                {
                    upload = new UploadRecord { Identifier = Guid.NewGuid().ToString(), NodeID = node.Id, Length = request.Length, Comment = request.Comment, RoleID = s.RoleID, CreatedOn = DateTime.UtcNow };
                    upload.Path = Path.Combine(uploadsDir, upload.Identifier);
                    File.WriteAllBytes(upload.Path, new byte[0]);
                    uploads[upload.Identifier] = upload;
                }
                result.Add(new UploadFileResponse { NodeID = request.NodeID, UploadIdentifier = upload.Identifier, SizeInBytes = upload.Length, UploadedBytes = upload.Received, Name = node.Name, CreatedOn = upload.CreatedOn });
            }
            return result;
        }

        private UploadRecord FindUpload(NameValueCollection q, SessionRecord s)
        {
            if (!uploads.TryGetValue(q["uploadIdentifier"] ?? "", out var upload) || upload.NodeID.ToString() != q["id"] || upload.RoleID != s.RoleID)
            {
                throw new ApiException(409, "No such upload is in progress.");
            }
            return upload;
        }

        /// <summary>
        /// Writes a chunk at its byte offset. The closing call (complete=True, index = total size)
        /// turns the received bytes into a new version of the file.
        /// </summary>
        private object UploadChunk(NameValueCollection q, byte[] chunk, SessionRecord s)
        {
            var upload = FindUpload(q, s);
            var index = Long(q["index"]);
            if (bool.TryParse(q["complete"], out var complete) && complete)
            {
                if (upload.Received != upload.Length || index != upload.Length)
                {
                    throw new ApiException(409, $"The upload is incomplete: {upload.Received} of {upload.Length} bytes arrived.");
                }
                var node = WritableFile(upload.NodeID.ToString(), s);
                AddVersion(node, File.ReadAllBytes(upload.Path), upload.Comment, s.RoleID, upload.Identifier);
                File.Delete(upload.Path);
                uploads.Remove(upload.Identifier);
                return NoBody;
            }
            if (index < 0 || index > upload.Received || index + chunk.Length > upload.Length)
            {
                throw new ApiException(409, $"A chunk of {chunk.Length} bytes at offset {index} does not fit an upload of {upload.Length} bytes with {upload.Received} received.");
            }
            using (var file = new FileStream(upload.Path, FileMode.Open, FileAccess.Write))
            {
                file.Position = index;
                file.Write(chunk, 0, chunk.Length);
            }
            upload.Received = Math.Max(upload.Received, index + chunk.Length);
            return NoBody;
        }

        private object CancelUpload(NameValueCollection q, SessionRecord s)
        {
            var upload = FindUpload(q, s);
            File.Delete(upload.Path);
            uploads.Remove(upload.Identifier);
            return NoBody;
        }

        /// <summary>
        /// Puts the bytes of another file, or of the file data sent, after (or before) the
        /// destination's bytes, as a new version of the destination.
        /// </summary>
        private Node Append(AppendOperation operation, SessionRecord s)
        {
            var destination = WritableFile(operation.DestNode?.NodeId?.ToString(), s, operation.DestNode?.Password, true);
            RequireComment(operation.FileVersionComment);
            NodeRecord source = null;
            byte[] extra;
            if (operation.AppendNode?.NodeId != null)
            {
                source = Visible(operation.AppendNode.NodeId.ToString(), s);
                Require(Effective(source, s.RoleID).Download, $"download {source.Name}");
                CheckPassword(source, operation.AppendNode.Password);
                extra = CurrentBytes(source);
                if (operation.DeleteAppendedNode)
                {
                    Require(Effective(source, s.RoleID).Delete, $"delete {source.Name}");
                }
            }
            else if (operation.AppendNode?.FileData != null)
            {
                extra = Convert.FromBase64String(operation.AppendNode.FileData);
            }
            else
            {
                throw new ApiException(409, "Nothing was given to append.");
            }

            var current = CurrentBytes(destination);
            AddVersion(destination, (operation.IsPrependOperation ? extra.Concat(current) : current.Concat(extra)).ToArray(), operation.FileVersionComment, s.RoleID);
            if (source != null && operation.DeleteAppendedNode && source != destination)
            {
                DeleteNode(source);
            }
            return ToNode(destination, s);
        }

        #endregion

        #region Downloads

        /// <summary>GET api/FileDownload/{node}/{one-time token}[?password=..][&fileVersionId=..]</summary>
        private byte[] Download(string nodeId, string oneTimeToken, NameValueCollection q)
        {
            // A one-time token works once, within five minutes, for the role it was issued to.
            Guid.TryParse(oneTimeToken, out var token);
            if (!oneTimeTokens.TryGetValue(token, out var entry) || entry.Item2 < DateTime.UtcNow || !roles.ContainsKey(entry.Item1))
            {
                throw new ApiException(409, "The download token is not valid or was used already.", ExceptionTypeEnum.Unauthorized);
            }
            oneTimeTokens.Remove(token);
            var s = new SessionRecord { RoleID = entry.Item1 };
            var node = Visible(nodeId, s);
            Require(Effective(node, s.RoleID).Download, $"download {node.Name}");
            CheckPassword(node, q["password"]);
            var version = q["fileVersionId"] == null ? node.Versions.LastOrDefault() : node.Versions.FirstOrDefault(v => v.Id.ToString() == q["fileVersionId"]);
            if (version == null)
            {
                throw new ApiException(404, $"{node.Name} has no such version.");
            }
            return File.ReadAllBytes(VersionPath(version));
        }

        /// <summary>A zip of the files and folders asked for; a file with a password cannot go in.</summary>
        private byte[] Zip(SessionRecord s, string ids)
        {
            var roots = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Visible(id, s)).ToList();
            if (roots.Count == 0)
            {
                throw new ApiException(409, "No items were given to zip.");
            }
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    void Add(NodeRecord n, string prefix)
                    {
                        if (n.SystemType != NodeEnum.File)
                        {
                            zip.CreateEntry(prefix + n.Name + "/");
                            Children(n, s).ToList().ForEach(c => Add(c, prefix + n.Name + "/"));
                            return;
                        }
                        Require(Effective(n, s.RoleID).Download, $"download {n.Name}");
                        if (n.Password != null)
                        {
                            throw new ApiException(409, $"{n.Name} is protected by a password and cannot be zipped.");
                        }
                        using (var entry = zip.CreateEntry(prefix + n.Name).Open())
                        {
                            var bytes = CurrentBytes(n);
                            entry.Write(bytes, 0, bytes.Length);
                        }
                    }
                    roots.ForEach(r => Add(r, ""));
                }
                return memory.ToArray();
            }
        }

        #endregion

        #region Check-in and check-out

        private List<CheckedOutFile> CheckedOutFiles(SessionRecord s)
        {
            string PathOf(NodeRecord n) => n.ParentID == null || n.SystemType == NodeEnum.Account ? "" : PathOf(Parent(n)) + "/" + n.Name;
            return nodes.Values.Where(n => n.CheckedOutBy == s.RoleID).Select(n => new CheckedOutFile
            {
                Node = ToNode(n, s),
                CheckedOutBy = roles[s.RoleID].Name,
                CheckedOutByRoleId = s.RoleID,
                CheckedOutOn = n.CheckedOutOn,
                Path = PathOf(n)
            }).ToList();
        }

        /// <summary>A file is held by one role at a time; only the holder can check it in.</summary>
        private Node CheckInOut(FileCheckInOutOperation operation, SessionRecord s)
        {
            if (!seed.Features.Any(f => f.FeatureType == AccountFeatureEnum.CheckInOut))
            {
                throw new ApiException(409, "Check-in and check-out are not enabled for this account.", ExceptionTypeEnum.AccountFeatureUsage);
            }
            var node = Visible(operation.NodeID.ToString(), s);
            if (operation.Operation == CheckInOutOperationEnum.CheckOut)
            {
                WritableFile(operation.NodeID.ToString(), s);
                if (node.CheckedOutBy == null)
                {
                    node.CheckedOutBy = s.RoleID;
                    node.CheckedOutOn = DateTime.UtcNow;
                }
            }
            else
            {
                if (node.CheckedOutBy != s.RoleID)
                {
                    throw new ApiException(409, $"{node.Name} is not checked out by you.");
                }
                node.CheckedOutBy = null;
            }
            return ToNode(node, s);
        }

        #endregion
    }
}
