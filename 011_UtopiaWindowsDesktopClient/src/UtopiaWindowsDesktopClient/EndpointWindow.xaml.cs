/*
 * Shows the domain selection control in a window owned by the main window, starting server
 * discovery as soon as it is constructed.
 */
using System.Windows;

namespace UtopiaWindowsDesktopClient
{
    /// <summary>
    /// Interaction logic for EndpointWindow.xaml
    /// </summary>
    public partial class EndpointWindow : Window
    {
        public EndpointWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;

            domainControl.StartListeningUDPServers();
        }
    }
}
