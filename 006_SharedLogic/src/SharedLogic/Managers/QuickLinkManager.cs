/*
 * Asks the user for a quick link or URL and turns the answer into an absolute URL.
 * GetQuickLinkFromUserAsync shows a text dialog prefilled with the current URL and returns null on
 * Cancel. Otherwise ConvertQuickLinkToUrlAsync parses the text and sends one GET request without
 * following redirects. Any failure there shows an alert, is logged and yields null.
 */
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIAccess.Controllers;
using UtopiaAPIClient.Utilties;
using BelsaVan.Classes;
using BelsaVan.Utilities;

namespace SharedLogic.Managers
{
    public class QuickLinkManager
    {
        static QuickLinkManager _instance;

        private QuickLinkManager()
        {
        }

        public static QuickLinkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QuickLinkManager();
                }

                return _instance;
            }
        }

        public async Task<string> GetQuickLinkFromUserAsync(string currentURL)
        {
            var quickLinkUserResponse = await DialogManager.Instance.DisplayTextDialogAsync(new DisplayDialogRequest
            {
                DefaultText = currentURL,
                Title = "Quick Link",
                Message = "Please enter your quick link or url:",
                AlertType = AlertTypeEnum.Information,
                Button1 = new ButtonItem
                {
                    Title = "Ok",
                    Visible = true,
                    Type = ButtonTypeEnum.Button1
                },
                Button2 = new ButtonItem
                {
                    Title = "Cancel",
                    Visible = true,
                    IsCancel = true,
                    Type = ButtonTypeEnum.Button2
                },
                IsModal = false
            });

            // Only Button2 counts as cancel. Any other response passes its text on for conversion.
            if (quickLinkUserResponse.Response == ButtonTypeEnum.Button2)
            {
                return null;
            }

            return await ConvertQuickLinkToUrlAsync(quickLinkUserResponse.Text);
        }
  

        async Task<string> ConvertQuickLinkToUrlAsync(string quickLinkUrl)
        {
            try
            {
                // Relative or malformed text makes the Uri constructor throw, which lands in the
                // catch below.
                var uri = new Uri(quickLinkUrl);
                using var httpClient = new HttpClient(new HttpClientHandler()
                {
                    AllowAutoRedirect = false
                });

                // The response status is not inspected. Only an exception, such as an unreachable
                // host, rejects the link, and with redirects off a redirect response is accepted
                // as it is.
                await httpClient.GetAsync(uri.AbsoluteUri);
                return uri.AbsoluteUri;
            }
            catch (Exception e)
            {
                await DisplayInvalidQuickLinkAlertAsync();
                Serilog.Log.Error(e, ErrorMessageTemplates.INVALID_QUICK_LINK_ERROR);
            }

            return null;
        }

        async Task<bool> ValidateAuthenticatedAsync(Uri uri)
        {
            // Calls the authentication endpoint on the link's host with the session access token,
            // which throws when no session is authenticated. Returns true when the response body
            // deserializes to a non-null AuthUser.
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, $"{uri.Scheme}://{uri.Host}/api/Authentication");
            requestMessage.Headers.Add("Authorization", $"Bearer {await SessionManager.Instance.GetAccessTokenAsync()}");

            HttpResponseMessage response = await HttpClientUtility.GetHttpClient().SendAsync(requestMessage);
            string responseString = await response.Content.ReadAsStringAsync();

            return Newtonsoft.Json.JsonConvert.DeserializeObject<AuthUser>(responseString) != null;
        }

        async Task DisplayInvalidQuickLinkAlertAsync()
        {
            await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
            {
                Title = "Invalid Quick Link",
                Message = "The quick link or url you have entered is invalid",
                AlertType = AlertTypeEnum.Warning,
                IsModal = true
            });
        }
    }
}
