/*
 * Bridges the embedded CefSharp page and the native managers in both directions. Public methods
 * take JSON node or token text, parse it with Newtonsoft, and hand the work to singleton managers
 * such as CheckOutManager, FileUploadManager and SessionManager. The constructor subscribes to
 * manager events. Their handlers push messages into the page by running SendWebClientMessage
 * scripts in the main frame, mostly through the WPF dispatcher and only while the frame can run
 * JavaScript. PendingFiles is the shared record of files offered to the page: handlers add and
 * remove items, uploads flag them, and completed work deletes them.
 */
using CefSharp;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Windows;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Managers;
using BelsaVan.Classes;
using BelsaVan.Utilities;
using UtopiaWindowsDesktopClient.Managers;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class NativeUtopiaInteropService
    {
        /// <summary>
        /// Holds pending files offered to the web client; it is read and changed from both the
        /// dispatcher and pool threads, so each use locks it.
        /// </summary>
        private List<FileItem> PendingFiles = new List<FileItem>();
        private IWebBrowser browser;

        /// <summary>
        /// Each instance stays attached to these singleton events, and the handlers below turn them
        /// into page messages.
        /// </summary>
        public NativeUtopiaInteropService(IWebBrowser webBrowser)
        {
            browser = webBrowser;
            NodeChangesManager.Instance.OnNodesUpdated += NodeChangesManagerInstance_OnNodesUpdated;
            PendingFilesManager.Instance.OnFilesRecieved += PendingFilesManagerInstance_OnFilesRecieved;
            PendingFilesManager.Instance.OnFilesRemoved += PendingFilesManagerInstance_OnFilesRemoved;
            NavigationManager.Instance.OnNavigateToNode += NavigateToNode;
            SearchManager.Instance.OnPerformSearch += PerformSearch;
            ProfileManager.Instance.OnCacheProfile += CacheProfileForStoreWindow;
        }

        public void ClientOnAppLoaded()
        {
            List<FileItem> pendingFiles;
            // Files flagged IsUploading are left out, so a reloaded page is not offered files that
            // are already uploading. The snapshot is copied under the lock, sent outside it, and
            // marked as the on-load batch.
            lock (PendingFiles) pendingFiles = PendingFiles.Where(i => !i.IsUploading).ToList();
            SendPendingFilesToWebClient(pendingFiles, true);
        }

        public void OnLogOut()
        {
            // Wait blocks the calling thread until sign-out finishes, and a failure surfaces as an
            // AggregateException.
            SessionManager.Instance.LoggedOutAsync().Wait();
        }

        /// <summary>
        /// Completing an upload only removes the pending file and its stored copies, through
        /// DeletePendingFile.
        /// </summary>
        public void FileUploadCompleteFn(string pendingFileIdAsString)
        {
            DeletePendingFile(pendingFileIdAsString);
        }

        /// <summary>
        /// As async void, callers get no task, so a parse or login failure is raised on the calling
        /// context instead.
        /// </summary>
        public async void OnSuccessfulLoginFn(string tokenInfoJsonString)
        {
            OAuthResponse oauthTokenInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<OAuthResponse>(tokenInfoJsonString);
            // A non-empty utopia_url replaces the endpoint URL before SessionManager receives the
            // token, so the login is handled after the switch.
            if (!string.IsNullOrEmpty(oauthTokenInfo.utopia_url))
            {
                EndpointSettingsManager.Instance.UtopiaEndpointUrl = oauthTokenInfo.utopia_url;
            }
            await SessionManager.Instance.OnSuccessfulLoginAsync(new TokenInfo(oauthTokenInfo));
        }

        public void NotifyRefreshingAccessToken()
        {
            // Fire and forget: the call returns at once, and any exception stays inside the task.
            Task.Run(() => {
                SessionManager.Instance.PrepareForTokenInfoUpdate();
            });
        }

        public void RefreshAccessTokenComplete(string authDataJson)
        {
            // A null or empty payload is the failure signal: the failed refresh is reported and
            // nothing is parsed.
            if(string.IsNullOrEmpty(authDataJson))
            {
                SessionManager.Instance.RefreshTokenFailedAsync().Wait();
                return;
            }

            Newtonsoft.Json.Linq.JObject tokenData = Newtonsoft.Json.Linq.JObject.Parse(authDataJson);
            // Missing keys fall back to defaults. For example, {"accessToken":"abc"} alone updates
            // with token "abc" and expiry 0, and {} passes an empty token and 0.
            string accessToken = tokenData.ContainsKey("accessToken") ? (string)tokenData["accessToken"] : string.Empty;
            int expiresIn = tokenData.ContainsKey("expiresIn") ? (int)tokenData["expiresIn"] : 0;
            SessionManager.Instance.UpdateAccessTokenFromRefreshAsync(accessToken, expiresIn).Wait();
        }

        public async void CheckOutFn(string nodeInfo)
        {
            // The work runs on the UI thread and the second await waits for the inner task, so
            // errors surface here in an async void method.
            await await Application.Current.Dispatcher.InvokeAsync<Task>(async () =>
            {
                // When the frame cannot run scripts, nothing is parsed or checked out. Otherwise
                // the node goes to TrackModels before CheckOutAsync runs.
                if (browser.CanExecuteJavascriptInMainFrame)
                {
                    List<NodeModel> nodes = new List<NodeModel>() { Newtonsoft.Json.JsonConvert.DeserializeObject<NodeModel>(nodeInfo) };
                    NodeChangesManager.Instance.TrackModels(nodes);
                    await CheckOutManager.Instance.CheckOutAsync(nodes[0]);
                }
            });
        }

        /// <summary>
        /// Same flow as CheckOutFn, with uploadChanges choosing which CheckInManager call runs.
        /// </summary>
        public async void CheckInFn(string nodeInfo, bool uploadChanges)
        {
            await await Application.Current.Dispatcher.InvokeAsync<Task>(async () =>
            {
                if (browser.CanExecuteJavascriptInMainFrame)
                {
                    List<NodeModel> nodes = new List<NodeModel>() { Newtonsoft.Json.JsonConvert.DeserializeObject<NodeModel>(nodeInfo) };
                    NodeChangesManager.Instance.TrackModels(nodes);
                    if(uploadChanges)
                    {
                        await CheckInManager.Instance.CheckInWithChangesAsync(nodes[0]);
                    } else
                    {
                        await CheckInManager.Instance.CheckInWithoutChangesAsync(nodes[0]);
                    }
                }
            });
        }

        public void DeletePendingFile(string pendingFileIdAsString)
        {
            try
            {
                // A malformed id makes the Guid constructor throw, and duplicate ids make
                // SingleOrDefault throw; both, like a failed delete, are only logged.
                Guid pendingFileId = new Guid(pendingFileIdAsString);
                FileItem pendingFileToDelete;
                lock (PendingFiles) pendingFileToDelete = PendingFiles.SingleOrDefault(i => i.Id == pendingFileId);
                // An unknown id does nothing. A match leaves the list first, then has its stored
                // copies deleted by Id in both managers.
                if(pendingFileToDelete != default(FileItem))
                {
                    lock (PendingFiles) PendingFiles.Remove(pendingFileToDelete);
                    WatchFolderManager.Instance.DeleteFile(pendingFileToDelete.Id);
                    WindowsFileManager.Instance.DeleteFile(pendingFileToDelete.Id);
                }
            } catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Delete File Error");
            }
        }

        public void PreviewFileById(string fileId)
        {
            FileItem fileToPreview;
            // Ids are compared as lowercase Guid text, so any letter case matches; an unknown id
            // or a file with no path starts nothing.
            lock (PendingFiles) fileToPreview = PendingFiles.FirstOrDefault(i => i.Id.ToString().ToLower() == fileId.ToLower());
            string filepath = fileToPreview?.Path;
            if(!string.IsNullOrEmpty(filepath))
            {
                System.Diagnostics.Process.Start(filepath);
            }
        }

        public void OpenExternalIFrame(string url)
        {
            Uri uri;
            // Only absolute http or https URLs are started; a relative path, a mailto: URI or a
            // file: URI is ignored without error.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        public void FileUpload(string nodeInfo, string pendingFileId, string fileUploadIdentifier)
        {
            // Returns at once; parsing, lookup and upload all run on a pool thread.
            Task.Run(async () => {
                List<NodeModel> nodes = new List<NodeModel>() { Newtonsoft.Json.JsonConvert.DeserializeObject<NodeModel>(nodeInfo) };
                NodeChangesManager.Instance.TrackModels(nodes);
                // Throws if the id is not a Guid; the exception is lost inside the task. An id no
                // longer pending (removed, and so already taken off the page) ends the operation.
                FileItem fileToUpload;
                lock (PendingFiles) fileToUpload = PendingFiles.SingleOrDefault(i => i.Id == new Guid(pendingFileId));
                if (fileToUpload == null)
                {
                    nodes[0].OperationInProgress = false;
                    return;
                }
                // Flagged before the upload starts, so ClientOnAppLoaded leaves this file out
                // while it is in flight.
                fileToUpload.IsUploading = true;
                bool operationSucceeded = await FileUploadManager.Instance.UploadFileAsync(nodes[0], fileToUpload.Path, fileUploadIdentifier, fileToUpload.Size);
                // The node's in-progress flag is cleared on both outcomes, before the result is
                // handled.
                nodes[0].OperationInProgress = false;
                if (operationSucceeded)
                {
                    // Success removes the pending file and its stored copies, then tells the page
                    // which node finished. This script call is made from the pool thread, not the
                    // dispatcher.
                    FileUploadCompleteFn(pendingFileId);
                    if (browser.CanExecuteJavascriptInMainFrame)
                    {
                        browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new OnFileUploadCompleteOperation()
                        {
                            NodeId = nodes[0].Id
                        }));
                    }
                } else
                {
                    //show them the pending file again since this failed to upload
                    SendPendingFilesToWebClient(new List<FileItem>() { fileToUpload });
                    // The flag is cleared only after the resend, so a page load in between would
                    // still skip this file.
                    fileToUpload.IsUploading = false;
                }
            });
        }

        public void ClientCancelUploadFn(string uploadIdentifier)
        {
            FileUploadManager.Instance.RequestCancel(uploadIdentifier);
        }

        public void ClientAppendFn(string appendOperationIdentifier, string fileId, string destinationNode, bool deleteAppendedNode, bool isPrependOperation, string comment)
        {
            // Parsing and the pending-file lookup happen on the caller's thread, so bad node JSON
            // or a bad file id throws to the caller; an id that is not pending gives a null item.
            Node deserializedDestinationNode = Newtonsoft.Json.JsonConvert.DeserializeObject<Node>(destinationNode);
            FileItem fileItem;
            lock (PendingFiles) fileItem = PendingFiles.SingleOrDefault(i => i.Id == new Guid(fileId));
            Task.Run(async () =>
            {
                // Only UtopiaException is caught here; other failures end the task unreported.
                try
                {
                    Node updatedDestinationNode = await FileUploadManager.Instance.AppendFileAsync(fileItem, deserializedDestinationNode, deleteAppendedNode, isPrependOperation, comment);
                    // Success deletes the pending file, then reports the updated destination node
                    // and the append options on the UI thread.
                    FileUploadCompleteFn(fileId);
                    Application.Current.Dispatcher.Invoke(() => {
                        if (browser.CanExecuteJavascriptInMainFrame)
                        {
                            browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new NodeAppendCompleteOperation()
                            {
                                Identifier = appendOperationIdentifier,
                                DestinationNode = updatedDestinationNode,
                                IsPrependOperation = isPrependOperation,
                                DeleteAppendedNode = deleteAppendedNode
                            }));
                        }
                    });
                } catch (UtopiaException ex)
                {
                    // On failure the page gets the original destination node and the error message
                    // under the same identifier.
                    Application.Current.Dispatcher.Invoke(() => {
                        if (browser.CanExecuteJavascriptInMainFrame)
                        {
                            browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new NodeAppendCompleteOperation()
                            {
                                Identifier = appendOperationIdentifier,
                                DestinationNode = deserializedDestinationNode,
                                ErrorMessage = ex.Message
                            }));
                        }
                    });
                    // The received-files handler puts the item back in the list and resends it,
                    // but only while signed in.
                    PendingFilesManagerInstance_OnFilesRecieved(null, new FileItem[] { fileItem });
                }
            });
        }

        private void NodeChangesManagerInstance_OnNodesUpdated(IEnumerable<NodeModel> updatedNodes)
        {
            // Posted without waiting, so the event source is not blocked. updatedNodes is
            // enumerated only when the UI thread runs the lambda, and an empty set sends nothing.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (updatedNodes.Count() > 0 && browser.CanExecuteJavascriptInMainFrame)
                {
                    browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new UpdateNodesStateOperation()
                    {
                        Nodes = updatedNodes
                    }));
                }
            });
        }

        private void PendingFilesManagerInstance_OnFilesRecieved(object sender, IEnumerable<FileItem> e)
        {
            // Files that arrive while signed out are dropped here, neither stored nor sent.
            if (SessionManager.Instance.IsAuthenticated)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Only items not already present by FileItem's Equals are added, but the whole
                    // received batch is sent, repeats included.
                    lock (PendingFiles)
                        foreach (FileItem file in e)
                            if (!PendingFiles.Contains(file))
                                PendingFiles.Add(file);

                    SendPendingFilesToWebClient(e);
                });
            }
        }

        private void SendPendingFilesToWebClient(IEnumerable<FileItem> pendingFiles, bool triggedByOnAppLoaded = false)
        {
            // The guard checks the shared list, not the argument: items are sent only if
            // PendingFiles holds at least one file. Each message gets a fresh Guid identifier.
            if (browser.CanExecuteJavascriptInMainFrame && PendingFiles.Count > 0)
            {
                browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new AddPendingFilesOperation()
                {
                    Identifier = Guid.NewGuid().ToString(),
                    FileItems = pendingFiles,
                    IsLocalFileUploadAvailable = true,
                    TriggedByOnAppLoaded = triggedByOnAppLoaded
                }), "about:blankutopiaframe");
            }
        }

        private void PendingFilesManagerInstance_OnFilesRemoved(object sender, IEnumerable<FileItem> pendingFilesToRemove)
        {
            // Items are matched by Id and removed whether or not a session is signed in; only the
            // page message needs authentication.
            foreach (FileItem pendingFileToRemove in pendingFilesToRemove)
            {
                FileItem pendingFile;
                lock (PendingFiles) pendingFile = PendingFiles.FirstOrDefault(i => i.Id == pendingFileToRemove.Id);
                if(pendingFile != null)
                {
                    lock (PendingFiles) PendingFiles.Remove(pendingFile);
                }
            }

            if (SessionManager.Instance.IsAuthenticated)
            {
                Application.Current.Dispatcher.Invoke(() => {
                    if (browser.CanExecuteJavascriptInMainFrame)
                    {
                        browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new RemoveFilesFromStoreAreaOperation()
                        {
                            PendingFilesToRemove = pendingFilesToRemove
                        }));
                    }
                });
            }
        }

        private void NavigateToNode(string nodeId)
        {
            // The app window is brought forward before the navigation message is sent.
            ZenvivoWindowsCommunicationUtilities.BringAppToFront();
            Application.Current.Dispatcher.Invoke(() => {
                if (browser.CanExecuteJavascriptInMainFrame)
                {
                    browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new NavigateToNodeOperation()
                    {
                        NodeID = nodeId
                    }));
                }
            });
        }

        private void PerformSearch(SearchRequest searchRequest)
        {
            // Unlike the node-update handler, Invoke blocks the raising thread until the UI thread
            // has sent the message.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (browser.CanExecuteJavascriptInMainFrame)
                {
                    browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new PerformSearchOperation()
                    {
                        FilterItem = searchRequest.FilterItem
                    }));
                }
            });
        }

        private void CacheProfileForStoreWindow(NodeProfile nodeProfile)
        {
            // Hands the profile to the page for its store area, again blocking until the
            // dispatcher runs.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (browser.CanExecuteJavascriptInMainFrame)
                {
                    browser.GetMainFrame().ExecuteJavaScriptAsync(SharedWebClientScripts.SendWebClientMessage(new SetStoreAreaProfileOperation()
                    {
                        NodeProfile = nodeProfile
                    }));
                }
            });
        }
    }
}
