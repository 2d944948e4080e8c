/*
 * Shows the survey toast. It adds the survey text and the questionnaire notification type, as the
 * activation argument, to the inherited TcBuilder, then shows the toast on the WPF UI thread.
 */
using PCWidget.ViewModel;
using System.Windows.Threading;
using System.Windows;
using Microsoft.Toolkit.Uwp.Notifications;
using PCWidget.Model;
using PCWidget.Properties;

namespace PCWidget.Utility
{
    class QuestionnaireToastNotifycation : ToastNotificationBase
    {
        public void ShowNotification()
        {
            TcBuilder.AddText(StringResources.STR_NOTIFICATION_SURVEY);
            TcBuilder.AddArgument(NotificationType.NOTIFY_QUESTIONARE.ToString());
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() => { TcBuilder.Show(); });
        }
    }
}
