/*
 * Holds the notification messages shown to the user, with their menu and URL links. AddMessage
 * drops types that are not enabled in AppSettings and merges repeats: Message.Equals compares
 * text, type, location and links, so a repeat updates the stored entry instead of adding another.
 * MarkAsRemoved only hides an entry, and when its DontShowAgain flag is set it also removes that
 * type from the settings and saves them. Objects are made through ViewModelSource so that their
 * virtual properties notify bound views.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.MainMenu;
using System.Diagnostics;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    public class MessageViewModel
    {
        protected MessageViewModel()
        {
            Messages = new ObservableCollection<Message>();
        }
        public static MessageViewModel Create() { return ViewModelSource.Create(() => new MessageViewModel()); }

        /// <summary>
        /// MarkAsRemoved hides entries rather than taking them out, so hidden ones stay here and
        /// AddMessage can match them again.
        /// </summary>
        public virtual ObservableCollection<Message> Messages { get; set; }


        /// <summary>
        /// A duplicate is not added again. Its DateTime moves forward to the later of the two, and
        /// it becomes visible again. A type switched off in the settings is not shown.
        /// </summary>
        public void AddMessage(Message message)
        {
            // A type missing from the settings list is dropped before any lookup, and this
            // includes types turned off through MarkAsRemoved.
            if (!AppSettings.Instance.VisibleNotificationTypes.Contains((int)message.Type)) { return; }

            // Contains and First use the Equals override, so a message with the same text, type,
            // location and links counts as present whatever its time.
            if (!Messages.Contains(message))
            {
                message.IsVisible = true;
                Messages.Add(message);
            }
            else
            {
                var oldMessage = Messages.First(x => x.Equals(message));
                // An identical timestamp returns early, so an entry hidden by MarkAsRemoved stays
                // hidden.
                if (oldMessage.DateTime == message.DateTime) { return; }

                // Keeps the later time: stored 10:00 and new 10:05 give 10:05, while stored 10:05
                // and new 10:00 keep 10:05 but still make the entry visible.
                oldMessage.DateTime = message.DateTime > oldMessage.DateTime ? message.DateTime : oldMessage.DateTime;
                oldMessage.IsVisible = true;
            }
        }

        /// <summary>
        /// Takes object so that a view command can pass its parameter straight in; anything that is
        /// not a Message is ignored.
        /// </summary>
        public void MarkAsRemoved(object obj)
        {
            Message message = obj as Message;
            if (message == null) { return; }

            message.IsVisible = false;

            if (message.DontShowAgain)
            {
                // Removes every copy of the type's number from the list and saves at once, so the
                // choice persists and later messages of that type are filtered out.
                AppSettings.Instance.VisibleNotificationTypes.RemoveAll(x => x == (int)message.Type);
                AppSettings.Save();
            }
        }

        public void OpenWebUrl(string url)
        {
            // Shell execution hands the URL to the system's default handler.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

    }
    public class Message
    {
        /// <summary>
        /// Each new message starts visible and is stamped with the local current time.
        /// </summary>
        protected Message(string text, MessageTypeEnum type, MessageLocationEnum location, MessageMenuLink messageMenuLink1, string text1, MessageMenuLink messageMenuLink2, string text2, MessageUrlLink messageUrlLink1, bool allowTurnOff)
        {
            Text = text;
            Type = type;
            Location = location;
            MessageMenuLink1 = messageMenuLink1;
            MessageUrlLink1 = messageUrlLink1;
            Text1 = text1;
            MessageMenuLink2 = messageMenuLink2;
            Text2 = text2;
            IsVisible = true;
            AllowTurnOff = allowTurnOff;
            DateTime = DateTime.Now;
        }
        public static Message Create(string text, MessageTypeEnum type, MessageLocationEnum location = MessageLocationEnum.SessionAndSettings, MessageMenuLink messageMenuLink1 = null, string text1 = null, MessageMenuLink messageMenuLink2 = null, string text2 = null, MessageUrlLink messageUrlLink1 = null, bool allowTurnOff = false) { return ViewModelSource.Create(() => new Message(text, type, location, messageMenuLink1, text1, messageMenuLink2, text2, messageUrlLink1, allowTurnOff)); }

        /// <summary>
        /// This property is not virtual, so the generated subclass raises no change notification
        /// for it; Equals ignores it too.
        /// </summary>
        public DateTime DateTime { get; set; }
        public virtual bool IsVisible { get; set; }

        public virtual bool AllowTurnOff { get; set; }
        public virtual bool DontShowAgain { get; set; }

        public virtual string Text { get; set; }

        public virtual MessageMenuLink MessageMenuLink1 { get; set; }
        public virtual MessageUrlLink MessageUrlLink1 { get; set; }
        public virtual string Text1 { get; set; }
        public virtual MessageMenuLink MessageMenuLink2 { get; set; }
        public virtual string Text2 { get; set; }

        public virtual MessageTypeEnum Type { get; set; }
        public virtual MessageLocationEnum Location { get; set; }

        public override bool Equals(object obj)
        {
            Message message = obj as Message;
            if (message == null) { return false; }

            // Time, visibility and the turn-off flags are left out, which lets AddMessage treat a
            // repeat as the same entry; each link pair must be either both null or equal.
            if (message.Text == Text 
                && message.Text1 == Text1
                && message.Text2 == Text2
                && message.Type == Type
                && message.Location == Location
                && ((message.MessageMenuLink1 != null && message.MessageMenuLink1.Equals(MessageMenuLink1)) || (message.MessageMenuLink1 == null && MessageMenuLink1 == null))
                && ((message.MessageMenuLink2 != null && message.MessageMenuLink2.Equals(MessageMenuLink2)) || (message.MessageMenuLink2 == null && MessageMenuLink2 == null))
                && ((message.MessageUrlLink1 != null && message.MessageUrlLink1.Equals(MessageUrlLink1)) || (message.MessageUrlLink1 == null && MessageUrlLink1 == null)))
            {
                return true;
            }

            return false;
        }
    }

    public class MessageMenuLink
    {
        public MessageMenuLink(string linkContent, NavigationItemViewModel menuItem)
        {
            LinkContent = linkContent;
            MenuItem = menuItem;
        }

        public string LinkContent { get; set; }
        public NavigationItemViewModel MenuItem { get; set; }

        public override bool Equals(object obj)
        {
            MessageMenuLink message = obj as MessageMenuLink;
            if (message == null) { return false; }

            // The menu item is compared by reference, so only the same view model instance
            // matches.
            return message.LinkContent == LinkContent && (object)message.MenuItem == (object)MenuItem;
        }
    }
    public class MessageUrlLink
    {
        public MessageUrlLink(string linkContent, string url)
        {
            LinkContent = linkContent;
            Url = url;
        }

        public string LinkContent { get; set; }
        public string Url { get; set; }

        public override bool Equals(object obj)
        {
            MessageUrlLink message = obj as MessageUrlLink;
            if (message == null) { return false; }

            // Both strings are compared by value, ordinally.
            return message.LinkContent == LinkContent && message.Url == Url;
        }
    }
}
