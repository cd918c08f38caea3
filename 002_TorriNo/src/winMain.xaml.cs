/*
 * WPF window that runs the printer install or uninstall on a BackgroundWorker and shows its
 * progress. It binds to its own ActionText, StatusText and ProgressValue, and raises
 * PropertyChanged on each set. It forwards PrinterInstall's static events to the UI thread through
 * the Dispatcher. A first argument of i or u selects silent mode: the button is hidden, the action
 * starts when the window loads, and the window closes when done. In interactive mode the button
 * starts the action, and a message box reports the result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TorriNo
{
    /// <summary>
    /// Main window for printer Installation
    /// </summary>
    public partial class winMain : Window, INotifyPropertyChanged
    {

        string _actionText = string.Empty;
        public string ActionText
        {
            get { return _actionText; }
            set {
                _actionText = value;
                Changed("ActionText");
            }
        }

        string _statusText = string.Empty;
        public string StatusText
        {
            get { return _statusText; }
            set {
                _statusText = value;
                Changed("StatusText");
            }
        }

        int _progressValue = 0;
        public int ProgressValue
        {
            get { return _progressValue; }
            set {
                _progressValue = value;
                Changed("ProgressValue");
            }
        }

        /// <summary>
        /// Runs InstallPrinter or UninstallPrinter off the UI thread, so the window keeps
        /// responding during the 100 ms polling loops.
        /// </summary>
        BackgroundWorker bgWorker = new BackgroundWorker();
        bool installing = true;
        bool userInteraction = true;
        bool hasError = false;


        public winMain()
        {
            InitializeComponent();

            ReadCommandLineArguments();
            this.DataContext = this;
            // Must come after ReadCommandLineArguments, which decides userInteraction.
            btnExecute.Visibility = userInteraction ? Visibility.Visible : Visibility.Collapsed;

            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);

            // The events are raised on the worker thread, so BeginInvoke queues each update onto
            // the UI thread. These handlers stay attached to the static events for the life of the
            // process.
            PrinterInstall.OnError += s => this.Dispatcher.BeginInvoke(new Action<string>(PrinterInstall_OnError), new[] { s });
            PrinterInstall.StatusChanged += s => this.Dispatcher.BeginInvoke(new Action<string>(PrinterInstall_StatusChanged), new[] { s });
            PrinterInstall.ProgressChanged += i => this.Dispatcher.BeginInvoke(new Action<int>(PrinterInstall_ProgressChanged), i);
        }

        private void PrinterInstall_ProgressChanged(int progress)
        {
            this.ProgressValue = progress;
        }

        private void PrinterInstall_StatusChanged(string status)
        {
            this.StatusText = status;
        }

        private void PrinterInstall_OnError(string error)
        {
            MessageBox.Show(this, error, this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// args[0] is the program path, so only args[1] is read. Trimming and lower-casing turn
        /// "-I", "/u" or "\i" into "i" or "u". Any other value is ignored and leaves interactive
        /// mode on.
        /// </summary>
        private void ReadCommandLineArguments()
        {
            var args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                var param = args[1].Trim('-', '\\', '/').ToLower();
                if (param == "i" || param == "u")
                {
                    this.installing = param == "i";
                    this.userInteraction = false;
                }
            }
        }

        /// <summary>
        /// Recomputes installing from printer detection, replacing any value set from the command
        /// line. This runs at load and again after each interactive action finishes.
        /// </summary>
        private void InitializeActionText()
        {
            // they or not more then one user on this machine, so we have to figure out 
            // what to dispay here by checking the printer registered.

            installing = !PrinterInstall.IsPrinterInstalled();

            this.ActionText = installing ? StringExt.GetStringFromResource("winMainActionTextInstall") : StringExt.GetStringFromResource("winMainActionTextUninstall");
            this.StatusText = installing ? StringExt.GetStringFromResource("winMainStatusTextInstall") : StringExt.GetStringFromResource("winMainStatusTextUninstall");
            this.btnExecute.Content = installing ? StringExt.GetStringFromResource("winMainActionInstall") : StringExt.GetStringFromResource("winMainActionUninstall");
        }

        private void SetControlsEnable(bool enabled)
        {
            btnExecute.IsEnabled = enabled;
        }

        /// <summary>
        /// Disables the button first, because calling RunWorkerAsync while the worker is busy
        /// throws InvalidOperationException.
        /// </summary>
        private void ExecuteAction()
        {
            SetControlsEnable(false);
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Re-enables the button. In silent mode the window closes instead of showing the result.
        /// </summary>
        private void ActionFinished(string completedMessage)
        {
            SetControlsEnable(true);

            if (userInteraction)
            {
                MessageBox.Show(this, completedMessage, this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                this.InitializeActionText();
            }
            else
                this.Close();
        }

        /// <summary>
        /// Runs on the UI thread after DoWork has set hasError, and picks the failed or finished
        /// message for the current action.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.installing)
                ActionFinished(hasError ? StringExt.GetStringFromResource("Failed") : StringExt.GetStringFromResource("winMainActionFinishedInstall"));
            else
                ActionFinished(hasError ? StringExt.GetStringFromResource("Failed") : StringExt.GetStringFromResource("winMainActionFinishedUninstall"));
        }

        /// <summary>
        /// Resets hasError so the outcome of an earlier run doesn't carry into this one.
        /// </summary>
        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            hasError = false;
            if (installing)
                hasError = !PrinterInstall.InstallPrinter();
            else
                hasError = !PrinterInstall.UninstallPrinter();
        }

        /// <summary>
        /// In silent mode the status text is cleared and the action starts at once, with no button
        /// press.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.InitializeActionText();
            
            //autostart when not in user interaction mode
            if (!this.userInteraction)
            {
                this.StatusText = string.Empty;
                ExecuteAction();
            }
        }

        #region Control Events
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation only while the worker is running. Otherwise the window closes
            // at once.
            if (bgWorker.IsBusy)
            {
                if (MessageBox.Show(this, StringExt.GetStringFromResource("winMainCancelProcess"), this.Title, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
            }
            this.Close();
        }

        private void btnExecute_Click(object sender, RoutedEventArgs e)
        {
            ExecuteAction();
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        private void Changed(string propertyName)
        {
            // PropertyChanged stays null until a binding or listener subscribes.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
