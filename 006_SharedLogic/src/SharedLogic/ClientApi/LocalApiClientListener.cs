/*
 * Runs an HTTP server on localhost port 9876 that maps request paths to ClientApiController
 * methods. Initialize creates the singleton, and its constructor starts the accept loop on a
 * background task. Each request is first checked for a route that skips authentication; otherwise
 * its bearer token must resolve to the same user as the current session. The matched method is
 * invoked by reflection with the JSON body bound to its first parameter, and its result is written
 * back as JSON. Failures become JSON error strings, with a status chosen from the exception type.
 */
using Newtonsoft.Json;
using Serilog;
using SharedLogic.ClientApi.Utilities;
using SharedLogic.Configuration;
using SharedLogic.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UtopiaAPIAccess.Controllers;
using BelsaVan.Utilities;

namespace SharedLogic.ClientApi
{
	public class LocalApiClientListener
	{
		private const string ErrorMessageTemplate = "Zenvivo Client Listener Error";
		private const string UnexpectedErrorMessage = "Unexpected Error Occurred";
		private const string UnauthorizedErrorMessage = "Request is not authorized. Ensure your access token is valid.";
		private const string EndPointErrorMessage = "API Endpoint doesn't exist";
		private HttpListener HttpListener { get; }
		public static LocalApiClientListener Instance { get; private set; }

		private int Port { get; } = 9876;

		private LocalApiClientListener()
		{
			HttpListener = new HttpListener
			{
				Prefixes = { $"http://localhost:{Port}/" },              
			};
			// Start is called before the loop's try block, so an exception from it ends this task
			// and the loop never runs.
			Task.Run(StartAsync);
		}

		public static void Initialize()
		{
			Instance = new LocalApiClientListener();
		}

		private async Task StartAsync()
		{
			HttpListener.Start();
			// Each request is fully handled before the next is accepted, so requests run one at a
			// time. Any error is logged and the loop continues.
			while (true)
			{
				try
				{
					HttpListenerContext context = await HttpListener.GetContextAsync();
					await ProcessRequestAsync(context);
				}
				catch (Exception e)
				{
					Log.Error(e, ErrorMessageTemplate);
				}
			}
		}

		private async Task ProcessRequestAsync(HttpListenerContext context)
		{
			// Disposing the response closes it and sends the status and body, on every return path
			// including after errors.
			using var response = context.Response;
			try
			{
				// Reads the bool constructor argument of ClientApiRoute, which is
				// SkipAuthentication; an omitted optional argument still appears with its default
				// false. An unknown path gives null, counts as public and then ends in a 404. For
				// example, api/Search is public and api/GoToNode needs a token.
				bool isPublicMethod = (bool?)ClientApiRouteUtilities.GetEndpoint(context.Request.Url.AbsolutePath)?.CustomAttributes
					.FirstOrDefault(a => a.AttributeType == typeof(ClientApiRoute))
					.ConstructorArguments.FirstOrDefault(n => n.ArgumentType == typeof(bool)).Value ?? true;
				if (isPublicMethod)
				{
					if (!await RouteRequestAsync(context))
					{
						HandleErrorResponseMessage(response, HttpStatusCode.NotFound, EndPointErrorMessage);
					}

					return;
				}
				Guid accessToken = Utilties.AccessTokenUtility.GetCurrentBearerAccessToken(context.Request);
				// An empty token answers 401 without calling GetAuthUser.
				if (accessToken == Guid.Empty)
				{
					HandleErrorResponseMessage(response, HttpStatusCode.Unauthorized, UnauthorizedErrorMessage);
					return;
				}
				var authUser = await new AuthenticationController().GetAuthUser(accessToken);
				ValidateUser(authUser, context);
				if (!await RouteRequestAsync(context))
				{
					HandleErrorResponseMessage(response, HttpStatusCode.NotFound, EndPointErrorMessage);
				}
			}
			catch (Exception e)
			{
				// MethodInfo.Invoke wraps exceptions from synchronous endpoints in
				// TargetInvocationException, so the inner exception is checked too.
				if (e is UtopiaException)
				{
					HandleUtopiaException(response, e as UtopiaException);
				}
				else if (e?.InnerException is UtopiaException)
				{
					HandleUtopiaException(response, e?.InnerException as UtopiaException);
				}
				else
				{
					HandleErrorResponseMessage(response);
				}
				Log.Error(e.Message);
			}
		}

