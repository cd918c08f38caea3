// Stand-in for the Zenvivo document server: the account's features and their usage, roles (users
// and groups) and item permissions, worked out from the in-memory state.
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaVan.Classes;
using BelsaVan.Enums;

namespace UtopiaServer
{
    public partial class Server
    {
        #region Account

        private void RequireAccount(string accountId)
        {
            if (accountId != seed.AccountID.ToString())
            {
                throw new ApiException(409, $"You are not a member of account {accountId}.", ExceptionTypeEnum.Unauthorized);
            }
        }

        private AccountFeature Feature(AccountFeature feature) => new AccountFeature
        {
            Id = (int)feature.FeatureType,
            UtopiaAccountId = seed.AccountID,
            UtopiaAccountIdentifier = seed.AccountIdentifier,
            FeatureType = feature.FeatureType,
            FeatureValue = feature.FeatureValue
        };

        private AccountFeatureUsage Usage(AccountFeatureEnum type)
        {
            var files = nodes.Values.Where(n => n.SystemType == NodeEnum.File).ToList();
            long used;
            switch (type)
            {
                case AccountFeatureEnum.FullUserLicense: used = roles.Values.Count(r => r.RoleType == RoleEnum.User && r.License == UserLicenseEnum.Full); break;
                case AccountFeatureEnum.GuestUserLicense: used = roles.Values.Count(r => r.RoleType == RoleEnum.User && r.License == UserLicenseEnum.Guest); break;
                case AccountFeatureEnum.FileStorageSize: used = files.SelectMany(n => n.Versions).Sum(v => v.Size); break;
                case AccountFeatureEnum.FileVersioning: used = files.Sum(n => Math.Max(0, n.Versions.Count - 1)); break;
                case AccountFeatureEnum.CheckInOut: used = files.Count(n => n.CheckedOutBy != null); break;
                case AccountFeatureEnum.FilePassword: used = files.Count(n => n.Password != null); break;
                default: used = 0; break;
            }
            return new AccountFeatureUsage { AccountId = seed.AccountID, FeatureType = type, NumberUsed = used };
        }

        /// <summary>All features of the account keyed by their number, or the one named.</summary>
        private object FeatureUsage(string accountId, string featureName)
        {
            RequireAccount(accountId);
            if (featureName == null)
            {
                return seed.Features.ToDictionary(f => (int)f.FeatureType, f => Usage(f.FeatureType));
            }
            if (!Enum.TryParse(featureName, true, out AccountFeatureEnum type) || !seed.Features.Any(f => f.FeatureType == type))
            {
                throw new ApiException(409, $"The feature {featureName} is not enabled for this account.", ExceptionTypeEnum.AccountFeatureUsage);
            }
            return Usage(type);
        }

        #endregion

        #region Roles

        private SystemPermissions SystemPermissionsOf(RoleRecord role) => new SystemPermissions
        {
            AccountID = seed.AccountID,
            PermissionsList = role.SystemPermissions.Select(p => new SystemPermission { SystemPermissionType = p, Name = p.ToString(), Enabled = true }).ToList()
        };

        /// <summary>The partial form leaves out system permissions and memberships.</summary>
        private Role ToRole(RoleRecord role, bool full) => new Role
        {
            Id = role.Id,
            AccountID = seed.AccountID,
            UserID = role.UserID,
            RoleType = role.RoleType,
            UserName = role.UserName,
            Name = role.Name,
            License = role.License,
            SystemPermissions = full ? SystemPermissionsOf(role) : null,
            MemberOfRoles = full ? GroupsOf(role.Id).Select(g => ToRole(g, false)).ToList() : null,
            RoleMembers = full ? role.Members.Where(roles.ContainsKey).Select(m => ToRole(roles[m], false)).ToList() : null
        };

        private RoleRecord FindRole(long id) => roles.TryGetValue(id, out var role) ? role : throw new ApiException(404, $"Role {id} was not found.");

        private void RequireManage(RoleEnum type, SessionRecord s)
        {
            var needed = type == RoleEnum.Group ? SystemPermissionEnum.GroupManagement : SystemPermissionEnum.UserManagement;
            Require(roles[s.RoleID].SystemPermissions.Contains(needed), type == RoleEnum.Group ? "manage groups" : "manage users");
        }

        /// <summary>roleTypes holds role type numbers joined by commas; none given means all.</summary>
        private List<Role> QueryRoles(string accountId, string roleTypes)
        {
            RequireAccount(accountId);
            var types = (roleTypes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => (RoleEnum)Int(t)).ToList();
            return roles.Values.Where(r => types.Count == 0 || types.Contains(r.RoleType)).OrderBy(r => r.Name).Select(r => ToRole(r, false)).ToList();
        }

