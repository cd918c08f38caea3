using System;
using System.CodeDom;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using SharedLogic.Classes;
using SharedLogic.Enums;

namespace UtopiaWindowsDesktopClient
{
    /// <summary>
    /// Interaction logic for AlertDialogWindow.xaml
    /// </summary>
    public partial class AlertDialogWindow: Window
    {
        /// <summary>
        /// Button1 is the default response if the window closes without any button or
        /// close-button click.
        /// </summary>
        private ButtonTypeEnum response = ButtonTypeEnum.Button1;
        private readonly DisplayDialogRequest _displayDialogRequest;

        public AlertDialogWindow(DisplayDialogRequest displayDialogRequest)
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.Title = displayDialogRequest.Title;
            messageTb.Text = displayDialogRequest.Message;
            imageItem.Source = GetIconForRequest(displayDialogRequest.AlertType);

            // Button1, Button2 and Button3 on the request are dereferenced unconditionally, so all
            // three must be non-null even when a button stays hidden.
            if (!string.IsNullOrEmpty(displayDialogRequest.Button1.Title))
                Button1.Content = displayDialogRequest.Button1.Title;

            if (!string.IsNullOrEmpty(displayDialogRequest.Button2.Title))
                Button2.Content = displayDialogRequest.Button2.Title;

            if (!string.IsNullOrEmpty(displayDialogRequest.Button3.Title))
                Button3.Content = displayDialogRequest.Button3.Title;

            // Button1 has no visibility check and is always shown.
            if (!displayDialogRequest.Button2.Visible)
                Button2.Visibility = Visibility.Collapsed;

            if (!displayDialogRequest.Button3.Visible)
                Button3.Visibility = Visibility.Collapsed;

            _displayDialogRequest = displayDialogRequest;
        }

        public DisplayDialogResponse GetDisplayDialogResponse()
        {
            return new DisplayDialogResponse(response, null, null);
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // The title-bar close maps to the single button marked IsCancel; with none, the
            // default response stays, and with several it throws InvalidOperationException.
            response = _displayDialogRequest.Buttons.SingleOrDefault(i => i.IsCancel)?.Type ?? response;
            this.Close();
        }
        

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // The reported type is fixed per position, Button1, Button2 or Button3, ignoring the
            // Type set on the request's buttons.
            response = ButtonTypeEnum.Button1;
            this.Close();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            response = ButtonTypeEnum.Button2;
            this.Close();
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            response = ButtonTypeEnum.Button3;
            this.Close();
        }

        private ImageSource GetIconForRequest(AlertTypeEnum alertType)
        {
            switch (alertType)
            {
                case AlertTypeEnum.Information:
                    return IconToImageSource(SystemIcons.Information);
                case AlertTypeEnum.Warning:
                    return IconToImageSource(SystemIcons.Warning);
                case AlertTypeEnum.Error:
                    return IconToImageSource(SystemIcons.Error);
                default:
                    // Only Information, Warning and Error have icons; any other value makes the
                    // constructor throw.
                    throw new ArgumentOutOfRangeException(nameof(alertType));
            }
        }

        private ImageSource IconToImageSource(System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                new Int32Rect(0, 0, icon.Width, icon.Height),
                BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