		private void HandleUtopiaException(HttpListenerResponse response, UtopiaException e)
		{
			HttpStatusCode code = HttpStatusCode.InternalServerError;
			// Authentication maps to 401, General to 500, NotImplemented to 501, and any other
			// type to 409.
			switch (e.ExceptionType)
			{
				case BelsaVan.Enums.ExceptionTypeEnum.Authentication:
					code = HttpStatusCode.Unauthorized;
					break;
				case BelsaVan.Enums.ExceptionTypeEnum.General:
					code = HttpStatusCode.InternalServerError;
					break;
				case BelsaVan.Enums.ExceptionTypeEnum.NotImplemented:
					code = HttpStatusCode.NotImplemented;
					break;
				default:
					code = HttpStatusCode.Conflict;
					break;
			}
			HandleErrorResponseMessage(response, code, e.Message);
		}

		private void ValidateUser(BelsaVan.Classes.AuthUser authUser, HttpListenerContext context)
		{
			// Rejects when no user came back or its UserID differs from the session user's; with
			// no session user, -1 is compared instead. The thrown Authentication exception ends up
			// as a 401.
			if(authUser == null || authUser.UserID != (SessionManager.Instance.GetAuthUser()?.UserID ?? -1))
			{
				UtopiaException ex = new UtopiaException(BelsaVan.Enums.ExceptionTypeEnum.Authentication);
				Log.Fatal(ErrorMessageTemplates.AUTH_USER_NOT_AUTHENTICATED_ERROR, ex);
				throw ex;
			}
		}

		private void HandleErrorResponseMessage(HttpListenerResponse response, HttpStatusCode statusCode = HttpStatusCode.InternalServerError, string errorMessage = null)
		{
			response.StatusCode = (int)statusCode;
			response.ContentType = "application/json";
			// The body is a JSON string, for example "API Endpoint doesn't exist" including the
			// quotes. A null message falls back to the generic text, and the length is set from
			// the encoded bytes before writing.
			byte[] encodedResult = System.Text.Encoding.UTF8.GetBytes(
				JsonConvert.SerializeObject(errorMessage ?? UnexpectedErrorMessage));
			response.ContentLength64 = encodedResult.Length;
			response.OutputStream.Write(encodedResult, 0, encodedResult.Length);
		}

		private async Task<bool> RouteRequestAsync(HttpListenerContext context)
		{
			var endpoint = ClientApiRouteUtilities.GetEndpoint(context.Request.Url.AbsolutePath);
			if (endpoint != null)
			{
				object controller = GetAPIController(context, endpoint);
				var args = GetEndpointParams(endpoint, context);
				var res = endpoint.Invoke(controller, args.ToArray());
				if (res is Task task)
				{
					await task;
					// Task<T> results are read through the Result property after awaiting. A plain
					// Task yields null, so no body is written.
					res = endpoint.ReturnType.IsGenericType ? endpoint.ReturnType.GetProperty("Result").GetValue(task) : null;
				}
				await EncodeResponseAsync(context, res);
				return true;
			}
			return false;
		}

		private object GetAPIController(HttpListenerContext context, MethodInfo endpoint)
			=> Activator.CreateInstance(Assembly.Load("SharedLogic").GetType(endpoint.DeclaringType.FullName), new object[] { context });

		private List<object> GetEndpointParams(MethodInfo endpoint, HttpListenerContext context)
		{
			List<dynamic> args = new List<dynamic>();
			var parameters = endpoint.GetParameters();
			// Only the first parameter is bound, from the entire request body deserialized to its
			// type. A parameterless endpoint gets an empty argument array.
			if (parameters.Any())
			{
				var objectType = parameters.First().ParameterType;
				var dynamicArg = JsonConvert.DeserializeObject(ConvertBodyToString(context), objectType);
				args.Add(dynamicArg);
			}
			return args;
		}

		private string ConvertBodyToString(HttpListenerContext context)
		{
			using var sr = new System.IO.StreamReader(context.Request.InputStream, System.Text.Encoding.UTF8);
			return sr.ReadToEnd();
		}

		private async Task EncodeResponseAsync(HttpListenerContext request, object result)
		{
			// A null result writes no body, leaving the 200 set by the controller.
			if (result != null)
			{
				string queryStringResult = JsonConvert.SerializeObject(result);
				var encodedResult = System.Text.Encoding.UTF8.GetBytes(queryStringResult);
				request.Response.ContentLength64 = encodedResult.Length;
				await request.Response.OutputStream.WriteAsync(encodedResult, 0, encodedResult.Length);
			}
		}
	}
}
