using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOANotificationSupport
{
    /// <summary>
    /// The tray program's start: the icon and its menu, the handler that owns them, and the
    /// message loop until the Exit item raises OnAppExit.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            NotifyIcon icon = new NotifyIcon();
            icon.Icon = SystemIcons.Application;
            NotificationHandler handler = new NotificationHandler(icon, new ContextMenu());
            handler.OnAppExit += new NotificationHandler.AppExitHandler(Application.Exit);
            Application.Run();
        }
    }
}
