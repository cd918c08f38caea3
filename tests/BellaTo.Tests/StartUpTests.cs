using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BellaTo.Tests
{
    public class StartUpTests
    {
        /// <summary>
        /// Reads standard output up to the first line starting with prefix, returning the lines read.
        /// </summary>
        private static List<string> ReadUntil(Process process, string prefix)
        {
            var lines = new List<string>();
            var reading = process.StandardOutput.ReadLineAsync();
            while (reading.Wait(TimeSpan.FromSeconds(60)) && reading.Result != null)
            {
                lines.Add(reading.Result);
                if (reading.Result.StartsWith(prefix))
                {
                    return lines;
                }
                reading = process.StandardOutput.ReadLineAsync();
            }
            throw new Exception($"No \"{prefix}\" after: {string.Join(" | ", lines)}");
        }

        [Fact]
        public void FirstRunAsksForAConnectionAndTheQuitMenuItemQuits()
        {
            string configHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BellaTo.Tests-" + Guid.NewGuid())).FullName;
            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BellaTo.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = configHome;

            using (var process = Process.Start(startInfo))
            {
                try
                {
                    var firstDialog = ReadUntil(process, "ASK: ALERT");
                    Assert.Contains("ALERT: Select a product", firstDialog);
                    Assert.Contains("BUTTON: 6 Connect Manually", firstDialog);

                    process.StandardInput.WriteLine("Connect Manually");
                    Assert.Contains("ALERT: Please Enter the Zenvivo Connection Address", ReadUntil(process, "ASK: FIELD"));
                    process.StandardInput.WriteLine("");
                    ReadUntil(process, "ASK: ALERT");
                    process.StandardInput.WriteLine("Cancel");
                    process.StandardInput.WriteLine("MENU Quit");

                    Assert.Contains("CLOSED: Zenvivo", ReadUntil(process, "TERMINATE"));
                    Assert.True(process.WaitForExit(30000));
                    Assert.Equal(0, process.ExitCode);
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    Directory.Delete(configHome, true);
                }
            }
        }
    }
}
