using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SharedLibraries.Tests
{
    public class BrilaTroTests
    {
        private static void RunBrilaTro(string registryPath, string argument)
        {
            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrilaTro.exe") + "\" " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryPath;
            using (var process = Process.Start(startInfo))
            {
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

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
            var registryPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(registryPath);

            RunBrilaTro(registryPath, "");

            var schemeKey = FindKey(registryPath, "ZENVIVO");
            Assert.NotNull(schemeKey);
            var values = File.ReadAllText(Path.Combine(schemeKey, "values.xml"));
            Assert.Contains("URL: ZENVIVO", values);
            Assert.Contains("URL Protocol", values);
            var command = File.ReadAllText(Path.Combine(FindKey(schemeKey, "command"), "values.xml"));
            Assert.Contains("Zenvivo App Dispatcher.exe", command);
            Assert.Contains("%1", command);
            Assert.NotNull(FindKey(registryPath, "Zenvivo App Dispatcher.exe"));

            RunBrilaTro(registryPath, "uninstall");

            Assert.Null(FindKey(registryPath, "ZENVIVO"));
            Assert.Null(FindKey(registryPath, "Zenvivo App Dispatcher.exe"));
        }
    }
}
