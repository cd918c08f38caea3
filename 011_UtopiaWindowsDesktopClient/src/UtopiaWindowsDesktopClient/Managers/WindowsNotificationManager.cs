/*
 * Shows toast notifications through Notification.Wpf while suppressing duplicates. Each request is
 * recorded under its notification type and ClientId before it is shown. A second request with the
 * same type and ClientId is dropped until the first one closes. When it closes, its entry is
 * removed and the caller's OnClose runs.
 */
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UtopiaWindowsDesktopClient.Classes.Extensions;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsNotificationManager : INotificationManager
    {
        private const bool DefaultToCloseOnClick = true;

        public static WindowsNotificationManager Instance { get; } = new WindowsNotificationManager();

        private Notification.Wpf.NotificationManager NotificationManager { get; } = new Notification.Wpf.NotificationManager();
        /// <summary>
        /// The outer map gets an inner map for every defined NotificationTypeEnum value in the
        /// constructor, so the indexer in DisplayNotification finds a key for any defined type.
        /// </summary>
        private ConcurrentDictionary<NotificationTypeEnum, ConcurrentDictionary<string, NotificationRequest>> CurrentlyShowingNotifications { get; } = new ConcurrentDictionary<NotificationTypeEnum, ConcurrentDictionary<string, NotificationRequest>>();

        private WindowsNotificationManager()
        {
            InitializeCurrentlyShowingNotifications();
        }

        public void DisplayNotification(NotificationRequest notificationRequest)
        {
            // TryAdd returns false when this ClientId is already showing for the type, so nothing
            // is displayed.
            bool notificationShouldBeShown = CurrentlyShowingNotifications[notificationRequest.NotificationType].TryAdd(notificationRequest.ClientId, notificationRequest);
            if (notificationShouldBeShown)
            {
                // onClose is wrapped so the duplicate entry is removed before the caller's own
                // OnClose runs; button handlers and titles are passed only when the request has
                // those buttons.
                NotificationManager.Show(notificationRequest.Title,
                    notificationRequest.Message, 
                    NotificationRequestWindowsExtension.ConvertEnumToNotificationType(notificationRequest.NotificationStyle), 
                    expirationTime: notificationRequest.NotifyExpirationTime, 
                    onClick:notificationRequest.OnClick, 
                    onClose: () => OnNotificationClose(notificationRequest),
                    onClick2: notificationRequest.Button2?.GetOnClick(),
                    buttonText2:notificationRequest.Button2?.Title,
                    onClick1: notificationRequest.Button1?.GetOnClick(), 
                    buttonText1: notificationRequest.Button1?.Title, 
                    closeOnClick: DefaultToCloseOnClick);
            }
        }

        private void OnNotificationClose(NotificationRequest notificationRequest)
        {
            string clientId = notificationRequest.ClientId;
            // Removing the entry lets a later request with the same ClientId and type be shown
            // again.
            CurrentlyShowingNotifications[notificationRequest.NotificationType].TryRemove(clientId, out _);
            notificationRequest.OnClose?.Invoke();
        }

        private void InitializeCurrentlyShowingNotifications()
        {
            foreach (NotificationTypeEnum type in Enum.GetValues(typeof(NotificationTypeEnum)))
            {
                CurrentlyShowingNotifications.TryAdd(type, new ConcurrentDictionary<string, NotificationRequest>());
            }
        }
    }
}
