/*
 * Shows a device-update or warning toast. ShowNotification maps a notification type to a localized
 * message and adds it below the title set by the base constructor. It then tags the toast with the
 * type's name and a value, and queues the toast to be shown on the WPF application's dispatcher.
 */
using System.Windows;
using PCWidget.Properties;
using Microsoft.Toolkit.Uwp.Notifications;

namespace PCWidget.Utility
{
    internal class UpdateNotification : ToastNotificationBase
    {
        /// <summary>
        /// Types with no message here, such as NOTIFY_QUESTIONARE, return
        /// without showing anything.
        /// </summary>
        public void ShowNotification(NotificationType type, string? val = null)
        {
            string msg = "";
            // Two of the mouse types map to separate messages, while NOTIFY_UPDATE_MOUSE_MULTI
            // gets one combined mouse-and-dongle message.
            switch(type)
            {
                case NotificationType.NOTIFY_UPDATE_HEADSET:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_HEADSET;
                    break;

                case NotificationType.NOTIFY_UPDATE_MONITOR:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_MONITOR;
                    break;

                case NotificationType.NOTIFY_UPDATE_MULTI:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_MULTIPLE;
                    break;

                case NotificationType.NOTIFY_UPDATE_APP:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_APP;
                    break;

                case NotificationType.NOTIFY_SOUNDSETTING:
                    msg = StringResources.STR_NOTIFICATION_SOUND_SETTINGS;
                    break;

                case NotificationType.NOTIFY_CHANGING_CASE_LOW_BATTERY:
                    msg = StringResources.STR_NOTIFICATION_CHARGING_CASE_LOW_BATTERY;
                    break;

                case NotificationType.NOTIFY_UPDATE_KEYBOARD:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_KEYBOARD;
                    break;
                case NotificationType.NOTIFY_UPDATE_MOUSE_MOUSE:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_MOUSE;
                    break;
                case NotificationType.NOTIFY_UPDATE_MOUSE_DONGLE:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_MOUSE_DONGLE;
                    break;
                case NotificationType.NOTIFY_UPDATE_MOUSE_MULTI:
                    msg = StringResources.STR_NOTIFICATION_UPDATE_MOUSE_AND_DONGLE;
                    break;

                default:
                    return;
            }

            // The builder belongs to this instance, so callers take a new instance per toast.
            TcBuilder.AddText(msg);
            // The argument key is the enum member's name, such as "NOTIFY_UPDATE_MONITOR", and its
            // value is val, which may be null.
            TcBuilder.AddArgument(type.ToString(), val);

            // Application.Current has to be set here. InvokeAsync queues Show to the UI thread and
            // does not wait, so this method returns before the toast appears.
            var dispatcher = Application.Current.Dispatcher;
            dispatcher.InvokeAsync(() => {
                TcBuilder.Show();
            });
        }
    }
}
