// Stand-in for DevExpress.Mvvm.UI.NotifyIconService: the tray icon of the window it sits in, over the Windows Forms NotifyIcon, with the application's icon, its ToolTip and its ContextMenu's items as the icon's menu.
using System;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Forms = System.Windows.Forms;

namespace DevExpress.Mvvm.UI
{
    [SupportedOSPlatform("windows")]
    public class NotifyIconService : FrameworkElement
    {
        readonly Forms.NotifyIcon _notifyIcon = new Forms.NotifyIcon { ContextMenuStrip = new Forms.ContextMenuStrip() };

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The menu is no child of this element: it takes the element's DataContext for its items' bindings.
            ContextMenu.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            foreach (MenuItem item in ContextMenu.Items)
                _notifyIcon.ContextMenuStrip.Items.Add((string)item.Header, null, (s, a) =>
                {
                    item.Command?.Execute(item.CommandParameter);
                    item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                });
            _notifyIcon.Icon = Icon.ExtractAssociatedIcon(Environment.ProcessPath);
            _notifyIcon.Text = (string)ToolTip;
            _notifyIcon.Visible = true;
            // A tray icon left undisposed stays in the tray after the process ends.
            Dispatcher.ShutdownStarted += (s, a) => _notifyIcon.Dispose();
        }
    }
}
