/*
 * Exports a node to the local file system, either as a single file or as a folder tree. A file is
 * downloaded directly. For any other node, the server is first asked whether the export exceeds
 * its file count or size limits, and then DownloadNodeAndChildren and DownloadFolderAsync walk the
 * tree. Files with a password prompt the user for it before the download. CombineWithinFolder
 * checks every name joined to a folder path and rejects names that resolve outside that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.PlatformSpecificManagers;
using UtopiaAPIAccess.Controllers;
using BelsaVan.Classes;
using BelsaVan.Enums;

namespace SharedLogic.Managers
{
    public class NodeExportManager
    {
        static NodeExportManager _instance;
        /// <summary>
        /// Only these container types are recursed into. Nodes of any other non-file type are
        /// skipped without notice.
        /// </summary>
        static IReadOnlyCollection<NodeEnum> EXPORTABLE_CONTAINER_NODE_TYPES = new HashSet<NodeEnum>()
        {
            NodeEnum.Folder,
            NodeEnum.SearchFolder
        };

        private NodeExportManager()
        {
        }

        public static NodeExportManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new NodeExportManager();
                }

                return _instance;
            }
        }

        public async Task ExportNodeToPathAsync(NodeModel node, string path, bool nameAlreadyInPath)
        {
            if (node.SystemType == NodeEnum.File)
            {
                await DownloadFileAsync(node, path, nameAlreadyInPath);
                return;
            }

            // If either limit is exceeded, the export stops here without creating anything or
            // reporting back to the caller.
            var validationInfo = await new NodeStatusController().GetNodeExportValidationInfoAsync(new[] { node.Id });
            var runLimitsExceeded = validationInfo.FileCountError || validationInfo.SizeError;
            if(runLimitsExceeded)
            {
                return;
            }

            await DownloadNodeAndChildren(node, path, nameAlreadyInPath);
        }

        async Task DownloadNodeAndChildren(Node node, string path, bool nameAlreadyInPath)
        {
            if (node.SystemType == NodeEnum.File)
            {
                await DownloadFileAsync(node, path, nameAlreadyInPath);
            }
            else if (EXPORTABLE_CONTAINER_NODE_TYPES.Contains(node.SystemType))
            {
                await DownloadFolderAsync(node, path, nameAlreadyInPath);
            }
        }

        async Task DownloadFolderAsync(Node node, string path, bool nameAlreadyInPath)
        {
            // nameAlreadyInPath applies only to the top folder. Children are always called with
            // false, so their names are appended.
            var folderPath = nameAlreadyInPath ? path : CombineWithinFolder(path, node.Name);
            Directory.CreateDirectory(folderPath);

            var start = 0;
            var count = 50;
            var childrenBatch = await new NodeController().GetChildren(node.Id, start, count);

            while (childrenBatch.Count > 0)
            {
                foreach (var child in childrenBatch)
                {
                    await DownloadNodeAndChildren(child, folderPath, false);
                }
                start += count;
                // Paging example with count 50: a batch of 30 children ends the loop without
                // another request, while a full batch of 50 fetches the next page at start 50.
                childrenBatch = childrenBatch.Count < count ? new List<Node>() : await new NodeController().GetChildren(node.Id, start, count);
            }
        }

        async Task DownloadFileAsync(Node node, string destinationPath, bool nameAlreadyInPath = false)
        {
            if(!nameAlreadyInPath)
            {
                destinationPath = CombineWithinFolder(destinationPath, node.Name);
            }

            var passwordExists = await new FilePasswordController().HasPasswordAsync(node.Id);
            if (passwordExists)
            {
                var passwordResponse = await FilePasswordManager.Instance.GetFilePasswordFromUserAsync(node);
                // Only Button1 starts the download. Any other answer skips this file.
                if (passwordResponse.Response == ButtonTypeEnum.Button1)
                {
                    await FileDownloadManager.Instance.DownloadToPathAsync(node, destinationPath, passwordResponse.Text);
                }
            }
            else
            {
                await FileDownloadManager.Instance.DownloadToPathAsync(node, destinationPath);
            }

        }

        static string CombineWithinFolder(string folderPath, string name)
        {
            // Builds an absolute base with exactly one trailing separator, e.g. /data/export
            // becomes /data/export/. A sibling such as /data/export2 therefore does not count as
            // inside it.
            var baseFull = string.IsNullOrEmpty(folderPath) ? Directory.GetCurrentDirectory() : Path.GetFullPath(folderPath);
            baseFull = baseFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var combined = Path.Combine(folderPath ?? string.Empty, name);
            var combinedFull = Path.GetFullPath(Path.Combine(baseFull, name));
            // A name such as ../x resolves above the base and throws. The returned path is the
            // plain join of the given folder and name, so it stays relative when folderPath is
            // relative.
            if (!combinedFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"The name '{name}' does not resolve to a location inside the export folder.");
            }

            return combined;
        }
    }
}
