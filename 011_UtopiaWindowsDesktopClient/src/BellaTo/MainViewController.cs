/*
 * Shows a loading view with a spinner until the hosted web app reports that it has loaded, then
 * swaps in a web view. The first ViewWillAppear keeps the storyboard view as the loading view,
 * builds the web view, subscribes to the interop manager's load and reload events, and sizes the
 * window. A background task then runs an update check and connects to the host, and only after
 * that loads the endpoint URL. OnAppLoaded and OnReloadStart swap View between the two views on
 * the main thread, saving and reapplying the window frame around each swap.
 */
using SharedLogic.Managers;
using UtopiaAPIAccess.Managers;
using BellaTo.WebClientInteropTools;
using Foundation;
using System;
using AppKit;
using CoreGraphics;
using BellaTo.PlatformSpecificManagers;
using BellaTo.PlatformSpecificUtilities;
using Serilog;
using System.Threading.Tasks;
using BellaTo.Configuration;
using WebKit;
using BellaTo.Utilities;

namespace BellaTo
{
    [Register ("MainViewController")]
    public class MainViewController : NSViewController
	{
		/// <summary>
		/// The default size is applied only when no window placement has been saved; the minimum
		/// values become the window's MinSize.
		/// </summary>
		const int DEFAULT_WIDTH     = 1200;
		const int DEFAULT_HEIGHT    = 750;
		const int MIN_WIDTH         = 1000;
		const int MIN_HEIGHT        = 660;

		public MainViewController(IntPtr handle) : base(handle) { }

		/// <summary>
		/// Stays null until CreateWebView runs, so its value tells Initialize whether setup has
		/// already happened when ViewWillAppear fires again.
		/// </summary>
		private WKWebViewWrapper _webViewWrapper;

		/// <summary>
		/// Keeps the storyboard's original view, the one holding the spinner, so OnReloadStart can
		/// switch back to it after View has been replaced.
		/// </summary>
		private NSView _loadingView;

		[Outlet]
		NSProgressIndicator LoadingSpinner { get; set; }

		#region Override Methods
		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
            
			Initialize();
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();
			// Stores the window placement that SetWindowSize restores on a later launch.
			SettingsUtilities.SaveMainWindowPlacementValue();
		}
		#endregion

		public void OnAppLoaded()
		{
			// The interop event can be raised from any thread, while view and window changes have
			// to run on the main thread.
			InvokeOnMainThread(() =>
			{
				var currentVersion = ConfigurationUtilities.GetCurrentVersion();

				// The caches are cleared once for each newer app version: a null record, or a
				// stored version lower than the running one, takes this branch, and an equal
				// version goes to the else branch.
				if (SettingsManager.Instance.LastClearedCacheVersion == null || currentVersion > SettingsManager.Instance.LastClearedCacheVersion)
				{
					// Only the disk and memory caches are fetched and removed, so cookies and
					// other stored site data are kept.
					var dataTypes = new NSSet<NSString>(WKWebsiteDataType.DiskCache, WKWebsiteDataType.MemoryCache);

					WKWebsiteDataStore.DefaultDataStore.FetchDataRecordsOfTypes(dataTypes, (dataRecordsNSArray) =>
					{
						var dataRecords = new System.Collections.Generic.List<WKWebsiteDataRecord>();
						for(nuint i = 0; i < dataRecordsNSArray.Count; i++)
                        {
							dataRecords.Add(dataRecordsNSArray.GetItem<WKWebsiteDataRecord>(i));
                        }

						WKWebsiteDataStore.DefaultDataStore.RemoveDataOfTypes(dataTypes, dataRecords.ToArray(), () => {
							// The version is recorded only inside the removal callback, so if
							// removal never completes, the next load clears the caches again.
							SettingsManager.Instance.LastClearedCacheVersion = currentVersion;
							WebClientInteropManager.Instance?.SetZoom(SettingsManager.Instance.Zoom);

							// The window frame is captured before View is replaced and set again
							// afterwards, so the swap keeps the window's size and position.
							var frame = NSWindowUtilities.MainWindow.Frame;
							View = _webViewWrapper;
							// The required cookies are added again each time the web view is
							// shown.
							SetupCookies();
							NSWindowUtilities.MainWindow.SetFrame(frame, false, false);

							LoadingSpinner.StopAnimation(this);
						});
					});
				}
				else
				{
					WebClientInteropManager.Instance?.SetZoom(SettingsManager.Instance.Zoom);

					var frame = NSWindowUtilities.MainWindow.Frame;
					View = _webViewWrapper;
					SetupCookies();
					NSWindowUtilities.MainWindow.SetFrame(frame, false, false);

					LoadingSpinner.StopAnimation(this);
				}
			});
		}

