/*
 * Shows the client's modal dialogs on the WPF UI thread: text entry, alerts, file and folder
 * pickers, an update-download progress window and an endpoint window. Each awaited method queues
 * its work with Dispatcher.InvokeAsync and fills a local inside the delegate once the modal window
 * closes. It then returns that local after the await, so callers on any thread get the outcome.
 * The progress and endpoint methods use BeginInvoke instead and return at once without waiting for
 * the window.
 */
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using SharedLogic.Classes;
using SharedLogic.Enums;
using System;
using System.Linq;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsDialogManager : DialogManager
    {
        public override async Task<DisplayDialogResponse> DisplayTextDialogAsync(DisplayDialogRequest dialogRequest)
        {
            DisplayDialogResponse response = null;
            // The awaited InvokeAsync completes only after the delegate has run, and ShowDialog
            // inside it blocks until the window closes, so response is set before it is returned.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                TextDialog dialog = new TextDialog(dialogRequest);
                dialog.ShowDialog();
                // Any cancel maps to Button2, and the entered text and password are still returned.
                response = new DisplayDialogResponse(dialog.IsCanceled ? ButtonTypeEnum.Button2 : ButtonTypeEnum.Button1, dialog.GetText(), dialog.GetPasswordText());
            });

            return response;
        }

        public override async Task<DisplayDialogResponse> DisplayAlertDialogAsync(DisplayDialogRequest dialogRequest)
        {
            DisplayDialogResponse result = null;
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                AlertDialogWindow dialog = new AlertDialogWindow(dialogRequest);
                dialog.ShowDialog();
                // The alert window builds its own response, so which button counts as pressed is
                // decided inside that window.
                result = dialog.GetDisplayDialogResponse();
            });

            return result;
        }
        
        public override async Task<IEnumerable<string>> DisplayFileSelectDialogAsync(bool allowMultipleSelection = true)
        {
            List<string> fileNames = null;
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var dialog = new CommonOpenFileDialog();
                dialog.IsFolderPicker = false;
                // Multiple selection is on by default for files; the folder picker below defaults
                // to a single folder.
                dialog.Multiselect = allowMultipleSelection;

                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    fileNames = dialog.FileNames.ToList();
                }
                else
                {
                    // A cancelled or closed picker yields an empty list rather than null, so
                    // callers can enumerate the result directly.
                    fileNames = new List<string>();
                }
            });

            return fileNames;
        }

        public override async Task<IEnumerable<string>> DisplayFolderSelectDialogAsync(bool allowMultipleSelection = false)
        {
            List<string> fileNames = null;
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var dialog = new CommonOpenFileDialog();
                dialog.IsFolderPicker = true;
                dialog.Multiselect = allowMultipleSelection;

                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    fileNames = dialog.FileNames.ToList();
                }
                else
                {
                    fileNames = new List<string>();
                }
                
            });

            return fileNames;
        }

        /// <summary>
        /// Maps the alert type to a standard message box icon; a value other than the three listed
        /// throws NotSupportedException.
        /// </summary>
        private MessageBoxImage GetAlertMessageIcon(AlertTypeEnum alertType)
        {
            switch (alertType)
            {
                case AlertTypeEnum.Warning:
                    return MessageBoxImage.Exclamation;
                case AlertTypeEnum.Information:
                    return MessageBoxImage.Asterisk;
                case AlertTypeEnum.Error:
                    return MessageBoxImage.Hand;
            }

            throw new NotSupportedException();
        }

        public override void DisplayUpdateDownloadProgressDialog(ProgressStream ps, long sizeInBytes)
        {
            // BeginInvoke only queues the window, so this method returns before the progress
            // window is shown or closed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var progressWindow = new UpdateDownloadProgressWindow(ps, sizeInBytes);
                progressWindow.ShowDialog();
            }));
        }

        public override void DisplayEndpointSelectDialogAsync()
        {
            // Like the progress window, the endpoint window is queued without waiting, so nothing
            // about its outcome reaches the caller.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var endpointWindow = new EndpointWindow();
                endpointWindow.ShowDialog();
            }));
        }

    }
}
