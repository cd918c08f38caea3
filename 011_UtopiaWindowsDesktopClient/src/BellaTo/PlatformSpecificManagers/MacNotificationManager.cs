/*
 * Shows shared notification requests as macOS user notifications and routes their clicks back to
 * the request's callbacks. DisplayNotification converts a request and stores it in a concurrent
 * dictionary keyed by the notification identifier, then delivers the notification and replaces any
 * delivered one with the same identifier. The notification center's activation event looks the
 * request up by that identifier and runs the matching callback on the thread pool. A request with
 * a finite expiry time also starts a delayed task that removes the notification from the
 * notification center.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Foundation;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.PlatformSpecificManagers.Interfaces;

namespace BellaTo.PlatformSpecificManagers
{
    public class MacNotificationManager : INotificationManager
    {
        /// <summary>
        /// The single instance is created when the class is first used. Because the constructor is
        /// private, the event handler below is subscribed only once.
        /// </summary>
        public static MacNotificationManager Instance { get; } = new MacNotificationManager();

        /// <summary>
        /// Read and written from the calling thread and from the thread-pool tasks in
        /// OnNotificationClick.
        /// </summary>
        private ConcurrentDictionary<string, NotificationRequest> NotificationRequests { get; } = new ConcurrentDictionary<string, NotificationRequest>();

        private MacNotificationManager()
        {
            NSUserNotificationCenter.DefaultUserNotificationCenter.DidActivateNotification += OnNotificationClick;
            // Returning true makes the center present every notification, even while the app is
            // frontmost.
            NSUserNotificationCenter.DefaultUserNotificationCenter.ShouldPresentNotification = (NSUserNotificationCenter center, NSUserNotification userNotification) =>
            {
                return true;
            };
        }

        /// <summary>
        /// Displays the notification.
        /// </summary>
        /// <param name="notificationRequest">Notification request.</param>
        public void DisplayNotification(NotificationRequest notificationRequest)
        {
            var nsUserNotification = ConvertToNSUserNotification(notificationRequest);
            // Removing before adding replaces an earlier request with the same identifier, because
            // TryAdd alone would keep the old one. For example, a second request with the same
            // type and client id takes over the callbacks.
            NotificationRequests.TryRemove(nsUserNotification.Identifier, out _);
            NotificationRequests.TryAdd(nsUserNotification.Identifier, notificationRequest);
            DeliverNotification(nsUserNotification);
        }

        /// <summary>
        /// Converts to N s user notification.
        /// </summary>
        /// <returns>The to N s user notification.</returns>
        /// <param name="notificationRequest">Notification request.</param>
        private NSUserNotification ConvertToNSUserNotification(NotificationRequest notificationRequest)
        {
            var nsUserNotification = new NSUserNotification();
            // Type and client id form the key, so NotificationType "Sync" and ClientId 42 give
            // "Sync_42", and a repeat of that pair replaces the earlier notification.
            nsUserNotification.Identifier = $"{notificationRequest.NotificationType}_{notificationRequest.ClientId}";
            nsUserNotification.Title = notificationRequest.Title;
            nsUserNotification.InformativeText = notificationRequest.Message;
            // Without a Button1 title, the notification has no action button.
            nsUserNotification.HasActionButton = false;

            if (!string.IsNullOrEmpty(notificationRequest.Button1?.Title))
            {
                nsUserNotification.HasActionButton = true;
                nsUserNotification.ActionButtonTitle = notificationRequest.Button1.Title;
            }

            // The second button is shown only when it has a click handler. It is an additional
            // action, since the other button only dismisses the notification and reports no click.
            if (!string.IsNullOrEmpty(notificationRequest.Button2?.Title) && notificationRequest.Button2.OnClick is not null)
            {
                // The action is named "Button2", and clicking it raises AdditionalActionClicked,
                // which OnNotificationClick sends to Button2.OnClick.
                nsUserNotification.AdditionalActions = new[] { NSUserNotificationAction.GetAction(nameof(notificationRequest.Button2), notificationRequest.Button2.Title) };
            }

            // TimeSpan.MaxValue means the notification never expires. Any other value starts the
            // removal timer during conversion, before delivery.
            if (notificationRequest.NotifyExpirationTime != TimeSpan.MaxValue)
            {
                HideNotificationAfterSpecifiedTimeLimit(nsUserNotification, notificationRequest.NotifyExpirationTime);
            }

            return nsUserNotification;
        }

        /// <summary>
        /// Called when a notification is activated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void OnNotificationClick(object sender, UNCDidActivateNotificationEventArgs eventArgs)
        {
            // An identifier that is not in the dictionary is ignored, for example after a button
            // click has already removed its entry.
            if (NotificationRequests.TryGetValue(eventArgs.Notification.Identifier, out var notificationRequest))
            {
                // Callbacks run on a thread-pool thread, not on the main thread, so any UI work
                // inside them has to be sent to the main thread.
                Task.Run(() =>
                {
                    // A click on the content keeps the entry, so later clicks on the same
                    // notification still reach OnClick.
                    if (eventArgs.Notification.ActivationType == NSUserNotificationActivationType.ContentsClicked)
                    {
                        notificationRequest?.OnClick?.Invoke();
                    }
                    else if (eventArgs.Notification.ActivationType == NSUserNotificationActivationType.ActionButtonClicked)
                    {
                        notificationRequest?.Button1?.OnClick?.Invoke();
                        notificationRequest?.OnClose?.Invoke();
                        // After a button click, OnClose runs and the entry is dropped, so any
                        // later activation of this notification is ignored.
                        NotificationRequests.TryRemove(eventArgs.Notification.Identifier, out _);
                    }
                    else if (eventArgs.Notification.ActivationType == NSUserNotificationActivationType.AdditionalActionClicked)
                    {
                        notificationRequest?.Button2?.OnClick?.Invoke();
                        notificationRequest?.OnClose?.Invoke();
                        NotificationRequests.TryRemove(eventArgs.Notification.Identifier, out _);
                    }
                });
            }
        }

        /// <summary>
        /// Hides the notification after the specified time limit.
        /// </summary>
        /// <param name="notification">Notification to hide.</param>
        private void HideNotificationAfterSpecifiedTimeLimit(NSUserNotification notification, TimeSpan timespan)
        {
            // This is a fire-and-forget delay. It removes only the delivered notification and
            // leaves the dictionary entry in place.
            Task.Run(async () =>
            {
                await Task.Delay(timespan);
                NSUserNotificationCenter.DefaultUserNotificationCenter.RemoveDeliveredNotification(notification);
            });
        }

        /// <summary>
        /// Delivers the notification.
        /// </summary>
        /// <param name="notification">Notification.</param>
        private void DeliverNotification(NSUserNotification notification)
        {
            //If notification already exists then remove it before attempting to deliver new notification.
            var existingNotification = NSUserNotificationCenter.DefaultUserNotificationCenter.DeliveredNotifications.FirstOrDefault(i => i.Identifier == notification.Identifier);
            if (existingNotification is not null)
            {
                NSUserNotificationCenter.DefaultUserNotificationCenter.RemoveDeliveredNotification(existingNotification);
            }

            // Any delivered notification with the same identifier has been removed first, so only
            // the newest notification for an identifier stays visible.
            NSUserNotificationCenter.DefaultUserNotificationCenter.DeliverNotification(notification);
        }
    }
}
