using System.Threading;
using System.Windows;

namespace DalreRix
{
    /// <summary>
    /// Started by the printer as its post-processing program with the printed file's path as
    /// arguments, it processes that print job and shuts down; started with no arguments (e.g. from
    /// the client's settings window), it shows the printer settings window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                PrintManagerCode printManager = new PrintManagerCode();
                // Blocks for the long wait before the print job looks for more files to combine.
                printManager.TimerDialog = seconds => Thread.Sleep(seconds * 1000);
                printManager.ProcessPrintJob(e.Args);
            }
            else
            {
                new MainWindow().Show();
            }
        }
    }
}
