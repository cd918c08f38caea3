/*
 * Serves as the settings window, a view model for its own bindings once the constructor sets
 * DataContext to itself. Most properties read and write the shared SettingsManager instance
 * directly and hold no state of their own. Only the add-on flags and the restart notice are stored
 * here. Properties that are computed on read never announce their own changes. Each handler that
 * changes a folder, an add-on or the desktop-app setup must raise PropertyChanged for the affected
 * value and any visibility derived from it, or the bound controls keep showing the old state.
 */
using FontAwesome.WPF;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace UtopiaWindowsDesktopClient
{
    public partial class SettingsWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public string WatchFolderPath => SharedLogic.Managers.SettingsManager.Instance.WatchFolderPath;
        public string CheckOutFolderPath => SharedLogic.Managers.SettingsManager.Instance.CheckOutFolderPath;
        public string AppVersion => UtopiaWindowsDesktopClient.Utilities.WindowsClientUpdateUtility.GetCurrentVersion().ToString();
        /// <summary>
        /// Recomputed from the current path on every read, so it only refreshes when a handler
        /// raises a change for it by name.
        /// </summary>
        public bool WatchFolderVisibility => !string.IsNullOrEmpty(WatchFolderPath);
        public bool CheckOutFolderVisibility => !string.IsNullOrEmpty(CheckOutFolderPath);
        /// <summary>
        /// This flag and the next are exact opposites of one registry check, so the completed and
        /// not-yet-done views are never shown together.
        /// </summary>
        public bool CheckOutDesktopAppCompletedVisibility => Utilities.CheckOutWithDesktopAppUtility.HasValidCheckOutWithDesktopAppRegistryKeys;
        public bool CheckOutDesktopAppVisibility => !Utilities.CheckOutWithDesktopAppUtility.HasValidCheckOutWithDesktopAppRegistryKeys;
        public bool IsUpdateAvailable { get; set; }

        public string FileCheckInDelay
        {
            get
            {
                return SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds.ToString();
            }
            // The setting changes only when the new text differs from the current value and parses
            // as a uint. For example, "30" stores 30, while "abc", "-5" or "" fail TryParse and
            // leave the stored value untouched. No change notification is raised here.
            set
            {
                uint res = SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds;

                if (value != FileCheckInDelay && uint.TryParse(value, out res))
                    SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds = res;
            }
        }
        public string WatchFolderDelay
        {
            get
            {
                return SharedLogic.Managers.SettingsManager.Instance.WatchFolderDelaySeconds.ToString();
            }
            set
            {
                uint res = SharedLogic.Managers.SettingsManager.Instance.WatchFolderDelaySeconds;

                if (value != WatchFolderDelay && uint.TryParse(value, out res))
                    SharedLogic.Managers.SettingsManager.Instance.WatchFolderDelaySeconds = res;
            }
        }
        public bool AutomaticCheckIn
        {
            get { return SharedLogic.Managers.SettingsManager.Instance.AutoCheckIn; }
            set { if (value != AutomaticCheckIn) SharedLogic.Managers.SettingsManager.Instance.AutoCheckIn = value; }
        }

        public bool DisableGPURendering
        {
            get { return SharedLogic.Managers.SettingsManager.Instance.DisableGPURendering; }
            set
            {
                // Writes the setting and reveals the restart notice only on a real change. Nothing
                // shown here sets the notice back to Collapsed, so it stays visible for the rest
                // of the window's life.
                if (value != DisableGPURendering)
                {
                    SharedLogic.Managers.SettingsManager.Instance.DisableGPURendering = value;
                    NeedsRestartVisibility = Visibility.Visible;
                    OnPropertyChanged(nameof(NeedsRestartVisibility));
                }
            }
        }
        public Visibility NeedsRestartVisibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// These three add-on flags are plain auto-properties filled by SetAddOns. Bindings only
        /// see later changes because the button handlers raise PropertyChanged explicitly.
        /// </summary>
        public bool PrinterInstall { get; set; }
        public bool ScannerInstall { get; set; }
        public bool MicrosoftOfficeInstall { get; set; }
        UtopiaWindowsDesktopClient.Utilities.AddOnInstallationUtility installationUtility = new Utilities.AddOnInstallationUtility();


        public SettingsWindow()
        {
            InitializeComponent();
            // Add-on states are detected before DataContext is assigned, so the bindings' first
            // read already sees the real install state.
            SetAddOns();
            // The domain control stays hidden until BtnShowConnection_Click reveals it and starts
            // its listening.
            domainControl.Visibility = Visibility.Hidden;
            this.DataContext = this;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ShowPrinterOptions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(LocalGlobals.CurrentPrinterExePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was an issue with opening the printer options, most likely the printer is not installed.", "Oops");
                Serilog.Log.Error(ex, "Error while trying to open printer");
            }
        }

        private void CancelCheckOutFolderButton_Click(object sender, RoutedEventArgs e)
        {
            SharedLogic.Managers.CheckOutManager.Instance.ClearCheckOutFolder();
            OnPropertyChanged(nameof(CheckOutFolderPath));
            OnPropertyChanged(nameof(CheckOutFolderVisibility));
        }

        /// <summary>
        /// Awaiting the clear first means the notifications below run only after the watch folder
        /// is actually cleared. The continuation resumes on the UI thread.
        /// </summary>
        private async void CancelWatchFolderButton_Click(object sender, RoutedEventArgs e)
        {
            await SharedLogic.Managers.WatchFolderManager.Instance.ClearWatchFolderAsync();
            OnPropertyChanged(nameof(WatchFolderPath));
            OnPropertyChanged(nameof(WatchFolderVisibility));
        }

        private void SetCheckOutDefaultFolderButton_Click(object sender, RoutedEventArgs e)
        {
            SharedLogic.Managers.CheckOutManager.Instance.ClearCheckOutFolder();
            OnPropertyChanged(nameof(CheckOutFolderPath));
            OnPropertyChanged(nameof(CheckOutFolderVisibility));
        }

        private void SetCheckOutMyDocumentsFolderButton_Click(object sender, RoutedEventArgs e)
        {
            SharedLogic.Managers.CheckOutManager.Instance.SelectDefaultCheckOutFolder();
            OnPropertyChanged(nameof(CheckOutFolderPath));
            OnPropertyChanged(nameof(CheckOutFolderVisibility));
        }

        private async void SetCheckOutFolderButton_Click(object sender, RoutedEventArgs e)
        {
            await SharedLogic.Managers.CheckOutManager.Instance.SelectCheckOutFolder();
            OnPropertyChanged(nameof(CheckOutFolderPath));
            OnPropertyChanged(nameof(CheckOutFolderVisibility));
        }

        private async void SetWatchFolderButton_Click(object sender, RoutedEventArgs e)
        {
            await SharedLogic.Managers.WatchFolderManager.Instance.SelectWatchFolder();
            OnPropertyChanged(nameof(WatchFolderPath));
            OnPropertyChanged(nameof(WatchFolderVisibility));
        }

        private void UpdateLink_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Moves the update check to a thread-pool thread so the click handler returns
            // immediately. Nothing awaits or observes the task.
            Task.Run(async () =>
            {
                await new Utilities.WindowsClientUpdateUtility().StartUpdateCheckAsync(true);
            });
        }

        private void VersionLabel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Process.Start("https://portal.productboard.com/your-portal-id/tabs/6-released");
        }

        private void FileCheckInDelayTxtBx_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            uint res = SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds;

            // This second write path to the check-in delay updates the setting on every keystroke
            // that leaves a parseable uint. Text that does not parse is ignored.
            if (uint.TryParse(FileCheckInDelayTxtBx.Text, out res))
                SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds = res;
        }

        private void WatchFolderDelayTxtBx_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            uint res = SharedLogic.Managers.SettingsManager.Instance.CheckInDelaySeconds;

            if (uint.TryParse(WatchFolderDelayTxtBx.Text, out res))
                SharedLogic.Managers.SettingsManager.Instance.WatchFolderDelaySeconds = res;
        }

        /// <summary>
        /// Every call in this file passes nameof explicitly, so the CallerMemberName default is
        /// never relied on.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void SetAddOns()
        {
            PrinterInstall = installationUtility.PrinterAddonIsInstalled();
            ScannerInstall = installationUtility.ScannerAddonIsInstalled();
            MicrosoftOfficeInstall = installationUtility.AllOfficeAddonsAreInstalled();
        }

        /// <summary>
        /// Chooses uninstall or install from the cached flag. It then re-queries the real state
        /// instead of assuming the operation succeeded, so a failed install leaves the toggle
        /// showing not installed.
        /// </summary>
        private void PrinterButton_Click(object sender, RoutedEventArgs e)
        {
            string issueText = "";
            if (PrinterInstall)
                installationUtility.UninstallPrinterAddon(ref issueText);
            else
                installationUtility.InstallPrinterAddon(ref issueText);

            PrinterInstall = installationUtility.PrinterAddonIsInstalled();
            OnPropertyChanged(nameof(PrinterInstall));
        }

        private void ScannerButton_Click(object sender, RoutedEventArgs e)
        {
            string issueText = "";
            // The scanner install takes the printer state by ref. Because a local copy is passed,
            // any change the utility makes to it does not reach PrinterInstall, and only
            // ScannerInstall is re-read and announced.
            bool printerInstall = PrinterInstall;

            if (ScannerInstall)
                installationUtility.UninstallScannerAddon(ref issueText);
            else
                installationUtility.InstallScannerAddon(ref issueText, ref printerInstall);

            ScannerInstall = installationUtility.ScannerAddonIsInstalled();
            OnPropertyChanged(nameof(ScannerInstall));
        }

        private void MicrosoftOfficeButton_Click(object sender, RoutedEventArgs e)
        {
            string issueText = "";

            // The flag is true only when every Office add-on is installed. With a partial install,
            // a click therefore runs the install path rather than the uninstall.
            if (MicrosoftOfficeInstall)
                installationUtility.UninstallOfficeAddons(ref issueText);
            else
                installationUtility.InstallOfficeAddons(ref issueText);

            MicrosoftOfficeInstall = installationUtility.AllOfficeAddonsAreInstalled();
            OnPropertyChanged(nameof(MicrosoftOfficeInstall));
        }

        /// <summary>
        /// With Window_Initialized, this forces the window to the front when it opens. Topmost is
        /// then dropped once it has rendered, so other windows can cover it afterwards.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            Topmost = true;
        }

        private void BtnShowConnection_Click(object sender, RoutedEventArgs e)
        {
            btnShowConnection.Visibility = Visibility.Hidden;
            domainControl.Visibility = Visibility.Visible;
            domainControl.StartListeningUDPServers();
        }

        private async void SetUpCheckOutFromWebButton_Click(object sender, RoutedEventArgs e)
        {
            await UtopiaWindowsDesktopClient.Utilities.CheckOutWithDesktopAppUtility.StartCheckOutWithDesktopAppWindowsSetupAsAdmin();
            OnPropertyChanged(nameof(CheckOutDesktopAppCompletedVisibility));
            OnPropertyChanged(nameof(CheckOutDesktopAppVisibility));
        }
    }
}
