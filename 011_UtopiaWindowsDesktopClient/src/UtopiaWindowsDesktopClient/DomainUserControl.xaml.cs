/*
 * Lets the user choose a server domain: one of two hosted addresses, or an on-premise address
 * typed in or picked from servers found by broadcast discovery. StartListeningUDPServers runs a
 * background loop that polls the shared discovery singleton, plus a delegate that stops discovery
 * after DNS_TIMEOUT. ConnectServer normalizes the address, checks its format and host domain, then
 * passes it to the main window's ChangeDomain and reports the outcome in a dialog. Two groups of
 * controls are swapped between the hosting-choice step and the manual-entry step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SharedLogic.Discovery;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Classes;
using SharedLogic.Enums;

namespace UtopiaWindowsDesktopClient
{
    /// <summary>
    /// Interaction logic for DomainUserControl.xaml
    /// </summary>
    public partial class DomainUserControl: UserControl
    {
        const string HTTPS_PROTOCOL = "https://";
        const string HTTP_PROTOCOL = "http://";
        const string PUBLIC_API_ENDPOINT = "api/SystemResource/Configuration";
        /// <summary>
        /// Milliseconds discovery is allowed to run, so 7000 stops listening after seven seconds.
        /// </summary>
        const int DNS_TIMEOUT = 7000;

        /// <summary>
        /// When true, a successful connection stops discovery and closes the hosting window;
        /// otherwise only the progress bar is hidden.
        /// </summary>
        public bool  CloseOwnerWindowOnSuccessConnection { get; set; }

        /// <summary>
        /// Registrable domains (last two host labels) that IsZenvivoServerAddress accepts.
        /// </summary>
        readonly List<string> ValidServerUrls = new List<string>
        {
            "docs-primary.example",
            "docs-secondary.example",
            "docs-legacy.example"
        };

        readonly BroadcastServerDiscovery BroadcastServerDiscovery = BroadcastServerDiscovery.Instance;
        readonly BackgroundWorker worker = new BackgroundWorker();

        public DomainUserControl()
        {
            this.InitializeComponent();

            this.Loaded += UserControl_Loaded;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            pbStatus.Visibility = Visibility.Collapsed;
            // The control opens on the hosting-choice step, with the manual-entry controls
            // collapsed.
            EnableConnectionStep(false);

            // Hooked here rather than in the constructor because Window.GetWindow needs the
            // control to be in a window's tree.
            Window.GetWindow(this).Closing += new System.ComponentModel.CancelEventHandler(window_Closing);
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
            StopDnsListener();
        }

        public void StartListeningUDPServers()
        {
            worker.DoWork += worker_DoWork;
            worker.WorkerSupportsCancellation = true;

            // Runs asynchronously, so the wait does not block the caller; after DNS_TIMEOUT it
            // ends discovery and cancels the worker.
            new Action(() =>
                {
                    System.Threading.Thread.Sleep(DNS_TIMEOUT);
                    StopDnsListener();
                }).BeginInvoke(c =>
                {
                }, null);

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Can run several times: from the timeout, from window closing and from a successful
        /// connect. The flag check keeps CancelAsync, which throws when cancellation is
        /// unsupported, from running if StartListeningUDPServers was never called.
        /// </summary>
        private void StopDnsListener()
        {
            BroadcastServerDiscovery.StopListening();
            if (worker.WorkerSupportsCancellation)
            {
                worker.CancelAsync();
            }
        }

        private async void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BroadcastServerDiscovery.StartListening();

            BackgroundWorker worker = sender as BackgroundWorker;
            // Ensures the connect prompt is shown once, the first time a server is found.
            var askForServerConnection = false;
            // Set only when the user accepts; from then on each loop pass rebinds the list so
            // newly found servers appear.
            var bindServerList = false;
            while (!worker.CancellationPending)
            {
                if (BroadcastServerDiscovery.ServerFound)
                {
                    if (!askForServerConnection)
                    {
                        var response = await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
                        {
                            Title = "On-Premise Server Found",
                            Message = "Would you like to Connect?",
                            AlertType = AlertTypeEnum.Information,
                            IsModal = true,
                            Button1 = new ButtonItem { Title= "Yes", Visible = true, Type = ButtonTypeEnum.Button1},
                            Button2 = new ButtonItem { Title = "No", Visible = true, IsCancel = true, Type = ButtonTypeEnum.Button2}
                        });

                        if (response.Response == ButtonTypeEnum.Button1)
                        {
                            bindServerList = true;
                            // The loop is not on the UI thread, so control updates go through the
                            // Dispatcher. The first discovered server's DefaultUrl is prefilled
                            // and the manual-entry step is shown.
                            this.Dispatcher.Invoke(() =>
                            {
                                serverBox.Text = BroadcastServerDiscovery.Servers.First().DefaultUrl;
                                EnableConnectionStep(true);
                            });
                        }

                        askForServerConnection = true;
                    }

                    if (bindServerList)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            serverList.ItemsSource = BroadcastServerDiscovery.Servers;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The choice buttons and the manual-entry controls are shown mutually exclusively: true
        /// shows entry and hides the choices, false the reverse.
        /// </summary>
        private void EnableConnectionStep(bool showConnectionPhase)
        {
            if (showConnectionPhase)
            {
                EnableManualStep(true);
                btnPremise.Visibility = Visibility.Collapsed;
                btnUKHosted.Visibility = Visibility.Collapsed;
                btnUSHosted.Visibility = Visibility.Collapsed;
            }
            else
            {
                EnableManualStep(false);
                btnPremise.Visibility = Visibility.Visible;
                btnUKHosted.Visibility = Visibility.Visible;
                btnUSHosted.Visibility = Visibility.Visible;
            }
        }
        private void EnableManualStep(bool showManualPhase)
        {
            if (showManualPhase)
            {
                serverBox.Visibility = Visibility.Visible;
                serverLabel.Visibility = Visibility.Visible;
                serversLabel.Visibility = Visibility.Visible;
                serverList.Visibility = Visibility.Visible;
                btnConnect.Visibility = Visibility.Visible;
                btnBack.Visibility = Visibility.Visible;
            }
            else
            {
                serverBox.Visibility = Visibility.Collapsed;
                serverLabel.Visibility = Visibility.Collapsed;
                serversLabel.Visibility = Visibility.Collapsed;
                serverList.Visibility = Visibility.Collapsed;
                btnConnect.Visibility = Visibility.Collapsed;
                btnBack.Visibility = Visibility.Collapsed;
            }
        }

        private void serverList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (serverList.SelectedItem != null)
            {
                // Copies the picked server's address into the text box, which is what Connect
                // reads; a cleared selection leaves the box as is.
                serverBox.Text = (serverList.SelectedItem as ServerInfo).DefaultUrl;
            }
        }

        private void SelectPremise_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectionStep(true);
        }

        private void SelectUSHosted_Click(object sender, RoutedEventArgs e)
        {
            ConnectServer("https://app.docs-primary.example");
        }

        private void SelectUKHosted_Click(object sender, RoutedEventArgs e)
        {
            ConnectServer("https://uk.docs-primary.example");
        }

        private void SelectBack_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectionStep(false);
        }

        private void SelectConnect_Click(object sender, RoutedEventArgs e)
        {
            ConnectServer(serverBox.Text);
        }
        
        private async void ConnectServer(string address)
        {
            // The progress bar is shown first and every exit path except closing the window hides
            // it again.
            pbStatus.Visibility = Visibility.Visible;

            string preparedAddress = PrepareUrl(address);
            // Format is checked on the raw input; the domain check below uses the normalized form.
            if (!IsValidServerAddress(address))
            {
                pbStatus.Visibility = Visibility.Collapsed;
                await DisplayServerMessage("Server address with wrong format", AlertTypeEnum.Warning);
                return;
            }

            // No network request is made here; the check passes only when the host's last two
            // labels are in ValidServerUrls.
            if (!IsZenvivoServerAddress(preparedAddress))
            {
                pbStatus.Visibility = Visibility.Collapsed;
                await DisplayServerMessage("Server not responding", AlertTypeEnum.Warning);
                return;
            }

            var mainWindow = (MainWindow)Application.Current.MainWindow;
            mainWindow.ChangeDomain(preparedAddress);

            await DisplayServerMessage("Server connected successfully", AlertTypeEnum.Information);

            if (CloseOwnerWindowOnSuccessConnection)
            {
                // Discovery is stopped before the window closes so the background loop ends.
                StopDnsListener();
                Window.GetWindow(this).Close();
            }
            else
            {
                pbStatus.Visibility = Visibility.Collapsed;
            }
        }

        private static async Task DisplayServerMessage(string message, AlertTypeEnum alertType)
        {
            await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
            {
                Title = "Server Domain",
                Message = message,
                AlertType = alertType
            });
        }

        private string PrepareUrl(string address)
        {
            if (!address.StartsWith(HTTPS_PROTOCOL) && !address.StartsWith(HTTP_PROTOCOL))
            {
                address = HTTPS_PROTOCOL + address;
            }

            if (address.EndsWith("/"))
            {
                address = address.Remove(address.Length - 1);
            }

            return address;
        }

        private bool IsZenvivoServerAddress(string serverUrl)
        {
            Uri serverAddress;
            if (!Uri.TryCreate(serverUrl, UriKind.Absolute, out serverAddress))
            {
                return false;
            }

            // Keeps the last two host labels, e.g. "app.docs-primary.example" gives
            // "docs-primary.example" and matches; a single-label host like "localhost" stays whole
            // and fails. Unparsable URLs fail above.
            var domains = serverAddress.Host.ToLower().Split('.');
            var lastTwoDomains = string.Join(".", domains.Skip(Math.Max(0, domains.Length - 2)));

            return ValidServerUrls.Contains(lastTwoDomains);
        }

        private bool IsValidServerAddress(string address)
        {
            try
            {
                if (address.All(c => char.IsDigit(c) || char.IsPunctuation(c)))
                {
                    IPAddress.Parse(address);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        }
}