        private void SetMembers(RoleRecord role, Role request)
        {
            if (role.RoleType == RoleEnum.Group && request.RoleMembers != null)
            {
                role.Members = request.RoleMembers.Select(m => m.Id).Where(id => roles.ContainsKey(id) && id != role.Id).Distinct().ToList();
            }
        }

        private Role AddRole(Role request, SessionRecord s)
        {
            RequireManage(request.RoleType, s);
            var isUser = request.RoleType != RoleEnum.Group;
            if (string.IsNullOrWhiteSpace(request.Name) || (isUser && string.IsNullOrWhiteSpace(request.UserName)))
            {
                throw new ApiException(409, isUser ? "A user needs a name and a user name." : "A group needs a name.");
            }
            if (roles.Values.Any(r => isUser ? string.Equals(r.UserName, request.UserName, StringComparison.OrdinalIgnoreCase)
                : r.RoleType == RoleEnum.Group && string.Equals(r.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ApiException(409, $"{(isUser ? request.UserName : request.Name)} exists already.");
            }
            var role = new RoleRecord
            {
                Id = NextId(),
                RoleType = request.RoleType,
                UserID = isUser ? NextId() : (long?)null,
                UserName = isUser ? request.UserName : null,
                Name = request.Name,
                License = request.License,
                SystemPermissions = request.SystemPermissions?.PermissionsList?.Select(p => p.SystemPermissionType).Distinct().ToList() ?? new List<SystemPermissionEnum>()
            };
            SetMembers(role, request);
            roles[role.Id] = role;
            return ToRole(role, true);
        }

        private Role UpdateRole(Role request, SessionRecord s)
        {
            var role = FindRole(request.Id);
            RequireManage(role.RoleType, s);
            role.Name = string.IsNullOrWhiteSpace(request.Name) ? role.Name : request.Name;
            role.License = request.License ?? role.License;
            if (request.SystemPermissions?.PermissionsList != null)
            {
                role.SystemPermissions = request.SystemPermissions.PermissionsList.Select(p => p.SystemPermissionType).Distinct().ToList();
            }
            SetMembers(role, request);
            return ToRole(role, true);
        }

        /// <summary>A deleted role leaves its groups, loses its permissions and sessions, and releases its check-outs.</summary>
        private Role DeleteRole(Role request, SessionRecord s)
        {
            var role = FindRole(request.Id);
            RequireManage(role.RoleType, s);
            if (role.Id == s.RoleID)
            {
                throw new ApiException(409, "You cannot delete your own role.");
            }
            var result = ToRole(role, false);
            roles.Remove(role.Id);
            roles.Values.ToList().ForEach(g => g.Members.Remove(role.Id));
            permissions.RemoveAll(p => p.RoleID == role.Id);
            sessions.RemoveAll(x => x.RoleID == role.Id);
            nodes.Values.Where(n => n.CheckedOutBy == role.Id).ToList().ForEach(n => n.CheckedOutBy = null);
            return result;
        }

        #endregion

        #region Item permissions

        private Permission ToPermission(Permission p)
        {
            var copy = (Permission)p.Clone();
            copy.RoleName = p.RoleID.HasValue && roles.TryGetValue(p.RoleID.Value, out var role) ? role.Name : null;
            copy.Name = p.NodeID.HasValue && nodes.TryGetValue(p.NodeID.Value, out var node) ? node.Name : null;
            return copy;
        }

        /// <summary>
        /// Gives a role a permission on an item, replacing the one it had there; Remove takes it
        /// away. Needs Admin on the item or the ItemPermissionsControl system permission.
        /// </summary>
        private Permission SetPermission(Permission request, SessionRecord s)
        {
            var node = Visible(request?.NodeID?.ToString(), s);
            var caller = roles[s.RoleID];
            Require(Effective(node, s.RoleID).Admin || caller.SystemPermissions.Contains(SystemPermissionEnum.ItemPermissionsControl), $"set permissions on {node.Name}");
            var role = FindRole(request.RoleID ?? 0);
            permissions.RemoveAll(p => p.NodeID == node.Id && p.RoleID == role.Id);
            request.Id = NextId();
            request.AccountID = seed.AccountID;
            request.CreatedOn = DateTime.UtcNow;
            request.CreatedByUserID = caller.UserID;
            request.CreatedByUsername = caller.UserName;
            request.CreatedBy = caller.Name;
            request.RoleData = null;
            request.ChildPermission = null;
            if (!request.Remove)
            {
                permissions.Add(request);
            }
            return ToPermission(request);
        }

        #endregion
    }
}
