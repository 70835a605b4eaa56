/*
 * Builds the notification-type checkbox list for the settings view. It holds one
 * NotificationTypeWrapper per MessageTypeEnum value except None. An item starts checked when its
 * integer value is already in AppSettings.Instance.VisibleNotificationTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class NotificationSettingsViewModel
    {
        public static NotificationSettingsViewModel Create()
        {
            // ViewModelSource.Create builds a DevExpress POCO proxy whose virtual properties raise
            // change notifications, so instances should come from Create rather than new.
            return ViewModelSource.Create(() => new NotificationSettingsViewModel());
        }

        protected NotificationSettingsViewModel()
        {
            NotificationTypes = new List<NotificationTypeWrapper>();
            var availableTypes = Enum.GetValues(typeof(MessageTypeEnum)).Cast<MessageTypeEnum>().Where(x => x != MessageTypeEnum.None);
            foreach (var t in availableTypes)
            {
                NotificationTypes.Add(NotificationTypeWrapper.Create(t, AppSettings.Instance.VisibleNotificationTypes.Contains((int)t)));
            }
        }

        public virtual List<NotificationTypeWrapper> NotificationTypes { get; set; }
    }
}
