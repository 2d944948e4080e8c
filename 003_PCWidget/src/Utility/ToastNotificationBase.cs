/*
 * Builds the shared start of each toast. The constructor sets the app logo from the
 * APP_BAR_ICON.png file in the Resources folder beside the executable, with no crop. It then adds
 * the app name as the first text line, so subclasses only add their own message and arguments to
 * the same builder.
 */
using System;
using System.IO;
using PCWidget.Properties;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.Utility
{
    abstract public class ToastNotificationBase
    {
        public enum NotificationType
        {
            NOTIFY_UPDATE_HEADSET = 0,
            NOTIFY_UPDATE_MONITOR,
            NOTIFY_UPDATE_MULTI,
            NOTIFY_UPDATE_APP,
            NOTIFY_SOUNDSETTING,
            NOTIFY_CHANGING_CASE_LOW_BATTERY,
            NOTIFY_UPDATE_MOUSE_MOUSE,
            NOTIFY_UPDATE_MOUSE_DONGLE,
            NOTIFY_UPDATE_MOUSE_MULTI,
            NOTIFY_UPDATE_KEYBOARD,
            NOTIFY_QUESTIONARE,
        };
        /// <summary>
        /// Each instance owns one builder, which the constructor has already filled with the logo
        /// and title before any subclass code adds to it.
        /// </summary>
        protected ToastContentBuilder TcBuilder = new ToastContentBuilder();
        protected ToastNotificationBase() 
        {
            string basePath = System.AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(Path.Combine(basePath, "Resources"), "APP_BAR_ICON.png");
            TcBuilder.AddAppLogoOverride(new Uri(path), ToastGenericAppLogoCrop.None);
            TcBuilder.AddText(StringResources.STR_APP_NAME);
        }
    }
}
