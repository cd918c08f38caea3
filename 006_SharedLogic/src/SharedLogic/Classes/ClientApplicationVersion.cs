/*
 * Holds the client application's Version alongside a LastRequiredVersion.
 */
using System;

namespace SharedLogic.Classes
{
	public class ClientApplicationVersion
	{
		public Version Version { get; set; }
		public Version LastRequiredVersion { get; set; }
	}
}
