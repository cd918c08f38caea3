/*
 * Builds the JavaScript strings that the host injects into the web view. Message-handler names
 * come from WebClientInteropEvents, so the JavaScript and C# sides use one set of names. The
 * interop script routes window messages and direct calls to native message handlers. The other
 * scripts post the app-loaded signal, set the page zoom, or report a framed page's origin to its
 * parent by using the same message shape the interop script listens for.
 */
namespace BellaTo.WebClientInteropTools
{
    public static class WebClientInteropScripts
    {
        /// <summary>
        /// The IIFE adds the message listener only while clientInterop is undefined. On first
        /// injection the hoisted var is still undefined, so the listener is added. On a later
        /// injection into the same page the object already exists, so no second listener is added
        /// and only clientInterop is reassigned.
        /// </summary>
        public static string GetClientInteropScript()
        {
            // Node payloads are shallow-copied and their $promise field is set to null before
            // JSON.stringify, so the page's own objects are not changed. Some handlers receive
            // JSON strings; others receive a raw id, url, origin or an empty string.
            return
                @"
(async function() { 
    if(typeof clientInterop === 'undefined')
    {
        function handleClientInteropRequests(apiOperation) {
            switch (apiOperation.operationName) {
                case 'clientAppendFn':
                    var nodeCopy = { ...apiOperation.destinationNode};
                    nodeCopy.$promise = null;
                    window.webkit.messageHandlers." + WebClientInteropEvents.APPEND + @".postMessage(JSON.stringify({ appendOperationIdentifier: apiOperation.identifier, fileId: apiOperation.fileId, destinationNode: nodeCopy, deleteAppendedNode: apiOperation.deleteAppendedNode, isPrependOperation: apiOperation.isPrependOperation, comment: apiOperation.comment }));
                    break;  
                case 'clientCancelUploadFn':
                    window.webkit.messageHandlers." + WebClientInteropEvents.CANCEL_UPLOAD + @".postMessage(apiOperation.uploadIdentifier);
                    break;
                case 'clientCheckInFn':
                    var nodeCopy = { ...apiOperation.node};
                    nodeCopy.$promise = null;
                    window.webkit.messageHandlers." + WebClientInteropEvents.CHECK_IN + @".postMessage(JSON.stringify({ node: nodeCopy, checkInWithChanges: apiOperation.checkInWithChanges }));
                    break;
                case 'clientCheckOutFn':
                    var nodeCopy = { ...apiOperation.node};
                    nodeCopy.$promise = null;
                    window.webkit.messageHandlers." + WebClientInteropEvents.CHECK_OUT + @".postMessage(JSON.stringify(nodeCopy)); 
                    break;  
                case 'clientDeletePendingFile':
                    window.webkit.messageHandlers." + WebClientInteropEvents.DELETE_PENDING_FILE + @".postMessage(apiOperation.fileId); 
                    break;               
                case 'clientDownloadSystemLogs':
                    window.webkit.messageHandlers." + WebClientInteropEvents.DOWNLOAD_SYSTEM_LOGS + @".postMessage(apiOperation.fileContent);
                    break;
                case 'clientFileUpload':
                    window.webkit.messageHandlers." + WebClientInteropEvents.FILE_UPLOAD + @".postMessage(JSON.stringify({ node: apiOperation.node, pendingFileId: apiOperation.fileGuid, fileUploadIdentifier: apiOperation.fileUploadIdentifier }));
                    break;
                case 'clientFileUploadCompleteFn':
                    window.webkit.messageHandlers." + WebClientInteropEvents.FILE_UPLOAD_COMPLETE + @".postMessage(apiOperation.id); 
                    break;
                case 'clientOnHostConnectionLost':
                    window.webkit.messageHandlers." + WebClientInteropEvents.HOST_CONNECTION_LOST + @".postMessage('');
                    break;
                case 'clientOnLogout':
                    window.webkit.messageHandlers." + WebClientInteropEvents.LOGOUT + @".postMessage(''); 
                    break;
                case 'clientOpenExternalIFrame':
                    window.webkit.messageHandlers." + WebClientInteropEvents.OPEN_EXTERNAL_IFRAME + @".postMessage(apiOperation.url);
                    break;
                case 'clientPreviewFileById':
                    window.webkit.messageHandlers." + WebClientInteropEvents.PREVIEW_FILE_BY_ID + @".postMessage(apiOperation.fileId);
                    break;
                case '" + WebClientInteropEvents.REPORT_UTOPIA_ENDPOINT + @"':
                    window.webkit.messageHandlers." + WebClientInteropEvents.REPORT_UTOPIA_ENDPOINT + @".postMessage(apiOperation.origin);
                    break;
            }
        }

        function handleWindowMessageEvent(e) {
            try {
                var isSameOrigin = e.origin === window.location.origin;
                if (!(typeof e.data === 'string' || e.data instanceof String)) {
                    if (isSameOrigin) {
                        handleClientInteropRequests(e.data);
                    } else if (e.data && e.data.operationName === '" + WebClientInteropEvents.REPORT_UTOPIA_ENDPOINT + @"') {
                        handleClientInteropRequests({ operationName: '" + WebClientInteropEvents.REPORT_UTOPIA_ENDPOINT + @"', origin: e.origin });
                    }
                } else if (isSameOrigin && e.data == 'clientOnAppLoaded') {
                    window.webkit.messageHandlers." + WebClientInteropEvents.APP_LOADED + @".postMessage('');
                }
            }
            catch (error) { 
                console.error(error); 
            }
        }

        window.addEventListener('message', handleWindowMessageEvent);      
    }
})();

var clientInterop = {
    notifyRefreshingAccessToken: function() {
            window.webkit.messageHandlers." + WebClientInteropEvents.REFRESHING_ACCESS_TOKEN + @".postMessage('');
        },
    refreshAccessTokenComplete: function (authDataJson) {
        window.webkit.messageHandlers." + WebClientInteropEvents.REFRESH_TOKEN_COMPLETE + @".postMessage(authDataJson);
    },
    onSuccessfulLoginFn: function (authenticationResponse) {
        window.webkit.messageHandlers." + WebClientInteropEvents.SUCCESSFUL_LOGIN + @".postMessage(authenticationResponse);
    },
    onLogOut: function () {
        window.webkit.messageHandlers." + WebClientInteropEvents.LOGOUT + @".postMessage(''); 
    }
};
";
        }

