/*
 * Application status keys are numbered by position, from appSync 0 through
 * questionnaireNotification 10, so reordering them changes every number.
 */
namespace PCWidget.Model
{
    public enum ApplicationStatusItem
    {
        appSync,
        pp,
        eula,
        license,
        appupdate,
        appSupportPage,
        productRegistration,
        pbDeviceChangeNotification,
            tutorial,
            questionnaire,
            questionnaireNotification,
    }
}
