/*
 * Looks up the public method in this assembly whose ClientApiRoute attribute has a string argument
 * matching a request path. It reflects over every type on each call, and nothing is cached.
 */
using System.Linq;
using System.Reflection;
using SharedLogic.ClientApi.Utilities;

namespace SharedLogic.ClientApi
{
    public static class ClientApiRouteUtilities
    {
        /// <summary>
        /// Never assigned, so it keeps the default false, and attributes inherited from overridden
        /// members are not considered.
        /// </summary>
        private static bool Inherited;

        public static MethodInfo GetEndpoint(string absolutePath)
        { 
            // A match needs "/" plus the string argument to equal absolutePath exactly, so an
            // argument "status" matches "/status". It returns null when no method matches, and it
            // returns the first match when several do.
            return Assembly.GetExecutingAssembly()
                           .GetTypes()
                           .SelectMany(t => t.GetMethods())
                           .Where(m => m.GetCustomAttributes(typeof(ClientApiRoute), Inherited).Length > 0)
                           .ToArray()
                           .FirstOrDefault(i => i.CustomAttributes.Any(a => a.AttributeType == typeof(ClientApiRoute) &&
                                                                            a.ConstructorArguments.Any(c => c.ArgumentType == typeof(string) && "/" + c.Value?.ToString() == absolutePath)));
        }
    }
}
