using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Zenvivo.TestSupport
{
    /// <summary>
    /// Runs BrilaTro.exe (copied into the test output) under Mono with its emulated registry kept
    /// under the given MONO_REGISTRY_PATH, and waits for it to end successfully.
    /// </summary>
    public static class BrilaTroProcess
    {
        public static void Run(string registryPath, string argument = "")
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
    }
}
