/*
 * Defines the platform-neutral dialog API: a platform registers its concrete subclass through
 * Setup, and shared code reaches it through Instance. The dialogs for connection errors, updates
 * and first-time server trust only build a DisplayDialogRequest and pass it to the abstract
 * DisplayAlertDialogAsync, so their look and behaviour come from the subclass. Callers read the
 * chosen button from the returned DisplayDialogResponse.
 */
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.Utilties;
using System;
using System.Threading.Tasks;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Managers;

namespace SharedLogic.PlatformSpecificManagers
{
    public abstract class DialogManager
    {
        public static DialogManager Instance { get; private set; }
        /// <summary>
        /// Must run before Instance is used, since Instance stays null until then; a second call
        /// replaces the registered manager.
        /// </summary>
        public static void Setup(DialogManager dialogManager)
        {
            Instance = dialogManager;
        }

        /// <summary>
        /// Both public connection-error methods share one private builder; the flag only changes
        /// the start of the message.
        /// </summary>
        public async Task<DisplayDialogResponse> DisplayCantConnectToHostDialogAsync()
        {
            return await DisplayCantConnectToHostDialogAsync(true);
        }

        public async Task<DisplayDialogResponse> DisplayRetryConnectToHostFailedDialogAsync()
        {
            return await DisplayCantConnectToHostDialogAsync(false);
        }

        /// <summary>
        /// Buttons map as Update = Button1, Dismiss = Button2 (the cancel button) and Skip =
        /// Button3, so callers branch on the returned Response.
        /// </summary>
        public async Task<DisplayDialogResponse> DisplayNewVersionUpdateDialogAsync(string currentVersion, string newVersion)
        {
            return await DisplayAlertDialogAsync(new DisplayDialogRequest()
            {
                Title = "Update Available",
                Message = $"There is a new update available ({newVersion}), update now?{Environment.NewLine}(Current Version: {currentVersion})",
                AlertType = AlertTypeEnum.Information,
                Button1 = new ButtonItem()
                {
                    Title = "Update",
                    Visible = true,
                    Type = ButtonTypeEnum.Button1
                },
                Button2 = new ButtonItem()
                {
                    Title = "Dismiss",
                    Visible = true,
                    IsCancel = true,
                    Type = ButtonTypeEnum.Button2
                },
                Button3 = new ButtonItem()
                {
                    Title = "Skip",
                    Visible = true,
                    Type = ButtonTypeEnum.Button3
                }
            });
        }

        /// <summary>
        /// Confirm is Button1; Change Connection is Button2 and is marked as the cancel button.
        /// </summary>
        public async Task<DisplayDialogResponse> DisplaySelfSignedCertificateDialogAsync()
        {
            return await DisplayAlertDialogAsync(new DisplayDialogRequest()
            {
                Title = "New Zenvivo Connection Detected",
                Message = "Looks like this is the first time you’ve connected to this server. Please confirm you would like to trust this server connection.",
                AlertType = AlertTypeEnum.Warning,
                Button1 = new ButtonItem()
                {
                    Title = "Confirm",
                    Visible = true,
                    Type = ButtonTypeEnum.Button1
                },
                Button2 = new ButtonItem()
                {
                    Title = "Change Connection",
                    Visible = true,
                    IsCancel = true,
                    Type = ButtonTypeEnum.Button2,                    
                }
            });
        }
 

        /// <summary>
        /// Displays can't connect to host  dialog. 
        /// </summary>
        private async Task<DisplayDialogResponse> DisplayCantConnectToHostDialogAsync(bool firstError)
        {
            // With firstError true the message starts with a bare space before "There may be";
            // with false it begins "Retry failed. There may be".
            return await DisplayAlertDialogAsync(new DisplayDialogRequest()
            {
                Title = "Network Error",
                Message = (firstError ? "" : "Retry failed.") + " There may be an issue with your connection. Would you like to retry connecting to the same server or change it?",
                AlertType = AlertTypeEnum.Error,
                Button1 = new ButtonItem()
                {
                    Title = "Retry",
                    Visible = true,
                    Type = ButtonTypeEnum.Button1,
                },
                Button2 = new ButtonItem()
                {
                    Title = "Change Server",
                    Visible = true,
                    IsCancel = true,
                    Type = ButtonTypeEnum.Button2
                },
                Button3 = new ButtonItem()
                {
                    Title = "Close",
                    Visible = true,
                    Type = ButtonTypeEnum.Button3,
                },
                ShouldAutoDismissFn = async () =>
                {                  
                    // Auto-dismiss probe that returns true only when the configured endpoint tests
                    // as ConnectionTestResult.OK. The request sets a 5-second interval and names
                    // Button1 (Retry) as the response to report on auto-dismiss.
                    return
                        await AppHealthUtilities.CanConnectAsync(EndpointSettingsManager.Instance.EndpointUrl)
                        == ConnectionTestResult.OK;
                },
                ShouldAutoDismissIntervalInSeconds = 5,
                AutoDismissButtonResponse = ButtonTypeEnum.Button1,
               
            });
        }

        // Force the derived classes to implement this.
        public abstract Task<DisplayDialogResponse> DisplayAlertDialogAsync(DisplayDialogRequest dialogRequest);
        public abstract Task<DisplayDialogResponse> DisplayTextDialogAsync(DisplayDialogRequest dialogRequest);
        /// <summary>
        /// Returns the chosen paths; by default several are allowed, while check-in passes false
        /// and uses only the first.
        /// </summary>
        public abstract Task<System.Collections.Generic.IEnumerable<string>> DisplayFileSelectDialogAsync(bool allowMultipleSelection = true);
        public abstract Task<System.Collections.Generic.IEnumerable<string>> DisplayFolderSelectDialogAsync(bool allowMultipleSelection = false);
        /// <summary>
        /// Takes the download's ProgressStream together with its total size in bytes.
        /// </summary>
        public abstract void DisplayUpdateDownloadProgressDialog(ProgressStream ps, long sizeInBytes);
        public abstract void DisplayEndpointSelectDialogAsync();
    }
}
