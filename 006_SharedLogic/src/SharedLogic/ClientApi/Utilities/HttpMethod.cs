/*
 * HTTP verbs that a ClientApiRoute attribute can declare.
 */
namespace SharedLogic.ClientApi.Utilities
{
	public enum HttpMethod
	{
		POST,
		GET,
		PUT,
		DELETE
	}
}
