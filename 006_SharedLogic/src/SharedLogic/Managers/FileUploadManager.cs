/*
 * Uploads a local file to a node in chunks and lets a running upload be cancelled by its
 * identifier. UploadAsync first gets an upload identifier from the server through
 * SendUploadFileRequestAsync. The four-parameter UploadFileAsync then streams the file, closes the
 * upload with a final call and reloads the node's size and file info. currentUploads shares each
 * upload's status object with RequestCancel, and the chunk loop polls that object's flag.
 */
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Utilities;
using System;
using System.Threading.Tasks;
using BelsaVan.Classes;
using BelsaVan.Utilities;
using UtopiaAPIAccess.Controllers;
using System.Collections.Concurrent;
using Serilog;
using SharedLogic.PlatformSpecificManagers;

namespace SharedLogic.Managers
{
    public class FileUploadManager
    {
        const string FILE_UPLOAD_ERROR_TITLE = "File Upload Failed";
        const string FILE_UPLOAD_ERROR_UNEXPECTED_MESSAGE = "An unexpected error occurred and your file upload was not successful.";
        static FileUploadManager _instance;
        /// <summary>
        /// Maps upload identifier to the status of the upload in progress. Entries exist only
        /// between registration and the finally block, so RequestCancel does nothing for finished
        /// or unknown identifiers.
        /// </summary>
        ConcurrentDictionary<string, NodeFileStatusModel> currentUploads = new ConcurrentDictionary<string, NodeFileStatusModel>();

        private FileUploadManager()
        {        }

        public static FileUploadManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileUploadManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Any exception from the request or the chunk calls becomes an alert and a false result,
        /// and OperationInProgress is cleared in every case.
        /// </summary>
        public async Task<bool> UploadAsync(NodeModel node, string filePath, string comment)
        {
            try
            {
                node.OperationInProgress = true;
                return await UploadFileAsync(node, filePath, comment);
            }
            catch (Exception e)
            {
                await HandleErrorAsync(e);
                return false;
            }
            finally
            {
                node.OperationInProgress = false;
            }
        }

        /// <summary>
        /// Takes an identifier the server has already issued. Unlike UploadAsync it does not catch
        /// exceptions, but the identifier is still unregistered in the finally block.
        /// </summary>
        public async Task<bool> UploadFileAsync(NodeModel node, string filePath, string uploadIdentifier, long sizeInBytes)
        {
            node.FileStatus = new NodeFileStatusModel
            {
                SizeInBytes = new System.IO.FileInfo(filePath).Length,
                UploadIdentifier = uploadIdentifier,
                NodeID = node.Id
            };

            // If the identifier is already registered, TryAdd keeps the existing entry, so
            // RequestCancel would reach that earlier status instead of this one.
            currentUploads.TryAdd(uploadIdentifier, node.FileStatus);
            try
            {
                foreach (var chunk in UploadFileUtilities.GetChunks(filePath))
                {
                    // Cancellation is checked only between chunks, so a chunk that is already
                    // being sent finishes first.
                    if (node.FileStatus.CancelRequested)
                    {
                        return false;
                    }

                    // Each chunk is sent with the running byte count as its offset. For example,
                    // chunks of 4 and 3 bytes go out at offsets 0 and 4.
                    await new FileUploadController().UploadChunkAsync(node.Id, uploadIdentifier, node.FileStatus.BytesProcessed, false, chunk);
                    node.FileStatus.BytesProcessed += chunk.Length;
                }

                // Catches a cancel that arrived during the last chunk, before the upload is
                // closed.
                if (node.FileStatus.CancelRequested)
                {
                    return false;
                }

                // final chunk
                await new FileUploadController().UploadChunkAsync(node.Id, uploadIdentifier, sizeInBytes, true, null);

                // Reloads the node so its Size and FileInfo match what the server stored after the
                // final call.
                var updatedNode = await new NodeController().GetAsync(node.Id);
                node.Size = updatedNode.Size;
                node.FileInfo = updatedNode.FileInfo;
                node.OperationInProgress = false;
                return true;
            }
            finally
            {
                currentUploads.TryRemove(uploadIdentifier, out _);
            }
        }

        /// <summary>
        /// Reads the whole file into memory and sends it base64-encoded in one append request.
        /// long.Parse throws if the destination ID is not numeric.
        /// </summary>
        public async Task<Node> AppendFileAsync(FileItem fileItem, Node destinationNode, bool deleteAppendedNode, bool isPrependOperation, string comment)
        {
            var fileContent = System.IO.File.ReadAllBytes(fileItem.Path);
            var base64Content = Convert.ToBase64String(fileContent);
            var appendOperation = new AppendOperation
            {
                DestNode = new AppendNode { NodeId = long.Parse(destinationNode.Id) },
                AppendNode = new AppendNode { FileData = base64Content },
                DeleteAppendedNode = deleteAppendedNode,
                IsPrependOperation = isPrependOperation,
                FileVersionComment = comment
            };

            return await new AppendController().PostAsync(appendOperation);
        }

        public void RequestCancel(string uploadIdentifier)
        {
            if (currentUploads.TryGetValue(uploadIdentifier, out var fileStatus))
            {
                fileStatus.CancelRequested = true;
            }
        }

        /// <summary>
        /// A UtopiaException message is shown to the user as it is and is not logged. Any other
        /// exception is logged as fatal and shown with a generic message.
        /// </summary>
        async Task HandleErrorAsync(Exception e)
        {
            var isUtopiaException = e is UtopiaException;
            if (!isUtopiaException)
            {
                Log.Fatal(e, ErrorMessageTemplates.FILE_UPLOAD_ERROR);
            }

            await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
            {
                Title = FILE_UPLOAD_ERROR_TITLE,
                Message = isUtopiaException ? e.Message : FILE_UPLOAD_ERROR_UNEXPECTED_MESSAGE,
                AlertType = Enums.AlertTypeEnum.Warning,
                IsModal = true
            });
        }

        async Task<bool> UploadFileAsync(NodeModel node, string filePath, string comment)
        {
            var uploadFileResponse = await SendUploadFileRequestAsync(node.Id, filePath, comment);
            return await UploadFileAsync(node, filePath, uploadFileResponse.UploadIdentifier, uploadFileResponse.SizeInBytes);
        }

        async Task<UploadFileResponse> SendUploadFileRequestAsync(string nodeID, string filePath, string comment)
        {
            var fileInfo = new System.IO.FileInfo(filePath);
            var newFileVersionRequest = new UploadRequest()
            {
                NodeID = nodeID,
                Length = fileInfo.Length,
                Comment = comment
            };

            var uploadFileResponse = await new FileUploadController().RequestFileUploadAsync(new System.Collections.Generic.List<UploadRequest>() { newFileVersionRequest });
            // Only one request is sent, so only the first response entry is used.
            return uploadFileResponse[0];
        }
    }
}
