/*
 * Local HTTP API endpoints, each tagged with its route and verb, that forward to singleton
 * managers. The listener creates one controller per request and calls the matched method by
 * reflection, passing the request context.
 */
using SharedLogic.ClientApi.Classes;
using SharedLogic.ClientApi.Utilities;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using System;
using System.Net;
using System.Threading.Tasks;
using BelsaVan.Classes;
using BelsaVan.Utilities;

namespace SharedLogic.ClientApi.Controllers
{
	public class ClientApiController
	{
		protected HttpListenerContext Request { get; set; }
		/// <summary>
		/// The status starts at 200, so endpoints that return nothing still answer success.
		/// Exceptions thrown later are turned into error codes by the listener.
		/// </summary>
		public ClientApiController(HttpListenerContext request)
		{
			Request = request;
			Request.Response.StatusCode = 200;
		}

		[ClientApiRoute("api/IsUserAuthenticated", HttpMethod.GET)]
		public IsUserAuthenticatedResponse IsUserAuthenticated()
			=> new IsUserAuthenticatedResponse { IsAuthenticated = SessionManager.Instance.IsAuthenticated };

		[ClientApiRoute("api/GoToNode", HttpMethod.POST)]
		public void GoToNode(GoToNodeRequest nodeRequest)  
			=> NavigationManager.Instance.NavigateToNode(nodeRequest.NodeID);

		/// <summary>
		/// The true argument marks the route as skipping authentication, so it runs without a
		/// bearer token.
		/// </summary>
		[ClientApiRoute("api/Search", HttpMethod.POST, true)]
		public void Search(SearchRequest searchRequest)
			=> SearchManager.Instance.PerformSearchOnAuthentication(searchRequest);

		[ClientApiRoute("api/OpenScanner", HttpMethod.POST, true)]
		public void OpenScanner()
		{
			// Throws a UtopiaException before opening anything when no scanner is installed.
			if (!PlatformSpecificManagerProvider<IScannerManager>.Instance.IsScannerInstalled())
			{
				throw new UtopiaException("Scanner is not installed.");
			}
			PlatformSpecificManagerProvider<IScannerManager>.Instance.OpenScannerOnAuthentication();
		}

		[ClientApiRoute("api/CacheNodeProfile", HttpMethod.POST)]
		public void CacheNodeProfile(NodeProfile nodeProfile)
			=> ProfileManager.Instance.CacheNodeProfileForStoreWindow(nodeProfile);

		/// <summary>
		/// The whole body is deserialized into this string, so it must be a JSON string literal,
		/// for example "123" with its quotes.
		/// </summary>
		[ClientApiRoute("api/CheckOutNode", HttpMethod.POST, true)]
		public async Task CheckOutNode(string nodeId)
			=> await CheckOutManager.Instance.CheckOutNodeOnAuthentication(nodeId);
	}
}
