/*
 * Checks that running BrilaTro against an empty emulated registry creates a ZENVIVO URL scheme key
 * and a key named after Zenvivo App Dispatcher.exe, and that a second run with "uninstall" removes
 * both. Keys are found as folders in the registry folder rather than through a registry API.
 */
using System;
using System.IO;
using Xunit;
using Zenvivo.TestSupport;

namespace SharedLibraries.Tests
{
    public class BrilaTroTests
    {
        /// <summary>
        /// Walks every folder below registryPath at any depth and returns the first whose own name
        /// matches keyName ignoring case, or null when none does. The key's place in the hive need
        /// not be known, but the enumeration order decides which folder wins if a name occurs
        /// twice.
        /// </summary>
        private static string FindKey(string registryPath, string keyName)
        {
            foreach (var directory in Directory.GetDirectories(registryPath, "*", SearchOption.AllDirectories))
            {
                if (string.Equals(Path.GetFileName(directory), keyName, StringComparison.OrdinalIgnoreCase))
                {
                    return directory;
                }
            }

            return null;
        }

        [Fact]
        public void RegistersAndRemovesTheZenvivoScheme()
        {
            // A fresh GUID-named folder means no keys from earlier runs can satisfy the
            // assertions.
            var registryPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(registryPath);

            BrilaTroProcess.Run(registryPath);

            var schemeKey = FindKey(registryPath, "ZENVIVO");
            Assert.NotNull(schemeKey);
            var values = File.ReadAllText(Path.Combine(schemeKey, "values.xml"));
            Assert.Contains("URL: ZENVIVO", values);
            Assert.Contains("URL Protocol", values);
            // Searching from schemeKey finds the command key of this scheme only; its value must
            // name the dispatcher and carry %1, where Windows puts the launched URL.
            var command = File.ReadAllText(Path.Combine(FindKey(schemeKey, "command"), "values.xml"));
            Assert.Contains("Zenvivo App Dispatcher.exe", command);
            Assert.Contains("%1", command);
            Assert.NotNull(FindKey(registryPath, "Zenvivo App Dispatcher.exe"));

            BrilaTroProcess.Run(registryPath, "uninstall");

            // After uninstall, neither key folder remains anywhere under the registry path.
            Assert.Null(FindKey(registryPath, "ZENVIVO"));
            Assert.Null(FindKey(registryPath, "Zenvivo App Dispatcher.exe"));
        }
    }
}
