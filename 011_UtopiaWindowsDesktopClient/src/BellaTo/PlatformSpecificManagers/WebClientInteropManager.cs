/*
 * Connects a WebKit web view to the app's native managers in both directions. The constructor
 * registers this object as the script message handler for each interop event name and injects
 * startup scripts. DidReceiveScriptMessage then dispatches each page message by name to upload,
 * check-in, check-out, session, endpoint and file-opening work, mostly on pool threads through
 * Task.Run. Native manager events (node updates, pending files received or removed, navigation,
 * search, profile caching) go back to the page as message scripts evaluated on the main thread.
 * Shared state is the pending-file list, guarded by lock, and the refreshing flag, which
 * APP_LOADED clears and Refresh sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaTo.Utilities;
using BellaTo.WebClientInteropTools;
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Managers;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Managers;
using BelsaVan.Classes;
using BelsaVan.Utilities;
using WebKit;

namespace BellaTo.PlatformSpecificManagers
{
    /// <summary>
    /// A single instance is created by Initialize and reached through Instance; the handlers it
    /// registers route every page message to DidReceiveScriptMessage.
    /// </summary>
    public class WebClientInteropManager : WKScriptMessageHandler
    {
        // Read and changed from the main thread and pool threads, so each use locks it.
        private List<FileItem> PendingFiles;
        /// <summary>
        /// One-slot semaphore that makes the check-and-set of _isRefreshing in Refresh atomic
        /// between concurrent callers.
        /// </summary>
        private SemaphoreSlim _checkIsRefreshingLock;
        /// <summary>
        /// Starts true, so a Refresh without a url does nothing until the first APP_LOADED message
        /// sets it to false.
        /// </summary>
        private bool _isRefreshing;
        private readonly WKWebViewWrapper _webViewWrapper;
        /// <summary>
        /// Handlers and user scripts are added to the wrapper's configuration first; only then does
        /// the constructor subscribe to the managers' events, whose handlers push messages back
        /// into the page.
        /// </summary>
        private WebClientInteropManager(WKWebViewWrapper webViewWrapper)
        {
            PendingFiles = new List<FileItem>();
            _checkIsRefreshingLock = new SemaphoreSlim(1, 1);
            _isRefreshing = true;
            _webViewWrapper = webViewWrapper;

            RegisterEvents();
            SetupInitializationScripts();

            NodeChangesManager.Instance.OnNodesUpdated += OnNodesUpdated;
            PendingFilesManager.Instance.OnFilesRecieved += PendingFilesManagerInstance_OnFilesRecieved;
            PendingFilesManager.Instance.OnFilesRemoved += PendingFilesManagerInstance_OnFilesRemoved;

            NavigationManager.Instance.OnNavigateToNode += NavigateToNode;
            SearchManager.Instance.OnPerformSearch += PerformSearch;
            ProfileManager.Instance.OnCacheProfile += CacheProfileForStoreWindow;
        }

        public static WebClientInteropManager Instance { get; private set; }
        /// <summary>
        /// Host recorded when a redirect-driven refresh is issued; on a later APP_LOADED, an equal
        /// host suppresses another refresh, so the page is not reloaded in a loop.
        /// </summary>
        private string HostOnLastAppLoadRefresh { get; set; }
        /// <summary>
        /// Set on the first redirect mismatch and cleared on the second, so the refresh happens
        /// only on the second APP_LOADED.
        /// </summary>
        private bool RefreshOnNextAppLoadEvent { get; set; }

        public event Action OnAppLoaded = () => { };
        public event Action OnReloadStart = () => { };

        /// <summary>
        /// Accepted domains, compared against the last two labels of a host, e.g.
        /// "a.docs-one.example" yields "docs-one.example".
        /// </summary>
        private HashSet<string> VALID_UTOPIA_DOMAINS { get; } = new HashSet<string>
        {
            "docs-one.example",
            "docs-two.example",
            "docs-three.example"
        };

        /// <summary>
        /// Each call replaces Instance with a new object that registers its handlers on the given
        /// wrapper again.
        /// </summary>
        public static void Initialize(WKWebViewWrapper webViewWrapper)
        {
            Instance = new WebClientInteropManager(webViewWrapper);
        }

        /// <summary>
        /// With a url it always reloads; without one it reloads only when no refresh is in
        /// progress. The semaphore is released before the connection is awaited, so it covers only
        /// the flag test. For example, two url-less calls after APP_LOADED: the first sets the flag
        /// and reloads, the second finds it true and returns.
        /// </summary>
        public async Task Refresh(string url = null)
        {
            await _checkIsRefreshingLock.WaitAsync();

            if (!_isRefreshing || !string.IsNullOrEmpty(url))
            {
                _isRefreshing = true;
                _checkIsRefreshingLock.Release();
                OnReloadStart();
                await HostConnectionManager.Instance.EstablishConnectionToHost();
                // A null or empty url reloads the page currently shown.
                NSUrl nsUrl = string.IsNullOrEmpty(url) ? _webViewWrapper.Url : new NSUrl(url);
                // The request is loaded on the main thread, since the web view is UI.
                InvokeOnMainThread(() => _webViewWrapper.LoadRequest(new NSUrlRequest(nsUrl)));
            }
            else
            {
                _checkIsRefreshingLock.Release();
            }
        }
        public void GoToUrl(string url)
        {
            // Runs the refresh on a pool thread and does not await it, so the caller does not wait
            // on the host connection.
            Task.Run(() => this.Refresh(url));
        }

        public void SetZoom(double zoom)
        {
            InvokeOnMainThread(() => _webViewWrapper.EvaluateJavaScript(WebClientInteropScripts.GetSetZoomScript(zoom), null));
        }
        public void NavigateToNode(string nodeID)
        {
            // Sends the node id as a navigate message the page handles itself; no native
            // navigation happens.
            InvokeOnMainThread(() => _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new NavigateToNodeOperation()
            {
                NodeID = nodeID
            }), null));
        }

        public string GetCurrentUrl()
        {
            return _webViewWrapper.Url.AbsoluteString;
        }

        /// <summary>
        /// WebKit calls this for messages posted to the names registered in RegisterEvents. The
        /// message name selects the case, and the body's string form is the payload, which is JSON
        /// for most cases. Work that awaits is moved to Task.Run so this callback returns quickly.
        /// </summary>
        public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            switch (message.Name)
            {
                case "APP_LOADED":

                    List<FileItem> pendingFiles;
                    // The list is copied under the lock, and files already uploading are left out,
                    // so a reloaded page does not show them as pending again.
                    lock (PendingFiles) pendingFiles = PendingFiles.Where(i => !i.IsUploading).ToList();
                    SendPendingFilesToWebClient(pendingFiles, true);
                    string hostOnThisAppLoad = new Uri(_webViewWrapper.Url.ToString()).Host;
                    // Set without the semaphore; from here a url-less Refresh can proceed again.
                    _isRefreshing = false;
                    OnAppLoaded();

                    // If the host on the current webView url does not match the UtopiaEndpoint host, it likely means the client was redirected
                    // to a different host (i.e. after an external SharePoint authentication workflow) and the client needs to refresh
                    // with the correct host. When this refresh completes, we check if the new HTML page source is the login page.
                    // If it is still the login page, we refresh one more time to the correct login page.
                    if ((HostOnLastAppLoadRefresh != hostOnThisAppLoad) &&
                        new Uri(EndpointSettingsManager.Instance.EndpointUrl).Host != hostOnThisAppLoad && !_webViewWrapper.Url.ToString().Contains("/login/"))
                    {
                        // Example: the page lands on host X, which is neither the endpoint host
                        // nor a /login/ page, and no refresh was recorded for X. The first
                        // APP_LOADED only sets the flag and returns. The second clears it, records
                        // X and refreshes. A later APP_LOADED on X matches
                        // HostOnLastAppLoadRefresh and does nothing.
                        if (!RefreshOnNextAppLoadEvent)
                        {
                            // If we lack an auth token on the first refresh, this will likely mean we arrived at the login page
                            // for the external provider, which will not fire another APP_LOADED event. Because of this, we set
                            // this flag instead of going for the refresh right away, which will instead be executed on the next
                            // APP_LOADED event.
                            RefreshOnNextAppLoadEvent = true;
                            return;
                        }
                        else
                        {
                            RefreshOnNextAppLoadEvent = false;
                        }
                        HostOnLastAppLoadRefresh = new Uri(_webViewWrapper.Url.ToString()).Host;
                        // Refresh has no url here, so it reloads the current page url; it proceeds
                        // because _isRefreshing was cleared above.
                        Task.Run(async () => await Refresh());
                    }
                    break;

                case "APPEND":
                    {
                        var appendRequest = JsonConvert.DeserializeObject<AppendRequest>(message.Body.ToString());
                        FileItem fileItem;
                        // SingleOrDefault yields null for an id that is no longer pending and
                        // throws if two items share the id.
                        lock (PendingFiles) fileItem = PendingFiles.SingleOrDefault(i => i.Id == new Guid(appendRequest.FileId));
                        Task.Run(async () =>
                        {
                            try
                            {
                                // On success the pending item is removed and the page receives the
                                // updated destination node; only UtopiaException is turned into an
                                // error message for the page.
                                var updatedDestinationNode = await FileUploadManager.Instance
                                .AppendFileAsync(fileItem,
                                    appendRequest.DestinationNode,
                                    appendRequest.DeleteAppendedNode,
                                    appendRequest.IsPrependOperation,
                                    appendRequest.Comment);
                                OnFileUploadCompleteOperation(appendRequest.FileId);
                                InvokeOnMainThread(() =>
                                {
                                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new NodeAppendCompleteOperation()
                                    {
                                        Identifier = appendRequest.AppendOperationIdentifier,
                                        DestinationNode = updatedDestinationNode,
                                        IsPrependOperation = appendRequest.IsPrependOperation,
                                        DeleteAppendedNode = appendRequest.DeleteAppendedNode
                                    }), null);
                                });
                            }
                            catch (UtopiaException exception)
                            {
                                InvokeOnMainThread(() =>
                                {
                                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new NodeAppendCompleteOperation()
                                    {
                                        Identifier = appendRequest.AppendOperationIdentifier,
                                        DestinationNode = appendRequest.DestinationNode,
                                        ErrorMessage = exception.Message
                                    }), null);
                                });
                                // The failed file is announced again through the received-files
                                // path; it is still in PendingFiles, so Contains stops a duplicate
                                // and the page shows it as pending again.
                                PendingFilesManagerInstance_OnFilesRecieved(null, new[] { fileItem });
                            }
                        });

                    }
                    break;

                case "CANCEL_UPLOAD":
                    {
                        string fileId = message.Body.ToString();
                        FileUploadManager.Instance.RequestCancel(fileId);
                    }
                    break;

                case "CHECK_IN":
                    {
                        var checkInRequest = JsonConvert.DeserializeObject<CheckInRequest>(message.Body.ToString());
                        Task.Run(async () =>
                        {
                            // The node is registered with NodeChangesManager before check-in
                            // starts.
                            NodeChangesManager.Instance.TrackModel(checkInRequest.Node);
                            // The request flag chooses between checking in with the local changes
                            // and without them.
                            if (checkInRequest.CheckInWithChanges)
                            {
                                await CheckInManager.Instance.CheckInWithChangesAsync(checkInRequest.Node);
                            }
                            else
                            {
                                await CheckInManager.Instance.CheckInWithoutChangesAsync(checkInRequest.Node);
                            }
                        });

                    }
                    break;

                case "CHECK_OUT":
                    {
                        var node = JsonConvert.DeserializeObject<NodeModel>(message.Body.ToString());
                        Task.Run(async () =>
                        {
                            NodeChangesManager.Instance.TrackModel(node);
                            await CheckOutManager.Instance.CheckOutAsync(node);
                        });
                    }
                    break;
                case "DOWNLOAD_SYSTEM_LOGS":
                    {
                        var systemLogsContent = message.Body.ToString();
                        Task.Run(async () =>
                        {
                            // The logs are written by the download manager, and the returned path
                            // is opened.
                            string path = await FileDownloadManager.Instance.DownloadSystemLogs(systemLogsContent);

                            FileOpenUtilities.OpenFile(path);
                        });
                    }
                    break;

                case "FILE_UPLOAD":
                    {
                        var fileUploadRequest = JsonConvert.DeserializeObject<FileUploadRequest>(message.Body.ToString());
                        Task.Run(async () =>
                        {
                            NodeChangesManager.Instance.TrackModel(fileUploadRequest.Node);

                            FileItem fileItem;
                            lock (PendingFiles) fileItem = PendingFiles.SingleOrDefault(i => i.Id == new Guid(fileUploadRequest.PendingFileId));
                            // An id no longer pending (removed, and so already taken off the page)
                            // ends the operation.
                            if (fileItem == null)
                            {
                                fileUploadRequest.Node.OperationInProgress = false;
                                return;
                            }
                            // Marking the item as uploading keeps it out of the list that
                            // APP_LOADED resends while the upload runs.
                            fileItem.IsUploading = true;
                            var fileUploadSuccess = await FileUploadManager.Instance.UploadFileAsync(fileUploadRequest.Node,
                                    fileItem.Path,
                                    fileUploadRequest.FileUploadIdentifier,
                                    fileItem.Size);

                            // Cleared whether or not the upload succeeded.
                            fileUploadRequest.Node.OperationInProgress = false;

                            if (fileUploadSuccess)
                            {
                                // On success the item is removed from the list and from the watch
                                // folder, and the page is told the node's upload finished.
                                OnFileUploadCompleteOperation(fileUploadRequest.PendingFileId);
                                InvokeOnMainThread(() =>
                                {
                                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new OnFileUploadCompleteOperation()
                                    {
                                        NodeId = fileUploadRequest.Node.Id
                                    }), null);
                                });
                            }
                            else
                            {
                                // On failure the item becomes eligible for resending again and is
                                // offered back to the page as pending.
                                fileItem.IsUploading = false;
                                SendPendingFilesToWebClient(new[] { fileItem }, false);
                            }
                        });
                    }
                    break;

                case "FILE_UPLOAD_COMPLETE":
                    {
                        // Both this case and DELETE_PENDING_FILE remove the pending item by id; an
                        // id that is malformed or unknown changes nothing.
                        OnFileUploadCompleteOperation(message.Body.ToString());
                    }
                    break;

                case "DELETE_PENDING_FILE":
                    {
                        OnFileUploadCompleteOperation(message.Body.ToString());
                    }
                    break;
                case "HOST_CONNECTION_LOST":
                    Task.Run(async () =>
                    {
                        await HostConnectionManager.Instance.EstablishConnectionToHost();
                    });
                    break;

                case "LOGOUT":
                    Task.Run(async () =>
                    {
                        await SessionManager.Instance.LoggedOutAsync();
                    });
                    break;
                case "OPEN_EXTERNAL_IFRAME":
                    {
                        NSUrl externalUrl = NSUrl.FromString(message.Body.ToString());
                        // Only http and https urls are opened in the system browser; other schemes
                        // and unparsable strings, for which FromString gives null, are ignored.
                        if (externalUrl != null &&
                            (string.Equals(externalUrl.Scheme, "https", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(externalUrl.Scheme, "http", StringComparison.OrdinalIgnoreCase)))
                        {
                            NSWorkspace.SharedWorkspace.OpenUrl(externalUrl);
                        }
                    }
                    break;
                case "PREVIEW_FILE_BY_ID":
                    {
                        string fileId = message.Body.ToString();

                        FileItem fileItem;
                        // Ids are compared as lowercase strings, so the page may send the Guid in
                        // either case; no match or no path ends the case without opening anything.
                        lock (PendingFiles) fileItem = PendingFiles.FirstOrDefault(i => i.Id.ToString().ToLower() == fileId.ToLower());
                        string path = fileItem?.Path;
                        if (string.IsNullOrEmpty(path))
                        {
                            break;
                        }

                        FileOpenUtilities.OpenFile(path);
                    }
                    break;
                case "REFRESHING_ACCESS_TOKEN":
                    {
                        // The page reports a token refresh in progress, so the session manager is
                        // told before the result arrives.
                        SessionManager.Instance.PrepareForTokenInfoUpdate();
                    }
                    break;

                case "REFRESH_TOKEN_COMPLETE":
                    {
                        string refreshResponse = message.Body.ToString();

                        // An empty body means the page's token refresh failed.
                        if (string.IsNullOrEmpty(refreshResponse))
                        {
                            // Refresh failed
                            Task.Run(async () =>
                            {
                                await SessionManager.Instance.RefreshTokenFailedAsync();
                            });
                        }
                        else
                        {
                            // Refresh successful
                            var jObject = JObject.Parse(refreshResponse);
                            // Missing keys fall back to an empty token and an expiry of 0.
                            string accessToken = jObject.ContainsKey("accessToken") ? (string)jObject["accessToken"] : string.Empty;
                            int expiresIn = jObject.ContainsKey("expiresIn") ? (int)jObject["expiresIn"] : 0;
                            // Wait blocks this callback until the session manager has stored the
                            // new token.
                            SessionManager.Instance.UpdateAccessTokenFromRefreshAsync(accessToken, expiresIn).Wait();
                        }
                    }
                    break;
                case "REPORT_UTOPIA_ENDPOINT":
                    {
                        // It's possible for the current UtopiaApi and UtopiaWeb endpoints to fall 'out of sync' if a deep linked node is opened which has
                        // endpoints A and B, while the client is currently connected to C. In this case, the client will switch to B before navigating
                        // to the deep linked node, leaving A with a stale UtopiaWeb endpoint url until we report the web endpoint url back to the client.
                        string nodeEndpointOrigin = string.Join(".", new Uri(message.Body.ToString()).Host.Split(".").TakeLast(2));
                        if (VALID_UTOPIA_DOMAINS.Contains(nodeEndpointOrigin) && EndpointSettingsManager.Instance.UtopiaEndpointUrl != message.Body.ToString())
                        {
                            EndpointSettingsManager.Instance.UtopiaEndpointUrl = message.Body.ToString();
                        }
                        break;
                    }
                case "SUCCESSFUL_LOGIN":
                    {
                        string oAuthResponseString = message.Body.ToString();
                        OAuthResponse oAuthResponse = JsonConvert.DeserializeObject<OAuthResponse>(oAuthResponseString);
                        Task.Run(async () =>
                        {
                            // Automatically update the server address if the previously validated address was a fallback address and the upstream server desires a switch.
                            if (!string.IsNullOrEmpty(oAuthResponse.utopia_url) && IsValidUtopiaEndpointUrl(oAuthResponse.utopia_url))
                            {
                                EndpointSettingsManager.Instance.UtopiaEndpointUrl = oAuthResponse.utopia_url;
                            }

                            // The endpoint is updated before the session is started with the new
                            // tokens.
                            await SessionManager.Instance.OnSuccessfulLoginAsync(new TokenInfo(oAuthResponse));
                        });
                    }
                    break;

                default:
                    break;
            }
        }
        private bool IsValidUtopiaEndpointUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return false;
            }

            string origin = string.Join(".", uri.Host.Split(".").TakeLast(2));
            return VALID_UTOPIA_DOMAINS.Contains(origin);
        }

        /// <summary>
        /// Parses the id, then removes the matching item from the list and deletes its watch-folder
        /// file. Any exception, such as a malformed Guid, is logged, not thrown, so callers on pool
        /// threads go on.
        /// </summary>
        private void OnFileUploadCompleteOperation(string pendingFileIdAsString)
        {
            try
            {
                var pendingFileId = new Guid(pendingFileIdAsString);
                FileItem fileItem;
                lock (PendingFiles) fileItem = PendingFiles.SingleOrDefault(i => i.Id == pendingFileId);
                if (fileItem != null)
                {
                    lock (PendingFiles) PendingFiles.Remove(fileItem);
                    WatchFolderManager.Instance.DeleteFile(fileItem.Id);
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Delete File Error");
            }
        }
        private void RegisterEvents()
        {
            // One handler per event name in WebClientInteropEvents.ALL; a name not in that set
            // never reaches DidReceiveScriptMessage.
            foreach (var eventName in WebClientInteropEvents.ALL)
            {
                _webViewWrapper.Configuration.UserContentController.AddScriptMessageHandler(this, eventName);
            }
        }

        private void SetupInitializationScripts()
        {
            // The interop script and the app-loaded notification are joined into one script and
            // injected at document end, in the main frame only because the last argument is true.
            var interopScript = WebClientInteropScripts.GetClientInteropScript() + WebClientInteropScripts.GetNotifyAppLoadedScript();
            WKUserScriptInjectionTime injectionTime = WKUserScriptInjectionTime.AtDocumentEnd;

            WKUserScript userScript = new WKUserScript(new NSString(interopScript), injectionTime, true);
            _webViewWrapper.Configuration.UserContentController.AddUserScript(userScript);

            // The messaging and endpoint-report scripts are injected with false for
            // main-frame-only, so they also run in child frames.
            var messagingScript = SharedWebClientScripts.GetInitialScript("10", "41774BB4-FA7B-42B8-9F18-3B2EAB40C4D6", ConfigurationUtilities.GetCurrentVersion()) +
                WebClientInteropScripts.GetReportUtopiaEndpointScript();
            var messagingUserScript = new WKUserScript(new NSString(messagingScript), injectionTime, false);
            _webViewWrapper.Configuration.UserContentController.AddUserScript(messagingUserScript);
        }

        private void OnNodesUpdated(IEnumerable<NodeModel> updatedNodes)
        {
            // Node updates can arrive from any thread, so the page message is sent on the main
            // thread.
            InvokeOnMainThread(() =>
                {
                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new UpdateNodesStateOperation()
                    {
                        Nodes = updatedNodes
                    }), null);
                });
        }

        private void PendingFilesManagerInstance_OnFilesRecieved(object sender, IEnumerable<FileItem> e)
        {
            // Files announced while no one is signed in are neither stored nor shown.
            if (SessionManager.Instance.IsAuthenticated)
            {
                InvokeOnMainThread(() =>
                {
                    // The list is changed on the main thread under the lock, and files already
                    // present are skipped; all of e is still sent to the page.
                    lock (PendingFiles)
                    {
                        foreach (FileItem file in e)
                        {
                            if (!PendingFiles.Contains(file))
                            {
                                PendingFiles.Add(file);
                            }
                        }
                    }

                    SendPendingFilesToWebClient(e, false);
                });
            }
        }

        private void SendPendingFilesToWebClient(IEnumerable<FileItem> pendingFiles, bool triggedByOnAppLoaded)
        {
            // The check is on the shared list, not the argument, so an empty pendingFiles is still
            // sent whenever any file is pending, and nothing is sent once the list is empty.
            if (PendingFiles.Count > 0)
            {
                InvokeOnMainThread(() =>
                {
                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new AddPendingFilesOperation()
                    {
                        Identifier = Guid.NewGuid().ToString(),
                        FileItems = pendingFiles,
                        IsLocalFileUploadAvailable = true,
                        TriggedByOnAppLoaded = triggedByOnAppLoaded
                    }), null);
                });
            }
        }

        private void PendingFilesManagerInstance_OnFilesRemoved(object sender, IEnumerable<FileItem> pendingFilesToRemove)
        {
            // Items leave the shared list by id whether or not a session exists; only the page
            // notification below needs authentication.
            foreach (FileItem pendingFileToRemove in pendingFilesToRemove)
            {
                FileItem fileItem;
                lock (PendingFiles) fileItem = PendingFiles.FirstOrDefault(i => i.Id == pendingFileToRemove.Id);
                if (fileItem != null)
                {
                    lock (PendingFiles) PendingFiles.Remove(fileItem);
                }
            }

            if (SessionManager.Instance.IsAuthenticated)
            {
                InvokeOnMainThread(() =>
                {
                    _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new RemoveFilesFromStoreAreaOperation()
                    {
                        PendingFilesToRemove = pendingFilesToRemove
                    }), null);
                });
            }
        }

        private void PerformSearch(SearchRequest searchRequest)
        {
            // The filter is sent to the page, which runs the search itself.
            InvokeOnMainThread(() => _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new PerformSearchOperation()
            {
                FilterItem = searchRequest.FilterItem
            }), null));
        }

        private void CacheProfileForStoreWindow(NodeProfile nodeProfile)
        {
            // The profile is handed to the page for its store area; nothing is kept on the native
            // side.
            InvokeOnMainThread(() => _webViewWrapper.EvaluateJavaScript(SharedWebClientScripts.SendWebClientMessage(new SetStoreAreaProfileOperation()
            {
                NodeProfile = nodeProfile
            }), null));
        }
    }
}
