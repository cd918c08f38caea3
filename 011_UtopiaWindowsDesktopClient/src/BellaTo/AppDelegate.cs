/*
 * Starts the macOS app and runs its menu bar. DidFinishLaunching does its startup work on a
 * background task, in this order: it hooks the global exception handlers, registers the Mac
 * implementations of dialog, host connection, file, notification and scanner services, initializes
 * the check-out and watch-folder singletons, wires the menu on the main thread, and then starts
 * the local API listener. Afterwards it copies legacy settings at most once and seeds the endpoint
 * URLs when none is set. Each menu item gets an Activated action and a ValidateMenuItem predicate.
 * Six items are enabled only while WebClientInteropManager.Instance is non-null, and two titles
 * are recomputed whenever settings change.
 */
using System;
using Foundation;
using AppKit;
using BellaTo.PlatformSpecificManagers;
using SharedLogic.Managers;
using SharedLogic.ClientApi;
using System.Threading.Tasks;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Managers;
using SharedLogic.Classes;
using System.IO;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Interfaces;
using BellaTo.PlatformSpecificUtilities;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using Serilog;
using SharedLogic.Enums;
using BellaTo.Utilities;
using Newtonsoft.Json;
using BellaTo.Classes;
using BellaTo.Configuration;

namespace BellaTo
{
    /// <summary>
    /// The Register name is the class name the Objective-C runtime sees, which is how the interface
    /// file connects its outlets to the Outlet properties below.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        #region Outlets

        /// <summary>
        /// AppKit fills the outlets when the interface loads, and each stays null until then, so
        /// menu wiring has to wait until launch has finished.
        /// </summary>
        [Outlet]
        private NSMenuItem AutomaticCheckInMenuItem { get; set; }

        [Outlet]
        private NSMenuItem ChangeConnectionMenuItem { get; set; }

        [Outlet]
        private NSMenuItem ChatNowMenuItem { get; set; }

        [Outlet]
        private NSMenuItem CheckForUpdateMenuItem { get; set; }

        [Outlet]
        private NSMenuItem CompleteUserGuideMenuItem { get; set; }

        [Outlet]
        private NSMenuItem EnterQuickLinkMenuItem { get; set; }

        [Outlet]
        private NSMenuItem HelpMenuItem { get; set; }

        [Outlet]
        private NSMenuItem NormalSizeMenuItem { get; set; }

        [Outlet]
        private NSMenuItem QuickStartGuideMenuItem { get; set; }

        [Outlet]
        private NSMenuItem QuitMenuItem { get; set; }

        [Outlet]
        private NSMenuItem RefreshMenuItem { get; set; }

        [Outlet]
        private NSMenuItem ReleaseNotesMenuItem { get; set; }

        [Outlet]
        private NSMenuItem SelectWatchFolderMenuItem { get; set; }

        [Outlet]
        private NSMenuItem ZoomInMenuItem { get; set; }

        [Outlet]
        private NSMenuItem ZoomOutMenuItem { get; set; }
        #endregion

