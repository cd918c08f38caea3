/*
 * Shows macOS alerts, text prompts, open panels and a progress window for shared code, and hands
 * the user's choice back to awaiting callers. Each async method builds its AppKit UI inside a
 * main-thread callback. It then parks the caller on a SemaphoreSlim, which the modal return or the
 * sheet completion handler releases, so results come back through captured locals. Two helpers map
 * alert return codes (1000 upward) to and from ButtonTypeEnum. Picking an endpoint updates shared
 * session and endpoint settings and navigates the web client. The manual option loops through text
 * and alert dialogs until it gets a valid address or another answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using BellaTo.ExtensionMethods;
using BellaTo.Utilities;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Managers;

namespace BellaTo.PlatformSpecificManagers
{
    /// <summary>
    /// Singleton created lazily by Instance; it holds no per-dialog state, since every dialog keeps
    /// its state in locals captured by its callbacks.
    /// </summary>
    public class MacDialogManager : DialogManager {
        /// <summary>
        /// Codes NSAlert returns for its buttons in the order they were added: the first added
        /// button returns 1000, the next 1001, and so on.
        /// </summary>
        const int BUTTON_1_MODAL_RESPONSE = 1000;
        const int BUTTON_2_MODAL_RESPONSE = 1001;
        const int BUTTON_3_MODAL_RESPONSE = 1002;
        const int BUTTON_4_MODAL_RESPONSE = 1003;
        const int BUTTON_5_MODAL_RESPONSE = 1004;
        const int BUTTON_6_MODAL_RESPONSE = 1005;

        /// <summary>
        /// Frame sizes in points for the accessory views: single text fields, and the vertical
        /// stack that holds the username and password fields.
        /// </summary>
        const int TEXT_AREA_HEIGHT = 96;
        const int TEXT_FIELD_HEIGHT = 24;
        const int TEXT_FIELD_WIDTH = 225;
        const int STACK_VIEW_HEIGHT = 58;
        const int STACK_VIEW_WIDTH = 225;

        static MacDialogManager _instance;

        MacDialogManager() {
            // This will prevent an instance of the class from being constructed outside of this file.
        }

        /// <summary>
        /// Implementation of singleton pattern
        /// </summary>
        public static MacDialogManager Instance {
            get {
                if (_instance is null) {
                    _instance = new MacDialogManager();
                }
                return _instance;
            }
        }

        public override async Task<DisplayDialogResponse> DisplayAlertDialogAsync(DisplayDialogRequest dialogRequest) {
            // Starts at the first button's code; the main-thread callback overwrites it before the
            // second wait below returns.
            int alertResponse = BUTTON_1_MODAL_RESPONSE;
            // The semaphore is used as a one-shot signal. It is taken here, so the second
            // WaitAsync below blocks until the main-thread callback releases it after the user
            // answers; it is then given back, so its count stays 1 once the answer is in.
            SemaphoreSlim waitingOnUserResponseLock = new SemaphoreSlim(1, 1);
            await waitingOnUserResponseLock.WaitAsync();

            // All AppKit work happens in this main-thread callback, and the awaiting caller is
            // parked on the semaphore rather than on the main thread.
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSAlert alert = GenerateAlert(dialogRequest);

                // Modal path: RunModal blocks the main thread until a button is pressed, so the
                // answer is already set when the lock is released, and no auto-dismiss polling is
                // started.
                if (dialogRequest.IsModal) {
                    alertResponse = (int)alert.RunModal();
                    waitingOnUserResponseLock.Release();
                    return;
                }

                // Sheet path: the completion handler runs when the sheet ends, whether from a
                // button press or from EndSheet in the auto-dismiss loop below.
                alert.BeginSheet(NSWindowUtilities.MainWindow, (NSModalResponse response) => {
                    alertResponse = (int)response;
                    waitingOnUserResponseLock.Release();
                });

                // Polling only starts for sheets that have both a predicate and a positive
                // interval; with an interval of 0 or less the sheet waits for the user.
                if (!(dialogRequest.ShouldAutoDismissFn is null) && dialogRequest.ShouldAutoDismissIntervalInSeconds > 0) {
                    Task.Run(async () => {
                        // The delay multiplies by 1000 to turn seconds into milliseconds, e.g. 5
                        // seconds waits 5000 ms.
                        await Task.Delay(dialogRequest.ShouldAutoDismissIntervalInSeconds * 1000);
                        // While the lock is still held, no answer has arrived yet. Once the answer
                        // is in, CurrentCount stays 1 and polling stops.
                        while (waitingOnUserResponseLock.CurrentCount == 0) {
                            // The predicate is awaited off the main thread. When it returns true,
                            // the sheet is ended on the main thread with the code of
                            // AutoDismissButtonResponse, which fires the completion handler above
                            // and reports that button as the answer.
                            bool autoDismiss = await dialogRequest.ShouldAutoDismissFn();
                            if (autoDismiss) {
                                NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                                    try {
                                        NSWindowUtilities.MainWindow.EndSheet(NSWindowUtilities.MainWindow.AttachedSheet, DetermineAlertResponseCode(dialogRequest.AutoDismissButtonResponse));
                                    } catch (Exception ex) {
                                        Serilog.Log.Fatal(ex, "Error auto-dismissing sheet");
                                    }
                                });
                                break;
                            }
                            await Task.Delay(dialogRequest.ShouldAutoDismissIntervalInSeconds * 1000);
                        }
                    });
                }
            });

            await waitingOnUserResponseLock.WaitAsync();
            waitingOnUserResponseLock.Release();

            // Any code other than those of the first three buttons makes DetermineResponseEnum
            // throw NotImplementedException.
            return new DisplayDialogResponse(DetermineResponseEnum(alertResponse, dialogRequest), null, null);
        }

        /// <summary>
        /// Shows an alert with text input and returns the pressed button with the entered text.
        /// IsTextAndSecure asks for a username and a password; otherwise it shows a single field,
        /// masked when IsSecureTextField is set.
        /// </summary>
        public override async Task<DisplayDialogResponse> DisplayTextDialogAsync(DisplayDialogRequest dialogRequest) {
            DisplayDialogResponse displayDialogResponse = null;
            SemaphoreSlim waitingOnUserResponseLock = new SemaphoreSlim(1, 1);
            await waitingOnUserResponseLock.WaitAsync();

            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSAlert alert = GenerateAlert(dialogRequest);

                // Declared outside the branches so the completion handlers can read them;
                // textField2 stays null in the single-field case, so the second text of the
                // response is null there.
                NSTextField textField1 = null;
                NSTextField textField2 = null;
                NSView accessoryView = null;

                if (dialogRequest.IsTextAndSecure) {
                    textField1 = CreateTextField(false, false, null, "Enter Username...");
                    textField2 = CreateTextField(false, true, null, "Enter Password...");
                    
                    accessoryView = new NSStackView(new CoreGraphics.CGRect(0, 0, STACK_VIEW_WIDTH, STACK_VIEW_HEIGHT)) {
                        Orientation = NSUserInterfaceLayoutOrientation.Vertical,
                    };
                    ((NSStackView) accessoryView).AddView(textField1, NSStackViewGravity.Bottom);
                    ((NSStackView) accessoryView).AddView(textField2, NSStackViewGravity.Bottom);
                } else {
                    // Only this single field is pre-filled with DefaultText; the username and
                    // password fields start empty.
                    textField1 = CreateTextField(
                        false,
                        dialogRequest.IsSecureTextField,
                        dialogRequest.DefaultText ?? string.Empty,
                        dialogRequest.IsSecureTextField ? "Enter File Password..." : null
                    );

                    accessoryView = textField1;
                }
                alert.AccessoryView = accessoryView;

                if (dialogRequest.IsModal) {
                    // Run alert modally
                    NSModalResponse response = (NSModalResponse)alert.RunModal();
                    // The fields are read after RunModal returns, so the text is what the user had
                    // typed when the button was pressed.
                    displayDialogResponse = new DisplayDialogResponse(DetermineResponseEnum((int)response, dialogRequest), textField1?.StringValue, textField2?.StringValue);
                    waitingOnUserResponseLock.Release();
                    return;
                }

                // Run alert as a sheet
                alert.BeginSheet(NSWindowUtilities.MainWindow, (response) =>{
                    displayDialogResponse = new DisplayDialogResponse(DetermineResponseEnum((int)response, dialogRequest), textField1?.StringValue, textField2?.StringValue);
                    waitingOnUserResponseLock.Release();
                });
            });

            // Each call creates its own semaphore, so after this wait nothing else is waiting on
            // it.
            await waitingOnUserResponseLock.WaitAsync();
            return displayDialogResponse;
        }
        /// <summary>
        /// Builds a plain or masked text field of fixed width, turning a null placeholder or
        /// default text into an empty string. isTextArea only changes the height, from 24 to 96
        /// points.
        /// </summary>
        NSTextField CreateTextField(bool isTextArea, bool isSecure, string defaultText, string placeHolderText = null) {
            float height = isTextArea ? TEXT_AREA_HEIGHT : TEXT_FIELD_HEIGHT;
            NSTextField textField = isSecure ?
                new NSSecureTextField(new CoreGraphics.CGRect(0, 0, TEXT_FIELD_WIDTH, height)) :
                new NSTextField(new CoreGraphics.CGRect(0, 0, TEXT_FIELD_WIDTH, height));

            textField.PlaceholderString = placeHolderText ?? string.Empty;
            textField.StringValue = defaultText ?? string.Empty;

            return textField;
        }

        /// <summary>
        /// Lets the user pick files in an open panel attached as a sheet to the main window and
        /// returns their paths; any result other than OK returns an empty list.
        /// </summary>
        public override async Task<IEnumerable<string>> DisplayFileSelectDialogAsync(bool allowMultipleSelection = true) {
            List<string> response = new List<string>();
            SemaphoreSlim waitingOnUserResponseLock = new SemaphoreSlim(1, 1);
            await waitingOnUserResponseLock.WaitAsync();

            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSOpenPanel panel = new NSOpenPanel() {
                    CanChooseFiles = true,
                    AllowsMultipleSelection = allowMultipleSelection
                };
                panel.BeginSheet(NSWindowUtilities.MainWindow, (result) => {
                    // Only an OK result copies the chosen URLs' paths into the list.
                    if (result == (int)NSModalResponse.OK) {
                        response.AddRange(panel.Urls.Select(i => i.Path));
                    }

                    waitingOnUserResponseLock.Release();
                });
            });

            await waitingOnUserResponseLock.WaitAsync();

            return response;
        }
        /// <summary>
        /// Folders only: forwards to the overload below with file selection turned off and no
        /// message.
        /// </summary>
        public override async Task<IEnumerable<string>> DisplayFolderSelectDialogAsync(bool allowMultipleSelection = false) {
            return await DisplayFolderSelectDialogAsync(allowMultipleSelection, allowFileSelection: false);
        }

        /// <summary>
        /// Directories can always be chosen here, and files only when allowFileSelection is true.
        /// The title and prompt gain "(s)" when several items may be picked.
        /// </summary>
        public async Task<IEnumerable<string>> DisplayFolderSelectDialogAsync(bool allowMultipleSelection = false, bool allowFileSelection = false, string message = null) {
            List<string> response = new List<string>();
            SemaphoreSlim waitingOnUserResponseLock = new SemaphoreSlim(1, 1);
            await waitingOnUserResponseLock.WaitAsync();

            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSOpenPanel panel = new NSOpenPanel() {
                    Message = message ?? string.Empty,
                    CanChooseFiles = allowFileSelection,
                    CanChooseDirectories = true,
                    AllowsMultipleSelection = allowMultipleSelection,
                    Title = "Select Folder" + (allowMultipleSelection ? "(s)" : ""),
                    Prompt = "Select Folder" + (allowMultipleSelection ? "(s)" : ""),
                };

                panel.BeginSheet(NSWindowUtilities.MainWindow, (result) => {
                    if (result == (int)NSModalResponse.OK) {
                        response.AddRange(panel.Urls.Select(i => i.Path));
                    }

                    waitingOnUserResponseLock.Release();
                });
            });

            await waitingOnUserResponseLock.WaitAsync();

            return response;
        }
        /// <summary>
        /// Opens the progress window without waiting for it: the controller is looked up by its
        /// identifier in the Main storyboard, and its content view controller receives the stream
        /// and total size before the window is shown.
        /// </summary>
        public override void DisplayUpdateDownloadProgressDialog(ProgressStream progressStream, long sizeInBytes) {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSStoryboard storyboard = NSStoryboard.FromName("Main", null);
                NSWindowController windowController = storyboard.InstantiateControllerWithIdentifier("UpdateDownloadProgressWindowController") as NSWindowController;
                (windowController.ContentViewController as UpdateDownloadProgressViewController).SetProgressStream(progressStream, sizeInBytes);
                windowController.ShowWindow(NSWindowUtilities.MainWindow);
            });
        }
        /// <summary>
        /// Builds the alert used by both the alert and the text dialogs. Three buttons are always
        /// added in order, so they return 1000, 1001 and 1002. Each one is hidden unless its
        /// request button exists and is Visible, and a null message becomes empty text.
        /// </summary>
        NSAlert GenerateAlert(DisplayDialogRequest dialogRequest) {
            NSAlert alert = new NSAlert() {
                AlertStyle = dialogRequest.AlertType.ToNSAlertStyle(),
                MessageText = dialogRequest.Title,
                InformativeText = dialogRequest.Message ?? string.Empty
            };

            NSButton button1 = alert.AddButton(dialogRequest.Button1?.Title);
            button1.Hidden = !(dialogRequest.Button1?.Visible ?? false);

            NSButton button2 = alert.AddButton(dialogRequest.Button2?.Title);
            button2.Hidden = !(dialogRequest.Button2?.Visible ?? false);

            NSButton button3 = alert.AddButton(dialogRequest.Button3?.Title);
            button3.Hidden = !(dialogRequest.Button3?.Visible ?? false);

            return alert;
        }
        /// <summary>
        /// Maps an NSAlert return code to the button that produced it, e.g. 1001 gives Button2; any
        /// other code, including those of the fourth to sixth buttons, throws
        /// NotImplementedException.
        /// </summary>
        ButtonTypeEnum DetermineResponseEnum(int response, DisplayDialogRequest dialogRequest) {
            switch(response) {
                case BUTTON_1_MODAL_RESPONSE:
                    return ButtonTypeEnum.Button1;

                case BUTTON_2_MODAL_RESPONSE:
                    return ButtonTypeEnum.Button2;

                case BUTTON_3_MODAL_RESPONSE:
                    return ButtonTypeEnum.Button3;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reverse of DetermineResponseEnum, used to end a sheet as if a given button had been
        /// pressed, e.g. Button3 gives 1002.
        /// </summary>
        int DetermineAlertResponseCode(ButtonTypeEnum buttonType) {
            switch(buttonType) {
                case ButtonTypeEnum.Button1:
                    return BUTTON_1_MODAL_RESPONSE;
                case ButtonTypeEnum.Button2:
                    return BUTTON_2_MODAL_RESPONSE;
                case ButtonTypeEnum.Button3:
                    return BUTTON_3_MODAL_RESPONSE;
                default:
                    throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// The shared entry point always offers the cancel button.
        /// </summary>
        public override void DisplayEndpointSelectDialogAsync() {
            DisplayEndpointSelectDialogAsync(true);
        }

        /// <summary>
        /// Shows a modal product picker on the main thread and acts on the choice itself instead of
        /// returning it.
        /// </summary>
        public void DisplayEndpointSelectDialogAsync(bool allowCancel) {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                NSAlert alert = new NSAlert() {
                    AlertStyle = NSAlertStyle.Informational,
                    MessageText = "Select a product"
                };

                // The hidden button takes the 1000 return code, so the visible choices start at
                // 1001 and line up with the switch index below.
                NSButton defaultButton = alert.AddButton("Default");
                defaultButton.Hidden = true;
                alert.AddButton("Zenvivo USA");
                alert.AddButton("Zenvivo UK");
                alert.AddButton("Zenvivo Canada");
                alert.AddButton("GovCloud");
                alert.AddButton("Connect Manually");

                if (allowCancel) {
                    alert.AddButton("Cancel");
                }

                nint response = alert.RunModal();
                // Subtracting 1001 gives the index of the visible button, e.g. "Zenvivo UK"
                // returns 1002, giving index 1. "Cancel" gives index 5 and falls to the default
                // case, which does nothing.
                nint buttonIndex = response - BUTTON_2_MODAL_RESPONSE;

                switch ((int)buttonIndex) {
                    case 0:
                        UpdateEndpointUrl("https://us.endpoint.example");
                        break;
                    case 1:
                        UpdateEndpointUrl("https://uk.endpoint.example");
                        break;
                    case 2:
                        UpdateEndpointUrl("https://ca.endpoint.example");
                        break;
                    case 3:
                        UpdateEndpointUrl("https://gov.endpoint.example");
                        break;
                    // Index 4 is the manual-connection button, which starts the address prompt
                    // loop in the background.
                    case 4:
                        ConnectToUserProvidedZenvivoUrl();
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Notifies the session manager of the domain change, then stores the URL as both endpoint
        /// settings, and last navigates the web client to it.
        /// </summary>
        void UpdateEndpointUrl(string url) {
            SessionManager.Instance.DomainChanged();
            EndpointSettingsManager.Instance.UtopiaEndpointUrl = url;
            EndpointSettingsManager.Instance.EndpointUrl = url;
            WebClientInteropManager.Instance.GoToUrl(url);
        }

        void ConnectToUserProvidedZenvivoUrl() {
            // Runs the prompt loop on a background task, so the picker's main-thread callback
            // returns without waiting for it.
            Task.Run(async () => {
                bool dialogComplete = false;

                // Repeats the prompt until a confirmed address passes the check, or until the
                // dialog is ended with any button other than Button1.
                while (!dialogComplete) {
                    DisplayDialogRequest dialogRequest = new DisplayDialogRequest() {
                        Title = "Please Enter the Zenvivo Connection Address"
                    };
                    // Shows the second button beside the first; any answer other than Button1 ends
                    // the loop without changing the endpoint.
                    dialogRequest.Button2.Visible = true;

                    DisplayDialogResponse result = await DisplayTextDialogAsync(dialogRequest);

                    string zenvivoServerAddress = result.Text ?? string.Empty;

                    if (result.Response == ButtonTypeEnum.Button1) {
                        // On success the endpoint is switched; otherwise an information alert
                        // names the rejected address and the prompt is shown again.
                        bool isZenvivoServerAddress = await MacHostConnectionManager.Instance.IsTeldarixServerAddressAsync(zenvivoServerAddress);

                        if (isZenvivoServerAddress) {
                            UpdateEndpointUrl(zenvivoServerAddress);
                        } else {
                            await DisplayAlertDialogAsync(new DisplayDialogRequest() {
                                Title = $"Invalid Zenvivo Connection Address",
                                Message = $"There was an error when attempting to connect to {zenvivoServerAddress}.",
                                AlertType = AlertTypeEnum.Information
                            });
                        }

                        dialogComplete = isZenvivoServerAddress;
                    } else {
                        dialogComplete = true;
                    }
                }
            });
        }
    }
}
