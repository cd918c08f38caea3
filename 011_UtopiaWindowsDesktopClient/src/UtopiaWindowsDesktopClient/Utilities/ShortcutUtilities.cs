/*
 * Copies the application's ClickOnce .appref-ms shortcut from a fixed folder under the user's
 * Start Menu Programs onto the desktop or into the Startup folder, or removes the Startup copy.
 * The file name comes from the manifest module name without its extension, so Client.exe gives
 * Client.appref-ms. A missing source shortcut is only logged, and each copy overwrites any
 * existing file.
 */
using Serilog;
using System;
using System.IO;
using System.Reflection;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class ShortcutUtilities
    {
        public static void AddDesktopShortcut()
        {
            var baseFileName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().ManifestModule.Name);
            var startMenuPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs", "sybeLix",
                $"{baseFileName}.appref-ms");

            if (File.Exists(startMenuPath))
            {
                File.Copy(startMenuPath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(startMenuPath)), true);
            }
            else
            {
                Log.Information($"Unable to create Desktop Shortcut\r\n fileName:{baseFileName}\r\n shortcutPath:{startMenuPath}");
            }
        }

        public static void AddStartupShortcut()
        {
            var baseFileName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().ManifestModule.Name);
            var startMenuPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs", "sybeLix",
                $"{baseFileName}.appref-ms");

            if (File.Exists(startMenuPath))
            {
                // Windows launches shortcuts in the per-user Startup folder at sign-in, so this
                // copy makes the client start automatically.
                File.Copy(startMenuPath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), 
                    "Programs", "Startup", Path.GetFileName(startMenuPath)), true);
            }
            else
            {
                Log.Information($"Unable to create Startup Shortcut\r\n fileName:{baseFileName}\r\n shortcutPath:{startMenuPath}");
            }
        }

        /// <summary>
        /// Deletes the same file name that AddStartupShortcut writes, and does nothing when it is
        /// absent.
        /// </summary>
        public static void RemoveStartupShortcut()
        {
            var baseFileName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().ManifestModule.Name);
            var startupFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), 
                "Programs", "Startup", $"{baseFileName}.appref-ms");

            if (File.Exists(startupFolderPath))
            {
                File.Delete(startupFolderPath);
            }
        }
    }
}
