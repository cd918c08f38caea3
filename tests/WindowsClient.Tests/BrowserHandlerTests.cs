/*
 * Checks two small parts of the Windows client: the JavaScript dialog handler lets a page with a
 * before-unload handler be left without asking, and notification styles map to the matching
 * Notification.Wpf types.
 */
using CefSharp;
using SharedLogic.Enums;
using UtopiaWindowsDesktopClient.Classes;
using UtopiaWindowsDesktopClient.Classes.Extensions;
using Xunit;

namespace WindowsClient.Tests
{
    public class BrowserHandlerTests
    {
        /// <summary>
        /// Records the answer given to CefSharp; it stays null until Continue is called.
        /// </summary>
        private class DialogCallback : IJsDialogCallback
        {
            public bool? Success;

            public void Continue(bool success, string userInput = "") => Success = success;

            public void Dispose() { }
        }

        [Fact]
        public void LeavingAPageWithABeforeUnloadHandlerGoesOn()
        {
            var callback = new DialogCallback();
            // Browser and frame are not needed here; the handler returns true, taking the dialog
            // over itself, and answers the callback with true so navigation goes on.
            Assert.True(new WebBrowserJsDialogHandler().OnBeforeUnloadDialog(null, null, "Leave site?", false, callback));
            Assert.True(callback.Success);
        }

        [Fact]
        public void NotificationsKeepTheirStyle()
        {
            Assert.Equal(Notification.Wpf.NotificationType.Warning, NotificationStyleEnum.Warning.ConvertEnumToNotificationType());
            Assert.Equal(Notification.Wpf.NotificationType.Error, NotificationStyleEnum.Error.ConvertEnumToNotificationType());
        }
    }
}
