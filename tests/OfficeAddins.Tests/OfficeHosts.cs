using System;
using System.IO;
using Microsoft.Office.Tools;
using UtopiaWindowsDesktopClientShared;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeAddins.Tests
{
    // Excel and Outlook on the stand-in host, each with its add-in loaded once (an add-in's Globals
    // are set once per process), and the client's import folder under a temp folder.
    public sealed class OfficeHosts : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "OfficeAddinsTests-" + Guid.NewGuid().ToString("N"));
        public readonly string ImportFolder;
        public readonly Excel.Application Excel = new Excel.Application();
        public readonly AddInHost ExcelHost;
        public readonly Outlook.Application Outlook = new Outlook.Application();
        public readonly AddInHost OutlookHost;

        public OfficeHosts()
        {
            // Read by 004's SharedWindowsClientGlobals on first use (Mono's ApplicationData).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            ImportFolder = SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH;
            Directory.CreateDirectory(ImportFolder);

            ExcelHost = new AddInHost(Excel);
            ExcelHost.Load(typeof(ExcelAddin.ThisAddIn).Assembly.Location, "ExcelAddin.ThisAddIn");
            OutlookHost = new AddInHost(Outlook);
            OutlookHost.Load(typeof(Outlook2010Addin.ThisAddIn).Assembly.Location, "Outlook2010Addin.ThisAddIn");
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("Office")]
    public class OfficeCollection : ICollectionFixture<OfficeHosts>
    {
    }
}
