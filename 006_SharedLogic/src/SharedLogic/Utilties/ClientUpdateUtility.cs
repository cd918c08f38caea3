/*
 * Checks the server for a newer client version and handles the update choice through dialogs,
 * leaving the start of an update to subclasses. The protected check loads version data into
 * clientVersionData, then compares it with the current version. It then reports being up to date,
 * forces an update when a required version is newer, silently skips a declined version on
 * automatic checks, or asks the user. A download helper streams an installer to disk through a
 * ProgressStream shown in a progress dialog.
 */
using Newtonsoft.Json;
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIAccess.Managers;
using UtopiaAPIClient.Utilties;

namespace SharedLogic.Utilties
{
    public abstract class ClientUpdateUtility
    {
        /// <summary>
        /// Holds the version data most recently fetched from the server; each check that gets past
        /// the endpoint test reloads it.
        /// </summary>
        protected ClientApplicationVersion clientVersionData;

        public abstract Task StartUpdateCheckAsync(bool manualCheck);
        protected abstract Task StartUpdateAsync();

        /// <summary>
        /// Returns quietly when no endpoint is set or the data fails to load. Example: with current
        /// 2.1, server 2.3 and LastRequiredVersion 2.2, the update starts without asking. With
        /// LastRequiredVersion 2.0 the dialog appears, unless 2.3 was skipped and this is an
        /// automatic check.
        /// </summary>
        protected async Task StartUpdateCheckAsync(Version currentVersion, string appVersionPath, bool manualCheck)
        {

            if (string.IsNullOrEmpty(EndpointSettingsManager.Instance.UtopiaEndpointUrl))
            {
                return;
            }

            if (!await LoadClientVersionDataAsync(appVersionPath))
            {
                return;
            }

            // Equal versions count as up to date, so a client matching the server version is never
            // prompted; only manual checks confirm this to the user.
            if (currentVersion >= clientVersionData.Version)
            {
                if (manualCheck)
                {
                    await DialogManager.Instance.DisplayAlertDialogAsync(
                        new DisplayDialogRequest { Title = "Check For Update", Message = "You have the latest version of Zenvivo installed.", AlertType = Enums.AlertTypeEnum.Information });
                }
                return;
            }

            // Starts update if last required version is more than the current Client version 
            if (clientVersionData.LastRequiredVersion != null && clientVersionData.LastRequiredVersion > currentVersion)
            {
                await StartUpdateAsync();
                return;
            }

            // A skipped version is only offered again on a manual check.
            if (SettingsManager.Instance.SkippedVersion == clientVersionData.Version && !manualCheck)
            {
                return;
            }
            var response = await DialogManager.Instance.DisplayNewVersionUpdateDialogAsync(currentVersion.ToString(), clientVersionData.Version.ToString());

            // Button1 starts the update and Button3 records this version as skipped. Any other
            // answer saves nothing, so the prompt comes back on the next automatic check.
            if (response.Response == ButtonTypeEnum.Button1)
            {
                await StartUpdateAsync();
            }
            else if (response.Response == ButtonTypeEnum.Button3)
            {
                SettingsManager.Instance.SkippedVersion = clientVersionData.Version;
            }
        }

        /// <summary>
        /// Any failure, whether network error or bad JSON, is logged and turned into false so the
        /// check ends silently. appVersionPath is appended to the endpoint URL as is, with no
        /// separator added.
        /// </summary>
        private async Task<bool> LoadClientVersionDataAsync(string appVersionPath)
        {
            try
            {
                using (var httpClient = HttpClientUtility.GetHttpClient())
                {
                    clientVersionData = JsonConvert.DeserializeObject<ClientApplicationVersion>(await httpClient.GetStringAsync(EndpointSettingsManager.Instance.UtopiaEndpointUrl + appVersionPath));
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error Checking for Update");
                return false;
            }
        }

        /// <summary>
        /// Waiting only for headers lets the body stream straight to disk instead of being
        /// buffered. A non-success status throws before the destination file is created or
        /// truncated. The dialog gets the ProgressStream before the copy starts, with the server's
        /// Content-Length when present and expectedSizeOfInstallerInBytes otherwise.
        /// </summary>
        protected async Task DownloadUpdateFileAsync(string installerUrl, string destinationFilePath, long expectedSizeOfInstallerInBytes = 0)
        {
            var request = new HttpRequestMessage()
            {
                RequestUri = new Uri(EndpointSettingsManager.Instance.UtopiaEndpointUrl + installerUrl),
                Method = HttpMethod.Get,
            };

            using (var httpClient = HttpClientUtility.GetHttpClient())
            {
                var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();

                using (var responseStream = await response.Content.ReadAsStreamAsync())
                {
                    using (FileStream fs = new FileStream(destinationFilePath, FileMode.Create))
                    {
                        using (ProgressStream ps = new ProgressStream(fs))
                        {
                            DialogManager.Instance.DisplayUpdateDownloadProgressDialog(ps, response.Content.Headers.ContentLength.HasValue? response.Content.Headers.ContentLength.Value: expectedSizeOfInstallerInBytes);
                            await responseStream.CopyToAsync(ps);
                        }
                    }
                }
            }
        }
    }
}
