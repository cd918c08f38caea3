/*
 * Checks that SettingsManager takes its values from the encrypted Setting.dat in the application
 * data folder and, after one property is set, writes the whole set back encrypted with the values
 * read from the file kept.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using SharedLogic.Managers;
using UtopiaClientSharedResources.Configuration;
using UtopiaClientSharedResources.Utilities;
using Xunit;

namespace SharedLibraries.Tests
{
    public class SettingsManagerTests
    {
        [Fact]
        public void SettingsAreReadFromAndWrittenToTheEncryptedFile()
        {
            // Mono takes the application data folder from XDG_CONFIG_HOME.
            var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Set first, so that the application data folder resolves under the temp folder; the
            // StartsWith assertion below confirms this took effect.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Directory.CreateDirectory(SystemConfiguration.AppDataFolderPath);
            var settingFilePath = Path.Combine(SystemConfiguration.AppDataFolderPath, "Setting.dat");
            File.WriteAllText(settingFilePath, EncryptionUtilities.Encrypt("{\"WatchFolderDelaySeconds\":9,\"EndpointUrl\":\"http://127.0.0.1:1\"}"));

            Assert.StartsWith(home, settingFilePath);
            // The value is read back as an unsigned number, hence 9u.
            Assert.Equal(9u, SettingsManager.Instance.WatchFolderDelaySeconds);
            Assert.Equal("http://127.0.0.1:1", (string)SettingsManager.Instance.StartupSettings["EndpointUrl"]);

            SettingsManager.Instance.CheckInDelaySeconds = 12;

            var stored = File.ReadAllText(settingFilePath);
            // The file is not stored as plain JSON: the new key name appears only after
            // decrypting.
            Assert.DoesNotContain("CheckInDelaySeconds", stored);
            var json = JObject.Parse(EncryptionUtilities.Decrypt(stored));
            Assert.Equal(12, (int)json["CheckInDelaySeconds"]);
            // Saving CheckInDelaySeconds kept the WatchFolderDelaySeconds value read from the
            // file.
            Assert.Equal(9, (int)json["WatchFolderDelaySeconds"]);
        }
    }
}