		public void OnReloadStart()
		{
			InvokeOnMainThread(() =>
			{
				var frame = NSWindowUtilities.MainWindow.Frame;

				// The check skips the swap when the loading view is already showing, so repeated
				// reload events do nothing.
				if (View != _loadingView)
				{
					_loadingView.Frame = frame;
					View = _loadingView;
					NSWindowUtilities.MainWindow.SetFrame(frame, false, false);
					LoadingSpinner.StartAnimation(this);
				}
			});
		}

		void Initialize()
		{
			if (_webViewWrapper == null)
			{
				// This has to run before anything assigns View, because it captures the storyboard
				// view as the loading view.
				_loadingView = View;
				LoadingSpinner.StartAnimation(this);

				CreateWebView(EndpointSettingsManager.Instance.EndpointUrl);
				NSWindowUtilities.MainWindow.MinSize = new CGSize(MIN_WIDTH, MIN_HEIGHT);
				SetWindowSize();
			}
		}

		void SetWindowSize()
		{
			// A non-empty saved placement is restored; otherwise the content is set to 1200×750
			// and centred.
			if (!String.IsNullOrEmpty(SettingsManager.Instance.MainWindowPlacement))
			{
				SettingsUtilities.SetMainWindowPlacementValue();
			}
			else
			{
				InvokeOnMainThread(() =>
				{
					NSWindowUtilities.MainWindow.SetContentSize(new CGSize(DEFAULT_WIDTH, DEFAULT_HEIGHT));
					NSWindowUtilities.MainWindow.Center();
				});
			}
		}

		void SetupCookies()
        {
			foreach(NSHttpCookie cookie in CookieConfiguration.REQUIRED_COOKIES)
            {
				// The null completion handler means the cookies are added without waiting for the
				// store to finish.
				_webViewWrapper.Configuration.WebsiteDataStore.HttpCookieStore.SetCookie(cookie, null);
			}
        }

		void CreateWebView(string baseUrl)
		{
			var preferences = new WKPreferences()
			{
				JavaScriptEnabled = true
			};

			var webViewConfiguration = new WKWebViewConfiguration {
				Preferences = preferences,
				UserContentController = new WKUserContentController()
			};

            // The zero-size frame is a placeholder; the web view is sized when OnAppLoaded assigns
            // it as View.
            _webViewWrapper = new WKWebViewWrapper(new CGRect(new CGPoint(0,0), new CGSize(0, 0)), webViewConfiguration);

			// The manager has to be initialized with this web view before Instance is used to
			// subscribe the two handlers.
			WebClientInteropManager.Initialize(_webViewWrapper);
			WebClientInteropManager.Instance.OnAppLoaded += OnAppLoaded;
			WebClientInteropManager.Instance.OnReloadStart += OnReloadStart;

			// With an empty URL the web view is built and subscribed, but no update check, host
			// connection or page load happens.
			if (!String.IsNullOrEmpty(baseUrl))
			{
				// The steps run in order: update check, then host connection, then page load, so
				// the page loads only after the connection call returns.
				Task.Run(async () =>
				{
					try
					{
						await new MacClientUpdateUtility().StartUpdateCheckAsync(false);
					}
					catch (Exception e)
					{
						// A failed update check is logged, and the host connection and page load
						// still go ahead.
						Log.Fatal(e, "An unexpected exception occured when automatically checking for updates.");
					}

					await MacHostConnectionManager.Instance.EstablishConnectionToHost();

					// LoadRequest is moved back onto the main thread because this code runs on a
					// thread-pool task.
					InvokeOnMainThread(() => _webViewWrapper.LoadRequest(new NSUrlRequest(new NSUrl(baseUrl)))); 
				});
			}
		}

		#region Releasing Views
		void ReleaseDesignerOutlets()
		{
			if (LoadingSpinner != null)
			{
				LoadingSpinner.Dispose();
				LoadingSpinner = null;
			}
		}
		#endregion
	}
}
