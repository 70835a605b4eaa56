/*
 * Represents one notification type as a checkbox item. Its label comes from the enum member's
 * Display attribute, and each change to IsChecked is written straight back to AppSettings and
 * saved.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class NotificationTypeWrapper
    {
        public static NotificationTypeWrapper Create(MessageTypeEnum type, bool isChecked)
        {
            return ViewModelSource.Create(() => new NotificationTypeWrapper(type, isChecked));
        }

        protected NotificationTypeWrapper(MessageTypeEnum type, bool isChecked)
        {
            Type = type;
            IsChecked = isChecked;
            // Reads the DisplayAttribute on the enum member named by type.ToString(). A value with
            // no declared member, or a member without that attribute, makes the [0] indexing
            // throw.
            var name = ((DisplayAttribute)typeof(MessageTypeEnum).GetMember(type.ToString())[0].GetCustomAttributes(typeof(DisplayAttribute), false)[0]).Name;
            Name = name;
        }

        public virtual MessageTypeEnum Type { get; set; }
        public virtual string Name { get; set; }

        public virtual bool IsChecked { get; set; }

        /// <summary>
        /// The POCO proxy calls this after IsChecked changes. Checking adds the id only if it is
        /// absent. Unchecking removes every copy of it. Settings are saved either way.
        /// </summary>
        public void OnIsCheckedChanged()
        {
            if(IsChecked && !AppSettings.Instance.VisibleNotificationTypes.Contains((int)Type))
            {
                AppSettings.Instance.VisibleNotificationTypes.Add((int)Type);
            }

            if (!IsChecked)
            {
                AppSettings.Instance.VisibleNotificationTypes.RemoveAll(x => x == (int)Type);
            }

            AppSettings.Save();
        }
    }
}