        /// <summary>
        /// Posts the same app-loaded message that the interop listener sends when it receives
        /// 'clientOnAppLoaded', but without going through a window message.
        /// </summary>
        public static string GetNotifyAppLoadedScript()
        {
            return "window.webkit.messageHandlers." + WebClientInteropEvents.APP_LOADED + @".postMessage('');";
        }

        /// <summary>
        /// The invariant culture keeps a zoom of 1.25 written as 1.25; a comma-decimal culture
        /// would write 1,25, which breaks the JavaScript.
        /// </summary>
        public static string GetSetZoomScript(double zoom)
        {
            return @"
(function() {
    document.body.style.zoom = " + zoom.ToString(System.Globalization.CultureInfo.InvariantCulture) + @";
})();
";
        }

        /// <summary>
        /// Checks document.platform every second. Each failed check raises i, and a new check is
        /// scheduled only while i is below 30, so there are at most 30 checks and the last comes
        /// about 30 seconds after injection. A platform value other than the expected one stops
        /// polling without posting. A match posts this page's origin to the parent window with
        /// target origin "*", and the parent's listener then reports the origin taken from the
        /// event.
        /// </summary>
        public static string GetReportUtopiaEndpointScript()
        {
            return @"
(function() {
    let i = 0;

    function checkIfDocumentPlatformSetInOneSecond() {
        setTimeout(() => {
            if (!!document.platform) {
                if (document.platform == 'utopia') {
                    window.parent.postMessage({ operationName: '" + WebClientInteropEvents.REPORT_UTOPIA_ENDPOINT + @"', origin: window.location.origin.toString() }, ""*"");
                }
            } else {
                i++;
                if (i < 30) {
                    checkIfDocumentPlatformSetInOneSecond();
                }
            }
        }, 1000);      
    }

    checkIfDocumentPlatformSetInOneSecond();
})();
";
        }
    }
}
