/*
 * PC system kinds numbered 0 to 9 by position; Maximum is 9.
 */
namespace PCWidget.Model
{
    public enum PCSystemTypeEx
    {
        Unspecified,
        Desktop,
        Mobile,
        Workstation,
        EnterpriseServer,
        SOHOServer,
        AppliancePC,
        PerformanceServer,
        Slate,
        Maximum
    }
}
