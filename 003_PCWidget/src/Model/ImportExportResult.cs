/*
 * Import or export outcomes; Success is 0, the default enum value.
 */
namespace PCWidget.Model
{
    public enum ImportExportResult
    {
        Success,
        DifferentModel,
        NoSupportedVersion,
        DontMatchProfile,
        Exception,
        NoExsitedFile,
        DifferentLanguage,
        Unexpected,
    }
}