        public override void DidFinishLaunching(NSNotification notification)
        {
            // The whole startup sequence runs on the thread pool so DidFinishLaunching returns at
            // once. Any AppKit work inside it must be sent back to the main thread, as the menu
            // setup is.
            Task.Run(async () =>
			{
				// The handlers are attached first, so a failure in the initialization below is
				// still logged and shown in an alert.
				AppDomain.CurrentDomain.UnhandledException += CatchUnhandledException;
				TaskScheduler.UnobservedTaskException += CatchUnobservedTaskException;

                // These put Mac implementations behind the shared-logic interfaces before any
                // manager below is initialized.
                DialogManager.Setup(MacDialogManager.Instance);
                HostConnectionManager.Setup(MacHostConnectionManager.Instance);
                PlatformSpecificManagerProvider<IFileManager>.Initialize(MacFileManager.Instance);
                PlatformSpecificManagerProvider<INotificationManager>.Initialize(MacNotificationManager.Instance);
				// Unlike the other services, the scanner manager is a new instance rather than a
				// shared Instance.
				PlatformSpecificManagerProvider<IScannerManager>.Initialize(new MacScannerManager());

				CheckOutManager.Initialize();
				CheckedOutFilesManager.Initialize();
				WatchFolderManager.Initialize();

				// Menu handlers are wired after WatchFolderManager and CheckedOutFilesManager
				// exist, because the handlers and their validators reach into those singletons.
				// The menu items are set up on the main thread, as AppKit requires.
				InvokeOnMainThread(SetupMenuItemHandling);

				LocalApiClientListener.Initialize();

                // The flag is set after the copy, so later launches skip this step even if the
                // legacy file is still there. The copy overwrites the current settings file, and
                // ReloadSettings runs before the flag is written so that the flag is not lost when
                // the reloaded settings replace the ones in memory.
                if (!SettingsManager.Instance.CopiedLegacySettings && File.Exists(FileUtilities.LEGACY_SETTING_FILE_PATH))
                {
                    File.Copy(FileUtilities.LEGACY_SETTING_FILE_PATH, FileUtilities.SETTING_FILE_PATH, true);
                    SettingsManager.Instance.ReloadSettings();
                    SettingsManager.Instance.CopiedLegacySettings = true;

                    // The alert is awaited, so the endpoint check below waits until the user
                    // dismisses it.
                    await MacDialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
                    {
                        Title = "Welcome to the Zenvivo App",
                        Message = "We copied your settings from the previous Teldarix app to this new Zenvivo desktop app and you can now uninstall the Teldarix app.  However, if you have any checked out files you will want to check them in using the Teldarix app before you uninstall.  If needed, you can also access your checked out files from the Checkout Files folder for the Teldarix app."
                    });
                }

                // On a first run with no endpoint, both URL settings get the same default, and the
                // endpoint dialog opens with false passed. The Change Connection item opens the
                // same dialog with its default argument.
                if (string.IsNullOrEmpty(EndpointSettingsManager.Instance.EndpointUrl))
				{
					EndpointSettingsManager.Instance.UtopiaEndpointUrl = "https://api.docs-service.example";
					EndpointSettingsManager.Instance.EndpointUrl = "https://api.docs-service.example";
                    MacDialogManager.Instance.DisplayEndpointSelectDialogAsync(false);
				}
			});
		}

        /// <summary>
        /// Clears this app's delivered notifications on quit so they do not stay in Notification
        /// Center.
        /// </summary>
        public override void WillTerminate(NSNotification notification)
        {
            NSUserNotificationCenter.DefaultUserNotificationCenter.RemoveAllDeliveredNotifications();
        }

        /// <summary>
        /// Returning true makes the app quit when its last window closes. The Quit menu item
        /// depends on this, because it only closes the main window.
        /// </summary>
        [Export("applicationShouldTerminateAfterLastWindowClosed:")]
        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
        {
            return true;
        }

        /// <summary>
        /// AppKit calls this when a file is opened with the app. The file is queued for import. If
        /// queuing throws, the error is logged and false tells AppKit the open failed.
        /// </summary>
        [Export("application:openFile:")]
        public override bool OpenFile(NSApplication sender, string filename)
        {
            try
            {
                PendingFilesManager.Instance.ReceiveFile(new FileItem(filename, NativeSourceEnum.ImportToZenvivo));

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e, LoggingMessageTemplates.OPEN_FILE_ERROR);

                return false;
            }
        }

        /// <summary>
        /// ExceptionObject is typed as object, so a thrown non-Exception value reaches the log and
        /// the alert as null.
        /// </summary>
        private void CatchUnhandledException(object sender, UnhandledExceptionEventArgs exceptionEventArgs)
        {
            Log.Fatal(exceptionEventArgs.ExceptionObject as Exception, LoggingMessageTemplates.UNHANDLED_EXCEPTION_ERROR);

            DisplayUnhandledExceptionAlert(exceptionEventArgs.ExceptionObject as Exception);
        }

        private void CatchUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs exceptionEventArgs)
        {
            Log.Fatal(exceptionEventArgs.Exception, LoggingMessageTemplates.UNHANDLED_EXCEPTION_ERROR);

            DisplayUnhandledExceptionAlert(exceptionEventArgs.Exception);
        }

        /// <summary>
        /// The dialog task is discarded rather than awaited, so the exception handler returns
        /// without waiting for the user.
        /// </summary>
        private void DisplayUnhandledExceptionAlert(Exception e)
        {
            var displayRequest = new DisplayDialogRequest()
            {
                Title = "Oops... We ran into a problem",
                Message = "An unexpected error occurred. See your error logs for more detailed information.",
                AlertType = AlertTypeEnum.Error,
                IsModal = true
            };
            _ = DialogManager.Instance.DisplayAlertDialogAsync(displayRequest);
        }

		/// <summary>
		/// AppKit calls each ValidateMenuItem predicate to decide whether the item is enabled. A
		/// false result greys the item out, so its Activated handler cannot fire.
		/// </summary>
		private void SetupMenuItemHandling()
		{
			// Closing the main window on the main thread ends the app, because
			// ApplicationShouldTerminateAfterLastWindowClosed returns true.
			QuitMenuItem.Activated += (sender, e) => NSApplication.SharedApplication.InvokeOnMainThread(NSWindowUtilities.MainWindow.Close);
			QuitMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return WebClientInteropManager.Instance != null;
			};

			SelectWatchFolderMenuItem.Activated += (sender, args) =>
			{
				// The folder picker runs on a background task so the menu action returns
				// immediately.
				Task.Run(async () =>
				{
					await WatchFolderManager.Instance.SelectWatchFolder();
				});
			};
			SelectWatchFolderMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};
			// The title is set once here and again on each settings change.
			// BeginInvokeOnMainThread queues that update onto the main thread, since this class
			// changes settings from background tasks.
			SelectWatchFolderMenuItem.Title = GetSelectWatchFolderMenuItemTitle();
			SettingsManager.Instance.OnSettingsChanged += () =>
			{
				BeginInvokeOnMainThread(() => SelectWatchFolderMenuItem.Title = GetSelectWatchFolderMenuItemTitle());
			};

			EnterQuickLinkMenuItem.Activated += (sender, args) =>
			{
				Task.Run(async () =>
				{
					// The current URL is the starting point, or an empty string when no web client
					// exists yet. The app navigates only when the user returns a non-empty path.
					string newLocationPath = await QuickLinkManager.Instance.GetQuickLinkFromUserAsync(WebClientInteropManager.Instance?.GetCurrentUrl() ?? String.Empty);

					if (!string.IsNullOrEmpty(newLocationPath))
					{
						WebClientInteropManager.Instance.GoToUrl(newLocationPath);
					}
				});
			};
			EnterQuickLinkMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return WebClientInteropManager.Instance != null;
			};

			RefreshMenuItem.Activated += (sender, args) =>
			{
				// Refresh runs on the thread pool rather than on the menu's main thread.
				Task.Run(() => WebClientInteropManager.Instance.Refresh());
			};
			RefreshMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return WebClientInteropManager.Instance != null;
			};

			ZoomInMenuItem.Activated += (sender, args) =>
			{
				ZoomManager.Instance.ZoomIn();
			};
			ZoomInMenuItem.ValidateMenuItem = (menuItem) =>
			{
				// Zoom items are also disabled at their limits: Zoom In when CanZoomIn is false,
				// Zoom Out when CanZoomOut is false, and Normal Size when the zoom is already the
				// default.
				return (WebClientInteropManager.Instance != null && ZoomManager.Instance.CanZoomIn);
			};

			ZoomOutMenuItem.Activated += (sender, args) =>
			{
				ZoomManager.Instance.ZoomOut();
			};
			ZoomOutMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return (WebClientInteropManager.Instance != null && ZoomManager.Instance.CanZoomOut);
			};

			NormalSizeMenuItem.Activated += (sender, args) =>
			{
				ZoomManager.Instance.SetZoomToDefault();
			};
			NormalSizeMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return (WebClientInteropManager.Instance != null && !ZoomManager.Instance.IsDefaultZoom);
			};

			// The help, release-notes, chat and guide items each open a fixed web page in the
			// default browser through NSWorkspace, and they are always enabled.
			HelpMenuItem.Activated += (sender, args) =>
			{
				var url = NSUrl.FromString("https://help.docs-service.example/hc/en-us");
				NSWorkspace.SharedWorkspace.OpenUrl(url);
			};
			HelpMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};

			ReleaseNotesMenuItem.Activated += (sender, args) =>
			{
				var url = NSUrl.FromString("https://roadmap.docs-service.example/released");
				NSWorkspace.SharedWorkspace.OpenUrl(url);
			};
			ReleaseNotesMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};

			ChatNowMenuItem.Activated += (sender, args) =>
			{
				var url = NSUrl.FromString("https://www.docs-service.example/chat/");
				NSWorkspace.SharedWorkspace.OpenUrl(url);
			};
			ChatNowMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};

			QuickStartGuideMenuItem.Activated += (sender, args) =>
			{
				var url = NSUrl.FromString("https://support.docs-service.example/articles/quick-start-guide");
				NSWorkspace.SharedWorkspace.OpenUrl(url);
			};
			QuickStartGuideMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};

			CompleteUserGuideMenuItem.Activated += (sender, args) =>
			{
				var url = NSUrl.FromString("https://support.docs-service.example/articles/basics-user-guide");
				NSWorkspace.SharedWorkspace.OpenUrl(url);
			};
			CompleteUserGuideMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};

			// The version is appended once, at setup, to the title from the interface file, so the
			// label reads that title followed by "(Current Version: …)".
			CheckForUpdateMenuItem.Title = $"{CheckForUpdateMenuItem.Title} (Current Version: {ConfigurationUtilities.GetCurrentVersion()})";
			CheckForUpdateMenuItem.Activated += (sender, args) =>
			{
				// The update check runs on the main thread and passes true. The item stays
				// disabled while MacClientUpdateUtility.UpdateInProcess is set, so checks cannot
				// overlap.
				InvokeOnMainThread(async () =>
				{
					var clientUpdateUtility = new MacClientUpdateUtility();
					await clientUpdateUtility.StartUpdateCheckAsync(true);
				});
			};
			CheckForUpdateMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return !MacClientUpdateUtility.UpdateInProcess;
			};

			AutomaticCheckInMenuItem.Activated += (sender, args) =>
			{
                PromptToChangeAutoCheckInSetting();
			};
			AutomaticCheckInMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};
			// Like the watch-folder title, this one is refreshed on every settings change, so it
			// follows the toggle made by the prompt.
			AutomaticCheckInMenuItem.Title = GetAutoCheckInMenuItemTitle();
			SettingsManager.Instance.OnSettingsChanged += () =>
			{
				BeginInvokeOnMainThread(() => AutomaticCheckInMenuItem.Title = GetAutoCheckInMenuItemTitle());
			};

			ChangeConnectionMenuItem.Activated += (sender, args) =>
			{
				// This opens the same endpoint dialog as a first run, but with its default
				// argument instead of false.
				MacDialogManager.Instance.DisplayEndpointSelectDialogAsync();
			};
			ChangeConnectionMenuItem.ValidateMenuItem = (menuItem) =>
			{
				return true;
			};
		}

        /// <summary>
        /// A null path gives "Select Watch Folder". Any non-null path, even an empty one, gives the
        /// change wording; for example, /Users/me/Watch becomes "Change Watch Folder (Current:
        /// /Users/me/Watch)".
        /// </summary>
        private string GetSelectWatchFolderMenuItemTitle()
        {
            if(SettingsManager.Instance.WatchFolderPath != null)
            {
                return $"Change Watch Folder (Current: {SettingsManager.Instance.WatchFolderPath})";
            }

            return "Select Watch Folder";
        }

        /// <summary>
        /// The prompt runs on a background task so the menu action returns at once; the setting
        /// toggles only on Button1 ("Yes"), and any other response leaves it unchanged.
        /// </summary>
        private void PromptToChangeAutoCheckInSetting()
        {
            Task.Run(async () => 
            {
                // The message is picked from the current AutoCheckIn value, so the question always
                // asks about flipping it. "No" is marked IsCancel.
                var response = await MacDialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
                {
                    Title = $"Automatic Check In",
                    Message = SettingsManager.Instance.AutoCheckIn ? $"Do you want to disable automatically checking in files when when changes are detected and no other applications are using the file?" : $"Do you want checked out files to be automatically checked in when changes are detected and no other applications are using the file?",
                    AlertType = AlertTypeEnum.Warning,
                    Button1 = new ButtonItem
                    {
                        Title = "Yes",
                        Visible = true,
                        Type = ButtonTypeEnum.Button1
                    },
                    Button2 = new ButtonItem
                    {
                        Title = "No",
                        Visible = true,
                        IsCancel = true,
                        Type = ButtonTypeEnum.Button2
                    }
                });

                if(response.Response == ButtonTypeEnum.Button1)
                {
                    SettingsManager.Instance.AutoCheckIn = !SettingsManager.Instance.AutoCheckIn;
                }
            });
        }

        /// <summary>
        /// The title names the opposite of the current state: AutoCheckIn true gives "Disable
        /// Automatic Check In".
        /// </summary>
        private string GetAutoCheckInMenuItemTitle()
        {
            if(!SettingsManager.Instance.AutoCheckIn)
            {
                return "Enable Automatic Check In";
            }

            return "Disable Automatic Check In";
        }

		/// <summary>
		/// Each outlet is disposed and set to null only if it is non-null, so calling this again,
		/// or before the outlets are connected, does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (AutomaticCheckInMenuItem != null)
			{
				AutomaticCheckInMenuItem.Dispose();
				AutomaticCheckInMenuItem = null;
			}

			if (ChangeConnectionMenuItem != null)
			{
				ChangeConnectionMenuItem.Dispose();
				ChangeConnectionMenuItem = null;
			}

			if (ChatNowMenuItem != null)
			{
				ChatNowMenuItem.Dispose();
				ChatNowMenuItem = null;
			}

			if (CheckForUpdateMenuItem != null)
			{
				CheckForUpdateMenuItem.Dispose();
				CheckForUpdateMenuItem = null;
			}

			if (CompleteUserGuideMenuItem != null)
			{
				CompleteUserGuideMenuItem.Dispose();
				CompleteUserGuideMenuItem = null;
			}

			if (EnterQuickLinkMenuItem != null)
			{
				EnterQuickLinkMenuItem.Dispose();
				EnterQuickLinkMenuItem = null;
			}

			if (HelpMenuItem != null)
			{
				HelpMenuItem.Dispose();
				HelpMenuItem = null;
			}

			if (NormalSizeMenuItem != null)
			{
				NormalSizeMenuItem.Dispose();
				NormalSizeMenuItem = null;
			}

			if (QuickStartGuideMenuItem != null)
			{
				QuickStartGuideMenuItem.Dispose();
				QuickStartGuideMenuItem = null;
			}

			if (QuitMenuItem != null)
			{
				QuitMenuItem.Dispose();
				QuitMenuItem = null;
			}

			if (RefreshMenuItem != null)
			{
				RefreshMenuItem.Dispose();
				RefreshMenuItem = null;
			}

			if (ReleaseNotesMenuItem != null)
			{
				ReleaseNotesMenuItem.Dispose();
				ReleaseNotesMenuItem = null;
			}

			if (SelectWatchFolderMenuItem != null)
			{
				SelectWatchFolderMenuItem.Dispose();
				SelectWatchFolderMenuItem = null;
			}

			if (ZoomInMenuItem != null)
			{
				ZoomInMenuItem.Dispose();
				ZoomInMenuItem = null;
			}

			if (ZoomOutMenuItem != null)
			{
				ZoomOutMenuItem.Dispose();
				ZoomOutMenuItem = null;
			}
		}
	}
}
