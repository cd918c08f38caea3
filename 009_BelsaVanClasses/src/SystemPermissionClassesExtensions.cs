/*
 * Permission lookup on SystemPermissions.
 */
using System.Linq;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public static class SystemPermissionClassesExtensions
    {
        /// <summary>
        /// Returns false when the object or its list is null or when no entry matches, so an empty
        /// list gives false.
        /// </summary>
        public static bool ContainsPermission(this SystemPermissions systemPermissions, SystemPermissionEnum permission)
        {
            return systemPermissions?.PermissionsList != null && systemPermissions.PermissionsList.Any(x => x.SystemPermissionType == permission);
        }
    }
}
