/*
 * Shows a modal-style prompt built from a DisplayDialogRequest, offering a plain text box, a
 * password box, or a username-and-password pair. Callers read the outcome after the dialog closes
 * through IsCanceled, GetText and GetPasswordText.
 */
using SharedLogic.Classes;
using System.Windows;
using System.Windows.Controls;

namespace UtopiaWindowsDesktopClient
{
    public partial class TextDialog : Window
    {
        public bool IsCanceled { get; private set; }

        public TextDialog(DisplayDialogRequest dialogRequest)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;

            this.Title = dialogRequest.Title;
            messageLb.Content = dialogRequest.Message;
            userInputTxtBx.Text = dialogRequest.DefaultText;

            // In the combined mode, both boxes stay visible and the password box moves to grid row
            // 2 beneath the username box. GetText then returns the username, and the password must
            // be read with GetPasswordText.
            if (dialogRequest.IsTextAndSecure)
            {
                userInputTxtBxPlaceholder.Text = "Enter Username...";
                userInputPswrdBx.Visibility = Visibility.Visible;
                userInputPswrdBxPlaceholder.Text = "Enter Password...";

                userInputPswrdBx.SetValue(Grid.RowProperty, 2);
                userInputPswrdBxPlaceholder.SetValue(Grid.RowProperty, 2);
            }
            else if (dialogRequest.IsSecureTextField)
            {
                userInputTxtBx.Visibility = Visibility.Hidden;
                userInputPswrdBx.Visibility = Visibility.Visible;
            }

            if(!dialogRequest.Button2.Visible)
            {
                Button2.Visibility = Visibility.Hidden;
            }
        }

        public string GetText()
        {
            // Returns whichever box is visible, checking the text box first. If neither is visible
            // it returns an empty string.
            if (userInputTxtBx.Visibility == Visibility.Visible)
                return userInputTxtBx.Text;
            else if (userInputPswrdBx.Visibility == Visibility.Visible)
                return userInputPswrdBx.Password;

            return string.Empty;
        }

        public string GetPasswordText()
        {
            return userInputPswrdBx.Password;
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            IsCanceled = true;
            this.Close();
        }

        /// <summary>
        /// Closing the window counts as a cancel only when the second button is offered. A dialog
        /// with a single button always reports IsCanceled false.
        /// </summary>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            if (Button2.Visibility == Visibility.Visible)
                IsCanceled = true;

            this.Close();
        }
    }
}
