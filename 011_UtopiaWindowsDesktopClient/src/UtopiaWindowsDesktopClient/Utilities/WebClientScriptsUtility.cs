/*
 * Builds JavaScript source strings for the CefSharp-hosted web app. There is a startup script, a
 * lookup of cached nodes by id, and a bridge that forwards window messages from the page to a host
 * object bound as clientInterop.
 */
using SharedLogic.Utilities;
using System;
using System.Collections.Generic;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class WebClientScriptsUtility
    {
        public static string GetInitialScript(string clientID, string clientSecret, Version version)
        {
            // The shared script is followed by a separate line that sets the
            // document.clientCanDisplayIframes flag.
            return SharedWebClientScripts.GetInitialScript(clientID, clientSecret, version) + Environment.NewLine +
"document.clientCanDisplayIframes = true;";
        }

        public static string GetNodesFromIdsScript(IEnumerable<string> nodeIDs)
        {
            // Ids are joined unquoted into an array literal, so each must already be a valid
            // JavaScript value: ids 12 and 34 give [12,34], while a bare word would be read as a
            // variable name. Nodes come from the Angular nodeCache service. An id missing from it
            // gives undefined, which JSON.stringify writes as null, and the JSON string is the
            // script's result.
            return @"
(function(){ 
    var nodeIds = [" + string.Join(",", nodeIDs) +
    @"];
    var nodeCache = angular.element(document.body).injector().get('nodeCache');
    var nodes = [];
    for (var i = 0; i < nodeIds.length; i++) {
        var nodeID = nodeIds[i];
        nodes.push(nodeCache[nodeID]);
    }
    return JSON.stringify(nodes);
})();";
        }

        public static string GetClientInteropScript()
        {
            // The typeof check means the binding happens once per page even when the script runs
            // again, and the listener is added only after BindObjectAsync completes. Object
            // messages are dispatched by operationName. Node payloads are shallow-copied with
            // $promise cleared, so the page's own node is not altered before serialization.
            // Operations guarded by if call optional host methods only when present. Unknown names
            // and other strings are ignored, and errors go to the console.
            return
@"(async function(){ 
    if(typeof clientInterop === 'undefined')
    {
        console.log('binding clientInterop for ' + window.location.href); // Debugging
        await CefSharp.BindObjectAsync('clientInterop');

        function handleClientInteropRequests(apiOperation) {
            switch (apiOperation.operationName) {
                case 'clientCheckInFn':
                    var nodeCopy = { ...apiOperation.node};
                    nodeCopy.$promise = null;
                    clientInterop.checkInFn(JSON.stringify(nodeCopy), apiOperation.checkInWithChanges);
                    break;
                case 'clientCheckOutFn':
                    var nodeCopy = { ...apiOperation.node};
                    nodeCopy.$promise = null;
                    clientInterop.checkOutFn(JSON.stringify(nodeCopy));
                    break;
                case 'clientPreviewFileById':
                    clientInterop.previewFileById(apiOperation.fileId);
                    break;
                case 'clientFileUploadCompleteFn':
                    clientInterop.fileUploadCompleteFn(apiOperation.id);
                    break;
                case 'clientOpenExternalIFrame':
                    clientInterop.openExternalIFrame(apiOperation.url);
                    break;
                case 'clientOnHostConnectionLost':
                    if (clientInterop.onHostConnectionLost)
                        clientInterop.onHostConnectionLost();
                    break;
                case 'clientDownloadSystemLogs':
                    if (clientInterop.downloadSystemLogs)
                        clientInterop.downloadSystemLogs(apiOperation.fileContent);
                    break;
                case 'clientOnLogout':
                    if (clientInterop.onLogOut)
                        clientInterop.onLogOut();
                    break;
                case 'clientFileUpload':
                    clientInterop.fileUpload(JSON.stringify(apiOperation.node), apiOperation.fileGuid, apiOperation.fileUploadIdentifier);
                    break;
                case 'clientCancelUploadFn':
                    clientInterop.clientCancelUploadFn(apiOperation.uploadIdentifier);
                    break;
                case 'clientAppendFn':
                    var nodeCopy = { ...apiOperation.destinationNode};
                    nodeCopy.$promise = null;
                    clientInterop.clientAppendFn(apiOperation.identifier, apiOperation.fileId, JSON.stringify(nodeCopy), apiOperation.deleteAppendedNode, apiOperation.isPrependOperation, apiOperation.comment);
                    break;
                case 'clientDeletePendingFile':
                    clientInterop.deletePendingFile(apiOperation.fileId);
                    break;
            }
        }

        function handleWindowMessageEvent(e) {
                try {
                    if (!(typeof e.data === 'string' || e.data instanceof String)) {
                        handleClientInteropRequests(e.data);
                    } else if (e.data == 'clientOnAppLoaded') {
                        if (!!clientInterop.clientOnAppLoaded) {
                            clientInterop.clientOnAppLoaded();
                        }
                    }
            }
            catch (error) { console.error(error); }
        }

        window.addEventListener('message', handleWindowMessageEvent);
    }
})();
";
        }
    }
}
