using UtopiaAPIAccess.Managers;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilties;
using UtopiaAPIClient.Utilties;

namespace SharedLogic.Managers
{
    /// <summary>
    /// Holds the platform instance, installs certificate checking and leads the user through
    /// reaching the configured endpoint.
    /// </summary>
    public abstract class HostConnectionManager
    {
        // Represents what the setting property name was in the desktop settings file
        private const string OLD_ENDPOINT_URL_SETTING_PROPERTY_NAME = "EndpointUrl";

        private const string ZENVIVO_CONFIGURATION_ENDPOINT_PATH = "api/SystemResource/Configuration";

        public static HostConnectionManager Instance { get; private set; }

        public static void Setup(HostConnectionManager hostConnectionManager)
        {
            Instance = hostConnectionManager;
            // ServicePointManager applies to the whole process, and += adds the callback again on
            // every call, so Setup should run once.
            ServicePointManager.ServerCertificateValidationCallback += GetRemoteCertificateValidationCallback();
        }

        /// <summary>
        /// With no endpoint set, the old settings file's "EndpointUrl" is copied over. If that is
        /// also absent, the user is asked to pick an endpoint.
        /// </summary>
        public virtual async Task EstablishConnectionToHost()
        {
            if (EndpointSettingsManager.Instance.EndpointUrl == null)
            {
                if (SettingsManager.Instance.StartupSettings != null && !string.IsNullOrEmpty(SettingsManager.Instance.StartupSettings.Value<string>(OLD_ENDPOINT_URL_SETTING_PROPERTY_NAME)))
                {
                    // Migrate old endpoint URL setting
                    EndpointSettingsManager.Instance.EndpointUrl = SettingsManager.Instance.StartupSettings.Value<string>(OLD_ENDPOINT_URL_SETTING_PROPERTY_NAME);
                    await ConnectToHostAsync();
                }
                else
                {
                    DialogManager.Instance.DisplayEndpointSelectDialogAsync();
                }
            }
            else
            {
                await ConnectToHostAsync();
            }
        }

        /// <summary>
        /// Checks if serverUrl is a valid Teldarix Server URL
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsTeldarixServerAddressAsync(string serverUrl)
        {
            try
            {
                using (var httpClient = HttpClientUtility.GetHttpClient())
                {
                    // Try the test connection endpoint to see if it works
                    if (!serverUrl.EndsWith("/"))
                    {
                        serverUrl += "/";
                    }

                    await httpClient.GetStringAsync(serverUrl + ZENVIVO_CONFIGURATION_ENDPOINT_PATH);

                    return true;
                }
            }
            catch
            {
                // Any failure means not a server. That covers an unreachable host, a non-success
                // status (GetStringAsync throws on it) and a null URL.
                return false;
            }
        }

        private async Task ConnectToHostAsync()
        {
            var testResult = await AppHealthUtilities.CanConnectAsync(EndpointSettingsManager.Instance.EndpointUrl);

            // Any result other than Error counts as connected.
            if (testResult == ConnectionTestResult.Error)
            {
                // Can't connect to endpoint. Inform user and show prompts for next steps
                var response = await DialogManager.Instance.DisplayCantConnectToHostDialogAsync();

                // Retry connection test
                while (response.Response == ButtonTypeEnum.Button1)
                {
                    var retryTestResult = await AppHealthUtilities.CanConnectAsync(EndpointSettingsManager.Instance.EndpointUrl);

                    if (retryTestResult == ConnectionTestResult.Error)
                    {
                        // Failed retry
                        response = await DialogManager.Instance.DisplayRetryConnectToHostFailedDialogAsync();
                    }
                    else
                    {
                        return;
                    }
                }

                // Button1 retries, Button2 opens endpoint selection, and any other response closes
                // the app.
                if (response.Response == ButtonTypeEnum.Button2)
                {
                    DialogManager.Instance.DisplayEndpointSelectDialogAsync();
                }
                else
                {
                    // Cannot connect to endpoint at all. Close application
                    await ShutDownAppAsync();
                }
            }
        }

        /// <summary>
        /// Shuts down app if connecting to a server fails.
        /// </summary>
        public abstract Task ShutDownAppAsync();

        private static RemoteCertificateValidationCallback GetRemoteCertificateValidationCallback()
        {
            return (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors) =>
            {
                var cert = new X509Certificate2(certificate);

                // Accepted without prompting only when there are no policy errors and the chain
                // verifies. Otherwise SSLUtilities decides, and this thread blocks until it
                // answers.
                if (policyErrors == SslPolicyErrors.None && cert.Verify())
                {
                    return true;
                }

                return SSLUtilities.HandleInvalidSSLCertificateAsync(cert).Result; // Necessary use of Result here, can't await or a boolean cannot be returned by outer lambda expression.
            };
        }
    }
}
