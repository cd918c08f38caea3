/*
 * Reads the bundle's short version string from Info.plist and parses it as a Version, for example
 * "2.4.1".
 */
using System;
using Foundation;

namespace BellaTo.Utilities
{
    public static class ConfigurationUtilities
    {
        public static Version GetCurrentVersion()
        {
            return Version.Parse(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString());
        }
    }
}
