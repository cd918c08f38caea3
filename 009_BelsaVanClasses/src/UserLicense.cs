/*
 * Describes a license for display and permissions: a name, optional type, subheading, help text
 * with link, and two separate permission lists, one full and one default.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
	public class UserLicense
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Nullable, so a license without a type can be represented.
		/// </summary>
		[JsonProperty("licenseType")]
		public UserLicenseEnum? LicenseType { get; set; }

		[JsonProperty("subheading")]
		public string Subheading { get; set; }

		[JsonProperty("helpText")]
		public string HelpText { get; set; }

		[JsonProperty("helpTextLink")]
		public string HelpTextLink { get; set; }

		[JsonProperty("systemPermissions")]
		public List<SystemPermissionEnum> SystemPermissions { get; set; }

		[JsonProperty("defaultSystemPermissions")]
		public List<SystemPermissionEnum> DefaultSystemPermissions { get; set; }
	}
}
